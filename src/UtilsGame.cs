using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static face of the game's data assets (levels and scoring, characters, enemies, inventory),
/// the shared tags and the line-of-sight checks. Each asset is loaded from Resources on first use
/// and kept; when one fails to load its getters return null, false, an empty list or zero.
/// </summary>
public static class UtilsGame
{
    //-----------------------TAGS----------------------------------
    /// <summary>
    /// Tag of the cops' colliders.
    /// </summary>
    public static readonly string m_playerTag = "Player";
    /// <summary>
    /// Tag of the criminals' colliders.
    /// </summary>
    public static readonly string m_enemyTag = "Enemy";
    /// <summary>
    /// Tag of destructible props that swap meshes or fracture.
    /// </summary>
    public static readonly string m_destructibleTag = "Destructible";
    /// <summary>
    /// Tag of destructible scenery that only takes decals.
    /// </summary>
    public static readonly string m_destructibleStaticTag = "DestructibleStatic";
    /// <summary>
    /// Tag of the civilians' colliders.
    /// </summary>
    public static readonly string m_civilianTag = "Civilian";
    /// <summary>
    /// Tag of doors.
    /// </summary>
    public static readonly string m_doorTag = "Door";
    /// <summary>
    /// Tag of the spawn points of the players' HUD portraits.
    /// </summary>
    public static readonly string m_hudSpawnPointTag = "HudSpawnPoint";

    //-----------------------ASSETS--------------------------------
    private const string k_gameInfoPath = "Game/GameInfoAsset";
    private const string k_playersPath = "Players/PlayersAsset";
    private const string k_enemiesPath = "Enemies/EnemyAsset";
    private const string k_inventoryPath = "Inventory/InventoryAsset";

    private static GameInfoAsset s_gameInfo = null;
    private static PlayersAsset s_players = null;
    private static EnemyAsset s_enemies = null;
    private static InventoryAsset s_inventory = null;

    // Set on the first load attempt, so a missing asset is reported once and not reloaded.
    private static bool s_gameInfoLoaded = false;
    private static bool s_playersLoaded = false;
    private static bool s_enemiesLoaded = false;
    private static bool s_inventoryLoaded = false;

    /// <summary>
    /// Weapon each cop carries between the sections of a mission.
    /// </summary>
    private static Dictionary<Enums.CharacterID, Enums.WeaponTypes> s_playerWeapons = new Dictionary<Enums.CharacterID, Enums.WeaponTypes>();

    /// <summary>
    /// Half-angle in degrees within which a character counts as facing its target.
    /// </summary>
    private const float k_facingTargetAngle = 30.0f;

    private static readonly List<CollisionLayer.LayerType> s_wallAndDoorLayers = new List<CollisionLayer.LayerType>()
    {
        CollisionLayer.LayerType.Wall,
        CollisionLayer.LayerType.Door,
    };

    private static GameInfoAsset GameInfo
    {
        get
        {
            if (!s_gameInfoLoaded)
            {
                s_gameInfoLoaded = true;
                s_gameInfo = (GameInfoAsset)Resources.Load(k_gameInfoPath, typeof(GameInfoAsset));
                if (s_gameInfo == null)
                {
                    Debug.LogError("Failed to load game info asset called " + k_gameInfoPath);
                }
            }
            return s_gameInfo;
        }
    }

    private static PlayersAsset Players
    {
        get
        {
            if (!s_playersLoaded)
            {
                s_playersLoaded = true;
                s_players = (PlayersAsset)Resources.Load(k_playersPath, typeof(PlayersAsset));
                if (s_players == null)
                {
                    Debug.LogError("Failed to load players asset called " + k_playersPath);
                }
                else
                {
                    s_players.Initialise();
                }
            }
            return s_players;
        }
    }

    private static EnemyAsset Enemies
    {
        get
        {
            if (!s_enemiesLoaded)
            {
                s_enemiesLoaded = true;
                s_enemies = (EnemyAsset)Resources.Load(k_enemiesPath, typeof(EnemyAsset));
                if (s_enemies == null)
                {
                    Debug.LogError("Failed to load enemy asset called " + k_enemiesPath);
                }
                else
                {
                    s_enemies.Initialise();
                }
            }
            return s_enemies;
        }
    }

    private static InventoryAsset Inventory
    {
        get
        {
            if (!s_inventoryLoaded)
            {
                s_inventoryLoaded = true;
                s_inventory = (InventoryAsset)Resources.Load(k_inventoryPath, typeof(InventoryAsset));
                if (s_inventory == null)
                {
                    Debug.LogError("Failed to load inventory asset called " + k_inventoryPath);
                }
            }
            return s_inventory;
        }
    }

    //-----------------------SCENE NAMES---------------------------
    /// <summary>
    /// The city map and character selection scene, the game's main menu.
    /// </summary>
    public static string GetMainSceneName()
    {
        return GameInfo == null ? string.Empty : GameInfo.m_mainSceneName;
    }

    public static string GetTutorialSceneName()
    {
        return GameInfo == null ? string.Empty : GameInfo.m_tutorialSceneName;
    }

    public static string GetResultsSceneName()
    {
        return GameInfo == null ? string.Empty : GameInfo.m_resultsSceneName;
    }

    public static string GetLeaderboardsSceneName()
    {
        return GameInfo == null ? string.Empty : GameInfo.m_leaderboardsSceneName;
    }

    public static string GetCreditsSceneName()
    {
        return GameInfo == null ? string.Empty : GameInfo.m_creditsSceneName;
    }

    /// <summary>
    /// Scene of the level entry whose ID is Levels.LastCutscene, played after the last mission.
    /// </summary>
    public static string GetLastCutsceneName()
    {
        LevelInfo level = GetLevelInfo(Enums.Levels.LastCutscene);
        return level == null ? string.Empty : level.m_sceneFilename;
    }

    //-----------------------LEVELS--------------------------------
    /// <summary>
    /// Main level by scene filename (sub-parts are not matched); null for an empty name.
    /// </summary>
    public static LevelInfo GetLevelInfo(string levelName)
    {
        if (GameInfo == null || string.IsNullOrEmpty(levelName))
        {
            return null;
        }
        return GameInfo.GetLevelInfo(levelName);
    }

    public static LevelInfo GetLevelInfo(Enums.Levels level)
    {
        return GameInfo == null ? null : GameInfo.GetLevelWithID(level);
    }

    /// <summary>
    /// Main level or sub-part by scene filename; null for an empty or unknown name.
    /// </summary>
    public static LevelInfoBase GetLevelBaseInfo(string levelName)
    {
        if (GameInfo == null || string.IsNullOrEmpty(levelName))
        {
            return null;
        }
        return GameInfo.FindLevel(levelName);
    }

    /// <summary>
    /// The level that follows the given one through its next mission.
    /// </summary>
    public static LevelInfo GetNextLevelInfo(string levelName)
    {
        if (GameInfo == null || string.IsNullOrEmpty(levelName))
        {
            return null;
        }
        return GameInfo.GetNextLevelInfo(levelName);
    }

    /// <summary>
    /// The given mission if a level with it exists, otherwise None.
    /// </summary>
    public static Enums.Levels GetPreviousLevelInfo(Enums.Levels previousMission)
    {
        return GameInfo == null ? Enums.Levels.None : GameInfo.GetPreviousLevelInfo(previousMission);
    }

    /// <summary>
    /// The non-optional main mission that leads to the given mission, or None.
    /// </summary>
    public static Enums.Levels GetMainLevelWithNextMission(Enums.Levels nextMission)
    {
        return GameInfo == null ? Enums.Levels.None : GameInfo.GetMainLevelWithNextMission(nextMission);
    }

    public static bool LevelRequiresBrief(string levelName)
    {
        if (GameInfo == null || string.IsNullOrEmpty(levelName))
        {
            return false;
        }
        return GameInfo.LevelRequiresBrief(levelName);
    }

    /// <summary>
    /// Scene filenames of every level, in the asset's order.
    /// </summary>
    public static List<string> GetLevelNames()
    {
        return GameInfo == null ? new List<string>() : GameInfo.GetLevelNames();
    }

    public static List<string> GetOptionalLevelNames()
    {
        return GameInfo == null ? new List<string>() : GameInfo.GetOptionalLevelNames();
    }

    /// <summary>
    /// Each level's scene filename mapped to its sub-parts' scene filenames, in play order.
    /// </summary>
    public static Dictionary<string, List<string>> GetLevelAndSubPartsNames()
    {
        Dictionary<string, List<string>> levels = new Dictionary<string, List<string>>();
        if (GameInfo == null)
        {
            return levels;
        }

        foreach (string levelName in GameInfo.GetLevelNames())
        {
            if (levels.ContainsKey(levelName))
            {
                continue;
            }
            levels.Add(levelName, GameInfo.GetLevelSubParts(levelName));
        }
        return levels;
    }

    /// <summary>
    /// True while the mission being played is the asset's last level, the one before the final
    /// cutscene.
    /// </summary>
    public static bool IsAtLastLevel()
    {
        if (GameInfo == null || string.IsNullOrEmpty(GameManager.CurrentLevel))
        {
            return false;
        }
        return UtilsText.CompareStrings(GameManager.CurrentLevel, GameInfo.m_lastLevelSceneName);
    }

    public static bool IsPlayingTutorialLevel()
    {
        if (GameInfo == null || string.IsNullOrEmpty(GameManager.CurrentLevel))
        {
            return false;
        }
        return UtilsText.CompareStrings(GameManager.CurrentLevel, GameInfo.m_tutorialSceneName);
    }

    //-----------------------SCORE---------------------------------
    /// <summary>
    /// Stores the possible score totals of a level or sub-part scene; false when no scene matches.
    /// </summary>
    public static bool SetTotalLevelScore(string levelName, LevelInfoScore score)
    {
        if (GameInfo == null || string.IsNullOrEmpty(levelName))
        {
            return false;
        }
        return GameInfo.SetLevelScore(levelName, score);
    }

    /// <summary>
    /// Sums a level's and its sub-parts' scores into its total; false when no level matches.
    /// </summary>
    public static bool CalculateTotalLevelScore(string levelName)
    {
        if (GameInfo == null || string.IsNullOrEmpty(levelName))
        {
            return false;
        }
        return GameInfo.CalculateTotalLevelScore(levelName);
    }

    public static ScoringAsset GetScoring()
    {
        return GameInfo == null ? null : GameInfo.m_scoring;
    }

    /// <summary>
    /// Points one event of the type is worth, times the multiplier of the current difficulty
    /// mode; 0 for types that no single event scores (totals, accuracy, damage).
    /// </summary>
    public static int GetScoring(Enums.ScoreType scoreType)
    {
        ScoringAsset scoring = GetScoring();
        if (scoring == null)
        {
            return 0;
        }

        int value = 0;
        switch (scoreType)
        {
            case Enums.ScoreType.Kills:
                value = scoring.m_scorePerKill;
                break;
            case Enums.ScoreType.Arrests:
                value = scoring.m_scorePerArrest;
                break;
            case Enums.ScoreType.CivilainsKilled:
                value = scoring.m_scorePerCivilainKilled;
                break;
            case Enums.ScoreType.LevelRestarts:
                value = scoring.m_scorePerLevelRestart;
                break;
            case Enums.ScoreType.NoofDeaths:
                value = scoring.m_scorePerCopDeath;
                break;
            default:
                return 0;
        }

        switch (GameManager.CurrentDifficultyMode)
        {
            case Enums.DifficultyModes.Hardcore:
                return value * scoring.m_hardcoreMultiplier;
            case Enums.DifficultyModes.Nightmare:
                return value * scoring.m_nightmareMultiplier;
            default:
                return value;
        }
    }

    /// <summary>
    /// XP a new save starts with.
    /// </summary>
    public static int GetInitialXP()
    {
        return GameInfo == null ? 0 : GameInfo.m_initialXP;
    }

    /// <summary>
    /// Counts the missions completed at least once and reports it, then unlocks the completion
    /// achievements: every main mission (in any mode, in Hardcore, in Nightmare) and every
    /// mission, optional ones included. The tutorial and the last cutscene are not missions.
    /// </summary>
    public static void CheckCompletedMissionsAchievement()
    {
        if (GameInfo == null)
        {
            return;
        }

        int noofCompleted = 0;
        int noofMissions = 0;
        bool allMainCompleted = true;
        bool allMainCompletedHardcore = true;
        bool allMainCompletedNightmare = true;

        foreach (LevelInfo level in GameInfo.m_gameLevels)
        {
            if (level == null)
            {
                continue;
            }
            if (level.m_level == Enums.Levels.None || level.m_level == Enums.Levels.Tutorial || level.m_level == Enums.Levels.LastCutscene)
            {
                continue;
            }

            ++noofMissions;
            GameLevelAttributes attributes = SaveLoad.GetLevelAttributes(level.m_level);
            bool completed = attributes != null && attributes.HasBeenCompletedForTheFirstTime();
            if (completed)
            {
                ++noofCompleted;
            }

            if (level.m_optional || !level.m_isMainMission)
            {
                continue;
            }

            allMainCompleted &= completed;
            allMainCompletedHardcore &= attributes != null && attributes.GetCompletedInDifficulty(Enums.DifficultyModes.Hardcore);
            allMainCompletedNightmare &= attributes != null && attributes.GetCompletedInDifficulty(Enums.DifficultyModes.Nightmare);
        }

        StatsManager.OnLevelCompletedSendNumberOfMissionsCompleted(noofCompleted);

        if (noofMissions == 0)
        {
            return;
        }
        if (allMainCompleted)
        {
            StatsManager.OnGameCompleted();
        }
        if (allMainCompletedHardcore)
        {
            StatsManager.OnGameCompleted_Hardcore();
        }
        if (allMainCompletedNightmare)
        {
            StatsManager.OnGameCompleted_Nightmare();
        }
        if (noofCompleted == noofMissions)
        {
            StatsManager.OnAllLevelsCompleted();
        }
    }

    //-----------------------CHARACTERS----------------------------
    /// <summary>
    /// Every character in the asset's order; a character's index here is its index in the save.
    /// </summary>
    public static List<CharacterInfo> GetCharactersInfo()
    {
        return Players == null ? new List<CharacterInfo>() : Players.m_players;
    }

    public static CharacterInfo GetCharacterInfo(string playerName)
    {
        return Players == null ? null : Players.GetPlayer(playerName);
    }

    /// <summary>
    /// -1 for an unknown name.
    /// </summary>
    public static int GetCharacterIndex(string playerName)
    {
        return Players == null ? -1 : Players.GetIndexForPlayer(playerName);
    }

    /// <summary>
    /// The health and speed curves shared by every character.
    /// </summary>
    public static PlayerAttributes GetPlayerAttributes()
    {
        return Players == null ? null : Players.m_playerAttributes;
    }

    /// <summary>
    /// Weapon stored for the cop, Pistol when none was stored yet.
    /// </summary>
    public static Enums.WeaponTypes GetPlayerWeapon(Enums.CharacterID id)
    {
        Enums.WeaponTypes weapon;
        if (s_playerWeapons.TryGetValue(id, out weapon))
        {
            return weapon;
        }
        return Enums.WeaponTypes.Pistol;
    }

    /// <summary>
    /// Stores the weapon the cop carries into the next section.
    /// </summary>
    public static void SetPlayerWeapon(Enums.CharacterID id, Enums.WeaponTypes weapon)
    {
        s_playerWeapons[id] = weapon;
    }

    //-----------------------ENEMIES-------------------------------
    public static EnemyInfo GetEnemyInfo(Enums.EnemyTypes enemyType)
    {
        return Enemies == null ? null : Enemies.GetEnemyInfo(enemyType);
    }

    /// <summary>
    /// The attribute curves shared by every enemy.
    /// </summary>
    public static EnemyAttributes GetEnemyAttributes()
    {
        return Enemies == null ? null : Enemies.m_enemyAttributes;
    }

    /// <summary>
    /// The attribute levels of an enemy category; null when the category has none.
    /// </summary>
    public static EnemyAttributesLevel GetEnemyCategoryAttributeLevels(Enums.EnemyCategories category)
    {
        if (Enemies == null || Enemies.m_enemyCategoryAttributes == null)
        {
            return null;
        }
        return Enemies.m_enemyCategoryAttributes.GetCategoryAttribute(category);
    }

    /// <summary>
    /// How much the difficulty mode multiplies enemy attribute levels by; 1 without the asset.
    /// </summary>
    public static int GetEnemeyLevelUpModeMultiplier(Enums.DifficultyModes mode)
    {
        return Enemies == null ? 1 : Enemies.GetLevelUpMultiplier(mode);
    }

    //-----------------------INVENTORY-----------------------------
    public static InventoryItemInfo GetInventoryInfo(Enums.InventoryItemType itemType)
    {
        return Inventory == null ? null : Inventory.GetInfo(itemType);
    }

    //-----------------------LINE OF SIGHT-------------------------
    /// <summary>
    /// True when a wall lies between the two points, tested at eye height.
    /// </summary>
    public static bool HasWallObstacle(Vector3 from, Vector3 to)
    {
        return CollisionLayer.HasCollision(CollisionLayer.LayerType.Wall, AtEyeHeight(from), AtEyeHeight(to));
    }

    /// <summary>
    /// True when a wall or a door lies between the two points, tested at eye height.
    /// </summary>
    public static bool HasWallOrDoorObstacle(Vector3 from, Vector3 to)
    {
        return CollisionLayer.HasCollision(s_wallAndDoorLayers, AtEyeHeight(from), AtEyeHeight(to));
    }

    /// <summary>
    /// True when the first collider on the given layers between the shooter and the target is not
    /// a cop, tested at the height of the shooter's weapon (eye height without one).
    /// </summary>
    public static bool HasObstacleToTarger(int layerMask, Vector3 from, Vector3 to, WeaponHandler weaponHandler)
    {
        float height = CharacterVision.m_offsetY;
        if (weaponHandler != null)
        {
            // A zero point means the weapon has no shooting point.
            Vector3 weaponPoint = weaponHandler.GetWeaponPoint();
            if (weaponPoint != Vector3.zero)
            {
                height = weaponPoint.y;
            }
        }

        from.y = height;
        to.y = height;

        RaycastHit hit;
        if (!Physics.Linecast(from, to, out hit, layerMask))
        {
            return false;
        }

        return hit.collider.gameObject.layer != CollisionLayer.m_player;
    }

    /// <summary>
    /// True when the vision has a target within k_facingTargetAngle of the facing, measured on the
    /// ground plane.
    /// </summary>
    public static bool IsFacingTarget(CharacterVision vision, Vector3 position, Vector3 forward)
    {
        if (vision == null || !vision.HasTarget())
        {
            return false;
        }

        Vector3 toTarget = vision.GetTargetPosition() - position;
        toTarget.y = 0.0f;
        forward.y = 0.0f;
        if (toTarget.sqrMagnitude <= 0.0f)
        {
            return true;
        }

        return Vector3.Angle(forward, toTarget) <= k_facingTargetAngle;
    }

    //-----------------------SCENE ITEMS---------------------------
    /// <summary>
    /// The objects, among the items and their children (inactive ones included), that carry a
    /// collider, each once, so they can be switched on and off as selectable stage objects.
    /// </summary>
    public static List<GameObject> GetCollidersFromItems(List<GameObject> items)
    {
        List<GameObject> colliderObjects = new List<GameObject>();
        if (items == null)
        {
            return colliderObjects;
        }

        foreach (GameObject item in items)
        {
            if (item == null)
            {
                continue;
            }

            foreach (Collider collider in item.GetComponentsInChildren<Collider>(true))
            {
                if (collider == null || colliderObjects.Contains(collider.gameObject))
                {
                    continue;
                }
                colliderObjects.Add(collider.gameObject);
            }
        }
        return colliderObjects;
    }

    private static Vector3 AtEyeHeight(Vector3 position)
    {
        position.y = CharacterVision.m_offsetY;
        return position;
    }
}
