using UnityEngine;

/// <summary>
/// Scene and prefab builders that several test classes share: each builds what the engine's
/// scene or asset would hold, the same for every caller.
/// </summary>
internal static class SceneBuilders
{
    /// <summary>
    /// A new, empty GameObject under the parent.
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// A cop's HUD panel prefab as the engine asset holds it: ammo text, health bar, scalers,
    /// walkie-talkie, survivor pack and the weapon icons; its serialized arrays empty, never null.
    /// </summary>
    public static GameObject HudPrefab()
    {
        return EngineHost.CreatePrefab("HudPanel", root =>
        {
            MenuItemHUDCharacter hud = root.AddComponent<MenuItemHUDCharacter>();
            hud.m_ammoText = Child(root, "Ammo").AddComponent<TextMesh>();
            GameObject healthBar = Child(root, "HealthBar");
            healthBar.AddComponent<MeshRenderer>();
            hud.m_healthBar = healthBar.transform;
            hud.m_textScale = Child(root, "TextScale").AddComponent<ScaleUpDown>();
            hud.m_weaponScale = Child(root, "WeaponScale").AddComponent<ScaleUpDown>();
            hud.m_walkieTalkie = Child(root, "WalkieTalkie");
            hud.m_survivorPackItem = Child(root, "SurvivorPack");
            hud.m_invisibleForPlatforms = new RuntimePlatform[0];
            hud.m_materialSwaps = new MaterialSwapHelper[0];
            hud.m_meshSwaps = new GameObject[0];
            hud.m_mainTextColourSwap = new TextColourSwapHelper[0];
            hud.m_textColourSwap = new TextColourSwapHelper[0];
            hud.m_weaponPistol = Child(root, "PistolIcon").AddComponent<MeshRenderer>();
            hud.m_weaponRifle = Child(root, "RifleIcon").AddComponent<MeshRenderer>();
            hud.m_weaponShotgun = Child(root, "ShotgunIcon").AddComponent<MeshRenderer>();
            hud.m_weaponUzi = Child(root, "UziIcon").AddComponent<MeshRenderer>();
            hud.m_weaponGrenadeLauncher = Child(root, "LauncherIcon").AddComponent<MeshRenderer>();
        });
    }

    /// <summary>
    /// An enemy prefab as the engine asset holds it: a root with the body (the enemy script T and
    /// its parts) and, beside the body, the navigation object; the vision sits on the body. The
    /// prefab is named <paramref name="name"/>, or after T when none is given.
    /// </summary>
    public static GameObject EnemyPrefab<T>(string name = null) where T : EnemyAI
    {
        return EngineHost.CreatePrefab(name ?? typeof(T).Name, root =>
        {
            GameObject body = Child(root, "Body");
            body.tag = UtilsGame.m_enemyTag;
            body.layer = CollisionLayer.m_enemy;
            body.AddComponent<Animator>();
            body.AddComponent<Rigidbody>();
            body.AddComponent<Health>();
            body.AddComponent<AudioSource>();
            CapsuleCollider capsule = body.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 1, 0);
            CharacterVision vision = body.AddComponent<CharacterVision>();
            vision.m_targetType = Enums.CharacterType.Player;
            GameObject nav = Child(root, "Nav");
            nav.AddComponent<NavMeshAgent>();
            EnemyAI enemy = body.AddComponent<T>();
            enemy.m_vision = vision;
            enemy.m_navmeshController = nav.AddComponent<NavmeshController>();
            enemy.m_capsuleCollider = capsule;
            enemy.m_visibleMesh = body;
            enemy.m_audioSourceVO = body.GetComponent<AudioSource>();
        });
    }

    /// <summary>
    /// The cop prefab as the engine asset holds it: the character on the root, its mesh, audio
    /// sources, overlay, melee, shield, touch target, vision, a pistol and a grenade launcher as
    /// children.
    /// </summary>
    public static GameObject CopPrefab(string name)
    {
        return EngineHost.CreatePrefab(name, root =>
        {
            root.tag = "Player";
            root.layer = LayerMask.NameToLayer("player");
            root.AddComponent<Animator>();
            root.AddComponent<Rigidbody>();
            root.AddComponent<Health>();
            root.AddComponent<AudioSource>();
            CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
            root.AddComponent<NavMeshAgent>();
            NavmeshController navmesh = root.AddComponent<NavmeshController>();
            PlayerWithGun cop = root.AddComponent<PlayerWithGun>();
            cop.m_capsuleCollider = capsule;
            cop.m_navmeshController = navmesh;
            cop.m_visibleMesh = Child(root, "Mesh");
            cop.m_audioSourceVO = Child(root, "VO").AddComponent<AudioSource>();
            cop.m_audioSourceWeapons = Child(root, "WeaponAudio").AddComponent<AudioSource>();
            GameObject overwatch = Child(root, "Overwatch");
            overwatch.AddComponent<MeshRenderer>();
            cop.m_overwatchMesh = overwatch.AddComponent<OverwatchMesh>();
            cop.m_meleeAttack = Child(root, "Melee").AddComponent<MeleeAttack>();
            cop.m_protectiveShield = Child(root, "Shield");
            GameObject touch = Child(root, "TouchTarget");
            touch.AddComponent<SphereCollider>();
            cop.m_touchTarget = touch.AddComponent<PlayerTouchTarget>();
            CharacterVision vision = Child(root, "Vision").AddComponent<CharacterVision>();
            cop.m_vision = vision;
            GameObject pistol = Child(root, "Pistol");
            Weapon weapon = pistol.AddComponent<Weapon>();
            weapon.m_weaponType = Enums.WeaponTypes.Pistol;
            weapon.m_renderer = Child(pistol, "Renderer");
            weapon.m_shootingPoint = Child(pistol, "Muzzle").transform;
            weapon.m_shootingPoint.localPosition = new Vector3(0f, 1.5f, 0.5f);
            cop.m_weaponHandler.m_weapons.Add(weapon);
            GameObject launcher = Child(root, "Launcher");
            Weapon grenades = launcher.AddComponent<Weapon>();
            grenades.m_weaponType = Enums.WeaponTypes.GrenadeLauncher;
            grenades.m_renderer = Child(launcher, "Renderer");
            grenades.m_shootingPoint = Child(launcher, "Muzzle").transform;
            grenades.m_shootingPoint.localPosition = new Vector3(0f, 1.5f, 0.5f);
            cop.m_weaponHandler.m_weapons.Add(grenades);
        });
    }

    /// <summary>
    /// A level as its scene holds it: the manager with two spawn points, two HUD spawn points,
    /// the camera and its target, the no-ammo text, the retry menu and the call marker; then the
    /// two selected cops are spawned by the manager's Awake/Start. Returns the level's manager.
    /// </summary>
    public static PlayerManager StartCopLevel(System.Action addToScene = null)
    {
        PlayerManager manager = null;
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        GameManager.CurrentlyPlayingLevel = "Bauhaus_Part2";
        GameManager.SelectedCharacters.Add("Kowalski");
        GameManager.SelectedCharacters.Add("Murphy");
        UtilsGame.GetCharacterInfo("Kowalski").m_prefab = CopPrefab("CopA");
        UtilsGame.GetCharacterInfo("Murphy").m_prefab = CopPrefab("CopB");
        UtilsGame.GetCharacterInfo("Kowalski").m_hudPrefab = HudPrefab();
        UtilsGame.GetCharacterInfo("Murphy").m_hudPrefab = HudPrefab();

        EngineHost.BuildScene(() =>
        {
            new GameObject("GameInput").AddComponent<GameInput>();
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            Camera_SmoothFollow camera = cameraObject.AddComponent<Camera_SmoothFollow>();
            GameObject target = new GameObject("CameraTarget");
            camera.m_target = target.transform;

            GameObject managerObject = new GameObject("PlayerManager");
            manager = managerObject.AddComponent<PlayerManager>();
            manager.m_cameraTarget = target.transform;
            manager.m_cameraScript = camera;
            for (int i = 0; i < 2; i++)
            {
                GameObject spawn = Child(managerObject, "Spawn" + i);
                spawn.transform.position = new Vector3(i * 3f, 0f, 0f);
                spawn.AddComponent<SpawnPoint>();
                GameObject hud = new GameObject("HudSpawn" + i);
                hud.tag = UtilsGame.m_hudSpawnPointTag;
                hud.AddComponent<SpawnPoint>();
            }
            GameObject noAmmo = new GameObject("NoAmmo");
            noAmmo.AddComponent<TextMesh>();
            LocalisedText text = noAmmo.AddComponent<LocalisedText>();
            manager.m_noAmmoText = noAmmo.AddComponent<DisplayText>();
            manager.m_noAmmoText.m_localisedText = new LocalisedText[] { text };
            GameObject retryMenu = new GameObject("RetryMenu");
            retryMenu.AddComponent<MenuController>();
            manager.m_retryMenu = retryMenu;
            manager.m_copIndicatorAI = new GameObject("CallMarker");
            manager.m_copIndicatorAI.AddComponent<AudioSource>();
            manager.m_enemiesManager.m_arrestedHUD = new GameObject("ArrestedHUD");
            if (addToScene != null)
            {
                addToScene();
            }
        });
        EngineHost.Step(2);
        return manager;
    }

    /// <summary>
    /// A sub-stage of a scene that completes when the game input sends the message.
    /// </summary>
    public static StageListenToInputMessage ListenStage(string name, Enums.InputMessageID message)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        StageListenToInputMessage stage = go.AddComponent<StageListenToInputMessage>();
        stage.m_isSubStage = true;
        stage.m_messageID = message;
        go.SetActive(true);
        return stage;
    }

    /// <summary>
    /// A localised text as a scene holds it: the text mesh, its renderer and the LocalisedText,
    /// under the parent when one is given.
    /// </summary>
    public static LocalisedText Text(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.AddComponent<TextMesh>();
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<LocalisedText>();
    }

    /// <summary>
    /// Adds a menu button (GameMenuItem) as a scene serializes it: its arrays empty, never null.
    /// </summary>
    public static GameMenuItem AddGameMenuItem(GameObject go)
    {
        GameMenuItem item = go.AddComponent<GameMenuItem>();
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        item.m_meshSwaps = new GameObject[0];
        item.m_mainTextColourSwap = new TextColourSwapHelper[0];
        item.m_textColourSwap = new TextColourSwapHelper[0];
        return item;
    }

    /// <summary>
    /// A civilian as a scene holds one: its body, and its navigation object beside it, walking
    /// between the way points it is given.
    /// </summary>
    public static CivilianAI Civilian(Vector3 position, params Transform[] wayPoints)
    {
        GameObject go = new GameObject("Civilian");
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Health>();
        GameObject nav = new GameObject("CivilianNav");
        nav.SetActive(false);
        nav.transform.position = position;
        nav.AddComponent<NavMeshAgent>();
        CivilianAI civilian = go.AddComponent<CivilianAI>();
        civilian.m_navmeshController = nav.AddComponent<NavmeshController>();
        civilian.m_audioSourceVO = go.AddComponent<AudioSource>();
        civilian.m_capsuleCollider = go.AddComponent<CapsuleCollider>();
        civilian.m_visibleMesh = go;
        civilian.m_timeInIdleState = 0.5f;
        civilian.m_wayPoints.AddRange(wayPoints);
        nav.SetActive(true);
        go.SetActive(true);
        return civilian;
    }

    /// <summary>
    /// An objective-completed effect as a scene holds one: its particles and its text.
    /// </summary>
    public static ObjectiveCompletedEffect Effect(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        ObjectiveCompletedEffect effect = go.AddComponent<ObjectiveCompletedEffect>();
        effect.m_particleSystem = go.AddComponent<ParticleSystem>();
        effect.m_text = new GameObject(name + "Text");
        go.SetActive(true);
        return effect;
    }
}
