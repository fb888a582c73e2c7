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
}
