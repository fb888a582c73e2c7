// The game's shared enums. Values are given where the code casts, indexes or saves them.
namespace Enums
{
    /// <summary>
    /// The difficulty modes; Noof is their count, the length of arrays indexed by mode.
    /// </summary>
    public enum DifficultyModes
    {
        Normal = 0,
        Hardcore,
        Nightmare,
        Noof
    }

    /// <summary>
    /// The levels: None, the tutorial, the missions in play order, then the last cutscene.
    /// (int)level - 1 is the level's LeaderboardID and (int)level - 2 its traffic-light index on
    /// the city map, and saves keep the int, so the order must stay.
    /// </summary>
    public enum Levels
    {
        None = 0,
        Tutorial = 1,
        DonutStore,
        Bauhaus,
        Mansion,
        ApartmentBust,
        SkyScraper,
        Warehouse,
        CopStation,
        Casino,
        OldHouse,
        Penthouse,
        BankJob,
        PowerStation,
        Restaurant,
        LastCutscene
    }

    /// <summary>
    /// The playable cops in a level, numbered from spawn order (PlayerManager); None is no cop.
    /// </summary>
    public enum CharacterID
    {
        None = 0,
        One = 1,
        Two = 2
    }

    /// <summary>
    /// Which side a character fights on.
    /// </summary>
    public enum CharacterType
    {
        Player,
        Enemy
    }

    /// <summary>
    /// The states of a cop's HUD item.
    /// </summary>
    public enum CharacterHUDStates
    {
        Enabled,
        Disabled,
        Dead
    }

    /// <summary>
    /// The civilians that have their own voice lines.
    /// </summary>
    public enum CivilianType
    {
        Chef,
        ChiefMahoney,
        MaxThrace,
        JohnnyHarris,
        Cop1,
        Cop2,
        GreenTop,
        RedTop
    }

    /// <summary>
    /// The cursors GameCursor draws; Normal is the system cursor.
    /// </summary>
    public enum CursorType
    {
        Normal,
        HUD,
        TargetReticle,
        OnEnemyTargetReticle,
        OnDestructibleTargetReticle
    }

    /// <summary>
    /// The decals left by hits and explosions.
    /// </summary>
    public enum DecalType
    {
        Blood,
        BodyExplosion,
        BulletSingleOnWood,
        BulletSingleOnMetal,
        BulletSingleOnConcrete,
        BulletMultiOnWood,
        BulletMultiOnMetal,
        BulletMultiOnConcrete,
        Cracked,
        GlassShattered
    }

    /// <summary>
    /// The decals stuck on static surfaces.
    /// </summary>
    public enum StaticDecalType
    {
        Cracked,
        Shattered,
        Metal,
        Blood
    }

    /// <summary>
    /// The side from which a directional trigger is entered.
    /// </summary>
    public enum Direction
    {
        Front,
        Back
    }

    /// <summary>
    /// The enemy categories that have their own attribute levels.
    /// </summary>
    public enum EnemyCategories
    {
        Standard,
        Boss
    }

    /// <summary>
    /// The enemy types, contiguous from 0 with no sentinel: EnemySpawnPoint casts a random index
    /// below the count straight to a type.
    /// </summary>
    public enum EnemyTypes
    {
        Vilan_Fat = 0,
        Vilan_Thin,
        Vilan_Short,
        Vilan_Armoured,
        Vilan_Suit,
        Vilan_Suit_Hat,
        Vilan_TankTop,
        Vilan_Fat_BlackTop,
        Vilan_Fat_GreenTop,
        Vilan_Thin_BlackTop,
        Vilan_Thin_PurpleTop,
        Boss_HawaiianMo,
        Boss_HawaiianBob,
        Boss_Alfonso
    }

    /// <summary>
    /// The floors that have their own footstep sounds.
    /// </summary>
    public enum FloorType
    {
        Concrete,
        Carpet
    }

    /// <summary>
    /// The object sound categories of the Objects audio asset, which reads its int as this type.
    /// </summary>
    public enum GameObjectType
    {
        Door_Run = 0,
        Door_Walk = 1,
        Door_Explosion = 2,
        Player_AI_Indicator = 3,
        Enemy_Wave_Door = 4
    }

    /// <summary>
    /// A character's gender, which picks the set of character sounds.
    /// </summary>
    public enum Gender
    {
        Male,
        Female
    }

    /// <summary>
    /// The health pickups a spawn point places.
    /// </summary>
    public enum HealthPickupTypes
    {
        HealthPack,
        SurvivorPack
    }

    /// <summary>
    /// The loading-screen hints; each type is shown once before the pool refills.
    /// </summary>
    public enum HintTypes
    {
        EnemyWaves,
        Arrests,
        Civilians,
        CallCop,
        ChangeCop,
        Pickups
    }

    /// <summary>
    /// The messages GameInput.SendMenuMessage sends to the menu listeners.
    /// </summary>
    public enum InputMenuMessageID
    {
        None = 0,
        Transition_PreLogoToLogo,
        Show_Intro,
        Show_CityMap_From_Logo,
        Show_CityMap,
        Show_PlayersSelection,
        Show_Attributes,
        Show_CharactersFromAttributes,
        Show_CreditsFromLevels,
        Show_Pause,
        Show_GameFromPause,
        Show_Options,
        Show_Controls,
        Close_Options,
        Close_Controls_Confirm,
        Close_Controls_Cancel,
        SelectCharacter,
        SelectLevel,
        LoadSelectedLevel,
        LoadTutorial,
        LoadLeaderboards,
        LoadCredits
    }

    /// <summary>
    /// The gameplay messages GameInput.SendMessage sends to the input listeners.
    /// </summary>
    public enum InputMessageID
    {
        SingleShoot,
        ConstantShoot,
        OnShotStart,
        ShotEnded,
        LockOnToTarget,
        MeleeAttack,
        PickUp,
        SwapWeapon,
        CallCop,
        ChangeCop,
        Sprint,
        Jump,
        /// <summary>
        /// Its parameter is the int (or an enum of int values) read as a TypePlayerVO.
        /// </summary>
        PlayVO
    }

    /// <summary>
    /// The items a cop carries in the inventory.
    /// </summary>
    public enum InventoryItemType
    {
        SurvivorPack
    }

    // MaterialType, the surface materials, is in stubs/Plugins (Fracturing/MaterialType.cs): the
    // fracturing plugin's FracturedObject carries it, and that library can't see this one.

    /// <summary>
    /// The sounds of the Menu audio asset, which reads its int as this type: menu items ask for
    /// 0 on hover and 1 on select.
    /// </summary>
    public enum MenuItemAudioType
    {
        Hover = 0,
        Selected = 1,
        BriefScreenOpen,
        BriefScreenClose,
        PopupBoxOpen,
        PopupBoxClose
    }

    /// <summary>
    /// The retry menu's items, by their index in the menu.
    /// </summary>
    public enum MenuItems
    {
        MID_Resume = 0
    }

    /// <summary>
    /// The marker a menu item shows when selected.
    /// </summary>
    public enum MenuSelectMarkerType
    {
        Default,
        Alternative
    }

    /// <summary>
    /// What a pickup gives.
    /// </summary>
    public enum PickupType
    {
        Weapon,
        HealthPack,
        SurvivorPack
    }

    /// <summary>
    /// The platforms an action can be limited to.
    /// </summary>
    public enum Platforms
    {
        Standalone,
        PC,
        IOS,
        Android,
        Mobile
    }

    /// <summary>
    /// The cop attributes that level up.
    /// </summary>
    public enum PlayerAtrributeType
    {
        Health,
        Speed,
        Damage,
        ClipSize
    }

    /// <summary>
    /// A level's grade, A the best.
    /// </summary>
    public enum ScoreGrade
    {
        A,
        B,
        C,
        D
    }

    /// <summary>
    /// The score entries of a level; Total is the sum of the others.
    /// </summary>
    public enum ScoreType
    {
        Kills,
        Arrests,
        CivilainsKilled,
        PlayerDamage,
        Accuracy,
        LevelRestarts,
        NoofDeaths,
        Total
    }

    /// <summary>
    /// How a shot is fired: one shot, held fire, or the end of held fire.
    /// </summary>
    public enum ShotType
    {
        Single,
        Constant,
        EndShot
    }

    /// <summary>
    /// What a shot is aimed at.
    /// </summary>
    public enum TargetType
    {
        None,
        Character,
        Destructible,
        StaticDestructible,
        Door,
        Environment
    }

    /// <summary>
    /// The weapons; None is no weapon. Saves keep the int.
    /// </summary>
    public enum WeaponTypes
    {
        None = 0,
        Pistol,
        Shotgun,
        Uzi,
        AssaultRifle,
        GrenadeLauncher,
        Melee
    }

    /// <summary>
    /// The weapon each cop is given in the tutorial; each value is the WeaponTypes it is cast to.
    /// </summary>
    public enum TutorialWeapons
    {
        FirstLevel_Youngster = (int)WeaponTypes.Pistol,
        FirstLevel_Maniac = (int)WeaponTypes.Shotgun
    }

    /// <summary>
    /// How a weapon's shot spreads: a straight line or a cone.
    /// </summary>
    public enum WeaponFireType
    {
        Tunnel,
        Cone
    }

    /// <summary>
    /// The cops' voice lines: the one channel InputMessageID.PlayVO plays. Two names for one
    /// line share its value, so the lines the voice assets register are the ones played.
    /// </summary>
    public enum TypePlayerVO
    {
        MainMenuSelection = 0,
        LevelStart,
        ObjectiveCompleted,
        ChangeCop,
        CopDead,
        ArrestedMade,
        DoubleKill,
        TrippleKill,
        MultiKill,
        OutOfAmmo,
        Pain,
        AIMoveToTarget,
        UnderFire,
        Death,
        HitByMelee,
        Died = Death,
        Injured = Pain,
        LowAmmo = OutOfAmmo,
        RequestMove = AIMoveToTarget,
        IncomingAttack = UnderFire
    }

    /// <summary>
    /// The cop lines PlayerManager sends on the PlayVO channel, each equal to its TypePlayerVO.
    /// </summary>
    public enum VO_IDs
    {
        ChangeCop = (int)TypePlayerVO.ChangeCop,
        CopDown = (int)TypePlayerVO.CopDead,
        LevelBrief = (int)TypePlayerVO.LevelStart
    }

    /// <summary>
    /// The kill-streak lines EnemiesManager sends on the PlayVO channel, each equal to its
    /// TypePlayerVO: two, three, then more quick kills.
    /// </summary>
    public enum VO
    {
        TAUNT3 = (int)TypePlayerVO.DoubleKill,
        ANTITAUNT3 = (int)TypePlayerVO.TrippleKill,
        ANTITAUNT2 = (int)TypePlayerVO.MultiKill
    }

    /// <summary>
    /// The stage lines StageBase sends on the PlayVO channel, each equal to its TypePlayerVO.
    /// </summary>
    public enum VO_Pool
    {
        objective_complete = (int)TypePlayerVO.ObjectiveCompleted
    }

    /// <summary>
    /// The enemies' voice lines. Two names for one line share its value.
    /// </summary>
    public enum TypeEnemyVO
    {
        Spotted = 0,
        Pain,
        Death,
        Arrested,
        HitReaction = Pain,
        Shot = Death
    }

    /// <summary>
    /// The civilians' voice lines. Two names for one line share its value.
    /// </summary>
    public enum TypeCivilianVO
    {
        HelpCry = 0,
        Pain,
        Death,
        Saved,
        Help = HelpCry,
        Hit = Pain
    }
}
