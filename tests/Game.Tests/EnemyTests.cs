using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies: spawn points, groups, the manager's refills and counts, and the guards' own states.
/// </summary>
public class EnemyTests : TestWorld
{
    /// <summary>
    /// The level played is a part with no brief, so a level starts at once.
    /// </summary>
    public EnemyTests()
    {
        GameManager.CurrentlyPlayingLevel = "Bauhaus_Part2";
    }

    /// <summary>
    /// An enemy prefab as the engine asset holds it: a root with the body (EnemyAI and its parts)
    /// and, beside the body, the navigation object; the vision sits on the body.
    /// </summary>
    private static GameObject EnemyPrefab()
    {
        return EnemyPrefab<EnemyAI>();
    }

    private static GameObject EnemyPrefab<T>() where T : EnemyAI
    {
        return EngineHost.CreatePrefab(typeof(T).Name, root =>
        {
            GameObject body = new GameObject("Body");
            body.transform.parent = root.transform;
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
            GameObject nav = new GameObject("Nav");
            nav.transform.parent = root.transform;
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
    /// A spawn point in the scene, with one waypoint of its own.
    /// </summary>
    private static EnemySpawnPoint Point(string name, Vector3 position, bool onAwake = true, Transform parent = null)
    {
        GameObject go = Inactive(name, parent);
        go.transform.position = position;
        EnemySpawnPoint point = go.AddComponent<EnemySpawnPoint>();
        point.m_enemyType = Enums.EnemyTypes.Vilan_Fat;
        point.m_spawnOnAwake = onAwake;
        point.m_weapons.Add(Enums.WeaponTypes.Pistol);
        GameObject wayPoint = new GameObject(name + "_wp");
        wayPoint.transform.position = position + new Vector3(4, 0, 0);
        point.m_wayPoints.Add(wayPoint.transform);
        go.SetActive(true);
        return point;
    }

    /// <summary>
    /// A cop as the guards' vision finds it: a character on the player layer, tagged Player.
    /// </summary>
    private static BaseCharacter Cop(Vector3 position)
    {
        GameObject go = Inactive("Cop");
        go.tag = UtilsGame.m_playerTag;
        go.layer = CollisionLayer.m_player;
        go.transform.position = position;
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Health>();
        BaseCharacter cop = go.AddComponent<BaseCharacter>();
        cop.m_audioSourceVO = go.AddComponent<AudioSource>();
        cop.m_capsuleCollider = go.AddComponent<CapsuleCollider>();
        cop.m_capsuleCollider.center = new Vector3(0, 1, 0);
        cop.m_visibleMesh = go;
        go.SetActive(true);
        return cop;
    }

    private static EnemiesManager Manager(params EnemySpawnPoint[] points)
    {
        UtilsGame.GetEnemyInfo(Enums.EnemyTypes.Vilan_Fat).m_prefab = EnemyPrefab();
        EnemiesManager manager = new EnemiesManager();
        manager.SetSpawnPoints(points);
        manager.UpdateMultiplierWithDifficultyMode();
        manager.Initialise();
        return manager;
    }

    [Fact]
    public void AwakePointsSpawnEnemiesWithTheirCategoryAndDifficultyAttributes()
    {
        EnemySpawnPoint point = null;
        PlayerManager manager = StartLevel(() => point = Point("P0", new Vector3(10, 0, 0)));

        EnemyAI enemy = point.GetEnemyReference();
        Assert.Equal(1, manager.m_enemiesManager.NoofEnemies);
        Assert.Same(point.transform, enemy.transform.parent.parent);
        // Normal adds 1 to the base 1: Standard health level 1 x 2 = 100 + 2 x 20.
        Assert.Equal(140f, enemy.InitialHealth);
        Assert.Equal(Enums.EnemyTypes.Vilan_Fat, enemy.TypeOfEnemy);
    }

    [Fact]
    public void AGroupSpawnsOnItsTriggerWithTheDifficultyBonusAndItsDeadAreRefilledOnTheirOwnPoint()
    {
        EnemySpawnPoint first = null;
        EnemySpawnPoint later = null;
        EnemiesGroup group = null;
        TriggerSendEventOnEnter enter = null;
        PlayerManager players = StartLevel(() =>
        {
            first = Point("P0", new Vector3(0, 0, 30));
            GameObject groupObject = Inactive("Group");
            group = groupObject.AddComponent<EnemiesGroup>();
            later = Point("P1", new Vector3(0, 0, 40), false, groupObject.transform);
            groupObject.SetActive(true);
            GameObject box = Inactive("GroupTrigger");
            box.AddComponent<BoxCollider>();
            enter = box.AddComponent<TriggerSendEventOnEnter>();
            enter.m_characterType = Enums.CharacterType.Player;
            TriggerEnemyGroupSpawn trigger = box.AddComponent<TriggerEnemyGroupSpawn>();
            trigger.m_enemyGroups.Add(group);
            trigger.m_colliders.Add(enter);
            box.SetActive(true);
            Object.FindObjectOfType<PlayerManager>().m_enemiesManager.m_spawnEnemyOnDeath = true;
        });
        EnemiesManager manager = players.m_enemiesManager;
        Assert.Equal(1, manager.NoofEnemiesToSpawnLater);
        Assert.Null(later.GetEnemyReference());

        EngineHost.SendTriggerEnter(enter.gameObject, Object.FindObjectOfType<PlayerWithGun>().m_capsuleCollider);
        EnemyAI spawned = later.GetEnemyReference();
        Assert.Equal(0, manager.NoofEnemiesToSpawnLater);
        Assert.Equal(2, manager.NoofEnemies);
        Assert.Equal(140f, spawned.InitialHealth);
        Assert.Same(group, spawned.Group);
        Assert.Equal(1, spawned.LevelSpawnPointIndex);

        EnemyAI firstEnemy = first.GetEnemyReference();
        spawned.ApplyDamage(false, null, 1000f, spawned.Position);
        Assert.Equal(1, manager.NoofEnemies);
        Assert.True(StepUntil(() => manager.NoofEnemies == 2, 200));
        Assert.NotSame(spawned, later.GetEnemyReference());
        Assert.Same(firstEnemy, first.GetEnemyReference());
    }

    [Fact]
    public void AGuardPatrolsUntilItSeesACopInRangeThenChasesAndShoots()
    {
        EnemySpawnPoint point = Point("P0", Vector3.zero);
        Manager(point);
        EnemyAI enemy = point.GetEnemyReference();
        Animator animator = enemy.GetComponent<Animator>();

        EngineHost.StepSeconds(0.5f);
        Assert.Equal(point.m_wayPoints[0].position, enemy.m_navmeshController.Agent.destination);

        BaseCharacter cop = Cop(new Vector3(0, 0, 5));
        Assert.True(StepUntil(() => enemy.m_navmeshController.Agent.destination == cop.Position, 200));
        Assert.True(StepUntil(() => animator.GetBool(BaseCharacter.m_triggerShotVar), 200));
    }

    [Fact]
    public void KillsAndArrestsCountForScoreAndQuickKillsPlayTheMultiKillLines()
    {
        EnemySpawnPoint[] points = new EnemySpawnPoint[5];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Point("P" + i, new Vector3(20 * i, 0, 0));
        }
        EnemiesManager manager = Manager(points);
        manager.m_arrestedHUD = new GameObject("ArrestedHUD");
        manager.m_arrestedHUD.SetActive(false);
        VoiceLines lines = new VoiceLines();
        GameInput.RegisterListener(lines);

        Kill(points[0]);
        Kill(points[1]);
        Kill(points[2]);
        Assert.Equal(new object[] { Enums.VO.TAUNT3, Enums.VO.ANTITAUNT3 }, lines.m_played);
        int kills = UtilsGame.GetScoring(Enums.ScoreType.Kills);
        Assert.Equal(3 * kills, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));

        EngineHost.StepSeconds(1.5f);
        manager.Update();
        Kill(points[3]);
        Assert.Equal(2, lines.m_played.Count);
        EnemyAI last = points[4].GetEnemyReference();
        Assert.True(last.ApplyMeleeDamage(last.InitialHealth, last.Position, true));
        Assert.Equal(0, manager.NoofEnemies);
        Assert.True(manager.m_arrestedHUD.activeSelf);
        Assert.Equal(UtilsGame.GetScoring(Enums.ScoreType.Arrests), ScoreManager.GetLevelScore(Enums.ScoreType.Arrests));
        Assert.Equal(4 * kills, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));
    }

    [Fact]
    public void AShotGuardAlertsTheGuardsNearItButNotThoseFarAway()
    {
        EnemySpawnPoint shotPoint = Point("Shot", Vector3.zero);
        EnemySpawnPoint nearPoint = Point("Near", new Vector3(5, 0, 0));
        EnemySpawnPoint farPoint = Point("Far", new Vector3(30, 0, 0));
        Manager(shotPoint, nearPoint, farPoint);
        BaseCharacter cop = Cop(new Vector3(0, 0, -40));
        EnemyAI shot = shotPoint.GetEnemyReference();

        shot.ApplyDamage(false, cop, 1f, shot.Position);
        Assert.Same(cop, shot.m_vision.GetTarget());
        Assert.Same(cop, nearPoint.GetEnemyReference().m_vision.GetTarget());
        Assert.Null(farPoint.GetEnemyReference().m_vision.GetTarget());
    }

    [Fact]
    public void AGuardWithoutWaypointsStillSpawnsAndTheLevelsOtherSpawnsGoOn()
    {
        EnemySpawnPoint still = Point("Still", Vector3.zero);
        still.m_wayPoints.Clear();
        EnemySpawnPoint next = Point("Next", new Vector3(20, 0, 0));
        EnemiesManager manager = Manager(still, next);

        Assert.Equal(2, manager.NoofEnemies);
        Assert.Contains(EngineHost.Log, line => line.Contains("No waypoints have been set up"));
    }

    [Fact]
    public void CiviliansWanderBetweenTheirWaypointsOrCallForHelpAndKillingOneCostsScore()
    {
        GameObject first = new GameObject("W0");
        first.transform.position = new Vector3(3, 0, 0);
        GameObject second = new GameObject("W1");
        second.transform.position = new Vector3(3, 0, 3);
        CivilianAI walker = Civilian(new Vector3(0, 0, 0), first.transform, second.transform);
        CivilianAI waiting = Civilian(new Vector3(10, 0, 0));

        EngineHost.StepSeconds(0.2f);
        Assert.Equal(Vector3.zero, walker.Position);
        Assert.True(StepUntil(() => Vector3.Distance(walker.Position, first.transform.position) < 0.2f, 300));
        Assert.True(StepUntil(() => Vector3.Distance(walker.Position, second.transform.position) < 0.2f, 300));

        Assert.True(waiting.IsInvoking("PlayHelpVO"));
        waiting.TriggerPlayVO(Enums.TypeCivilianVO.Saved);
        Assert.False(waiting.IsInvoking("PlayHelpVO"));

        waiting.ApplyDamage(false, null, 1000f, waiting.Position);
        waiting.ApplyDamage(false, null, 1000f, waiting.Position);
        Assert.True(waiting.IsDead);
        int cost = UtilsGame.GetScoring(Enums.ScoreType.CivilainsKilled);
        Assert.NotEqual(0, cost);
        Assert.Equal(cost, ScoreManager.GetLevelScore(Enums.ScoreType.CivilainsKilled));
    }

    private static CivilianAI Civilian(Vector3 position, params Transform[] wayPoints)
    {
        GameObject go = Inactive("Civilian");
        go.transform.position = position;
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Health>();
        GameObject nav = Inactive("CivilianNav");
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

    [Fact]
    public void AWaveStartsWhenACopEntersItsTriggerSpawnsThroughItsDoorAndEndsWhenDefeated()
    {
        EnemyWaveSpawner spawner = null;
        TriggerEnemyWaveSpawn trigger = null;
        PlayerManager manager = StartLevel(() =>
        {
            GameObject door = Inactive("WaveDoor");
            door.AddComponent<EnemiesGroup>().m_waveGroup = true;
            spawner = door.AddComponent<EnemyWaveSpawner>();
            spawner.m_noofEnemiesPerWave = 2;
            Point("DoorPoint", new Vector3(0, 0, 20), false, door.transform);
            door.SetActive(true);
            GameObject box = Inactive("WaveTrigger");
            box.AddComponent<BoxCollider>().isTrigger = true;
            trigger = box.AddComponent<TriggerEnemyWaveSpawn>();
            trigger.m_hudWaveIncome = Text<DisplayText>("IncomingWave");
            trigger.m_waveSpawnerList.Add(spawner);
            box.SetActive(true);
        });
        bool defeated = false;
        spawner.m_onWaveDefeated += () => defeated = true;
        Assert.Equal(0, manager.m_enemiesManager.NoofEnemies);

        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();
        EngineHost.SendTriggerEnter(trigger.gameObject, cop.m_capsuleCollider);
        Assert.True(spawner.IsActive);
        Assert.True(StepUntil(() => !spawner.IsActive, 300));
        Assert.Equal(2, manager.m_enemiesManager.NoofEnemies);

        foreach (EnemyAI enemy in Object.FindObjectsOfType<EnemyAI>())
        {
            Assert.False(defeated);
            enemy.ApplyDamage(false, cop, 1000f, enemy.Position);
        }
        Assert.True(defeated);
    }

    [Fact]
    public void ACopEnteringTheCallTriggerCallsEveryGuardButTheExcludedGroup()
    {
        EnemySpawnPoint called = null;
        EnemySpawnPoint excluded = null;
        TriggerSendEventOnEnter enter = null;
        StartLevel(() =>
        {
            called = Point("Called", new Vector3(40, 0, 40));
            GameObject groupObject = Inactive("Excluded");
            EnemiesGroup group = groupObject.AddComponent<EnemiesGroup>();
            excluded = Point("InGroup", new Vector3(-40, 0, 40), true, groupObject.transform);
            groupObject.SetActive(true);
            GameObject box = Inactive("CallTrigger");
            box.AddComponent<BoxCollider>();
            enter = box.AddComponent<TriggerSendEventOnEnter>();
            enter.m_characterType = Enums.CharacterType.Player;
            TriggerCallRemainingEnemies call = box.AddComponent<TriggerCallRemainingEnemies>();
            call.m_trigger = enter;
            call.m_excludeGroup = group;
            box.SetActive(true);
        });
        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();

        EngineHost.SendTriggerEnter(enter.gameObject, cop.m_capsuleCollider);
        Assert.Same(cop, called.GetEnemyReference().m_vision.GetTarget());
        Assert.Null(excluded.GetEnemyReference().m_vision.GetTarget());
        Assert.False(enter.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void TheBossFightsOnceItsLevelIsWreckedFleesWithAWaveWhenHitAndItsDefeatEndsTheGame()
    {
        EnemySpawnPoint bossPoint = null;
        DestructibleMeshSwap wreck = null;
        EnemyWaveSpawner spawner = null;
        ObjectiveCompletedEffect gameCompleted = null;
        GameObject hidden = new GameObject("Hidden");
        UtilsGame.GetEnemyInfo(Enums.EnemyTypes.Boss_Alfonso).m_prefab = EnemyPrefab<BossAI_Final>();
        StartLevel(() =>
        {
            GameObject groupObject = Inactive("Destructibles");
            DestructiblesGroup group = groupObject.AddComponent<DestructiblesGroup>();
            group.m_disableOnAwake = false;
            wreck = Destructible("One", groupObject.transform);
            Destructible("Two", groupObject.transform);
            groupObject.SetActive(true);
            GameObject stageObject = Inactive("Stage");
            StageDestructibleGroups stage = stageObject.AddComponent<StageDestructibleGroups>();
            stage.m_isSubStage = true;
            stage.m_groups.Add(group);
            stage.m_overrideHudTextWithPercentage = true;
            stage.m_destructionPercentage = 50;
            stageObject.SetActive(true);
            Text<BossDisplayText>("BossText");

            GameObject door = Inactive("WaveDoor");
            door.AddComponent<EnemiesGroup>().m_waveGroup = true;
            spawner = door.AddComponent<EnemyWaveSpawner>();
            spawner.m_noofEnemiesPerWave = 1;
            Point("DoorPoint", new Vector3(0, 0, 20), false, door.transform);
            door.SetActive(true);
            GameObject wavesObject = Inactive("Waves");
            EnemyWavesManager waves = wavesObject.AddComponent<EnemyWavesManager>();
            waves.m_initialEnemiesGroup = new GameObject("Initial").AddComponent<EnemiesGroup>();
            waves.m_incomingWaveText = Text<DisplayText>("IncomingWave");
            waves.m_startWavesAfterTime = 1000f;
            wavesObject.SetActive(true);

            GameObject levelObject = Inactive("BossLevel");
            BossLevelScript level = levelObject.AddComponent<BossLevelScript>();
            level.m_objectToHide = hidden;
            level.m_bossCamera = new GameObject("BossCamera").AddComponent<Camera>();
            GameObject effectObject = Inactive("GameCompleted");
            effectObject.AddComponent<Animator>();
            effectObject.AddComponent<AudioSource>();
            gameCompleted = effectObject.AddComponent<ObjectiveCompletedEffect>();
            gameCompleted.m_particleSystem = effectObject.AddComponent<ParticleSystem>();
            gameCompleted.m_text = new GameObject("CompletedText");
            effectObject.SetActive(true);
            level.m_gameCompletedEffect = gameCompleted;
            levelObject.SetActive(true);

            bossPoint = Point("BossPoint", new Vector3(0, 0, 40));
            bossPoint.m_enemyType = Enums.EnemyTypes.Boss_Alfonso;
            new GameObject("NearRun").AddComponent<BossRunPoint>().transform.position = new Vector3(0, 0, 5);
            GameObject farRun = new GameObject("FarRun");
            farRun.transform.position = new Vector3(0, 0, 40);
            farRun.AddComponent<BossRunPoint>();
        });
        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();
        EnemyAI boss = bossPoint.GetEnemyReference();
        Assert.IsType<BossAI_Final>(boss);

        wreck.ApplyDamage(0, 100f, Vector3.zero, Vector3.up, false);
        Assert.True(StepUntil(() => boss.m_vision.GetTarget() == cop, 200));
        EngineHost.StepSeconds(1.5f);
        Assert.False(hidden.activeSelf);

        for (int defeat = 1; defeat <= 3; defeat++)
        {
            float health = boss.Health;
            Hit(boss, cop, 2);
            Assert.Equal(health, boss.Health);
            Hit(boss, cop, 1);
            if (defeat < 3)
            {
                Assert.Equal(boss.InitialHealth * (3 - defeat) / 3f, boss.Health, 2);
                Assert.Null(boss.m_vision.GetTarget());
                Assert.True(StepUntil(() => !spawner.IsActive && Object.FindObjectsOfType<EnemyAI>().Length > 1, 300));
                foreach (EnemyAI enemy in Object.FindObjectsOfType<EnemyAI>())
                {
                    if (enemy != boss)
                    {
                        enemy.ApplyDamage(false, cop, 1000f, enemy.Position);
                    }
                }
                Assert.True(StepUntil(() => boss.m_vision.GetTarget() == cop, 200));
            }
        }
        Assert.True(boss.IsDead);
        Assert.True(gameCompleted.m_text.activeSelf);
    }

    private static void Hit(EnemyAI boss, BaseCharacter cop, int times)
    {
        for (int i = 0; i < times; i++)
        {
            boss.ApplyDamage(false, cop, 10f, boss.Position);
        }
    }

    private static DestructibleMeshSwap Destructible(string name, Transform parent)
    {
        GameObject go = Inactive(name, parent);
        go.layer = CollisionLayer.m_destructible;
        go.AddComponent<BoxCollider>();
        DestructibleMeshSwap destructible = go.AddComponent<DestructibleMeshSwap>();
        destructible.m_loopingAudioSource = new GameObject("Loop").AddComponent<AudioSource>();
        destructible.m_singleAudioSource = new GameObject("Single").AddComponent<AudioSource>();
        destructible.m_healthBar = new GameObject("HealthBar");
        destructible.m_minimapIcon = new GameObject("MinimapIcon");
        destructible.m_meshes = new List<DestructibleMeshInfo>
        {
            new DestructibleMeshInfo { m_health = 0f, m_mesh = new GameObject("Wreck") },
            new DestructibleMeshInfo { m_health = 100f, m_mesh = new GameObject("Intact") },
        };
        go.SetActive(true);
        return destructible;
    }

    /// <summary>
    /// A level as its scene holds it: the player manager with a spawn point, the camera and the
    /// HUD parts it needs, and what the test adds; the selected cop is spawned when it starts.
    /// </summary>
    private static PlayerManager StartLevel(System.Action addToScene)
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        GameManager.SelectedCharacters.Add("Kowalski");
        UtilsGame.GetCharacterInfo("Kowalski").m_prefab = CopPrefab();
        UtilsGame.GetCharacterInfo("Kowalski").m_hudPrefab = EngineHost.CreatePrefab("HudPanel", root =>
        {
            MenuItemHUDCharacter hud = root.AddComponent<MenuItemHUDCharacter>();
            hud.m_ammoText = Child(root, "Ammo").AddComponent<TextMesh>();
            hud.m_healthBar = Child(root, "HealthBar").transform;
            hud.m_healthBar.gameObject.AddComponent<MeshRenderer>();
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
        UtilsGame.GetEnemyInfo(Enums.EnemyTypes.Vilan_Fat).m_prefab = EnemyPrefab();
        PlayerManager manager = null;
        EngineHost.BuildScene(() =>
        {
            new GameObject("GameInput").AddComponent<GameInput>();
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            Camera_SmoothFollow follow = cameraObject.AddComponent<Camera_SmoothFollow>();
            follow.m_target = new GameObject("CameraTarget").transform;
            GameObject managerObject = new GameObject("PlayerManager");
            manager = managerObject.AddComponent<PlayerManager>();
            manager.m_cameraTarget = follow.m_target;
            manager.m_cameraScript = follow;
            for (int i = 0; i < GameManager.MaxCharacters; i++)
            {
                Child(managerObject, "Spawn" + i).AddComponent<SpawnPoint>();
                GameObject hudSpawn = new GameObject("HudSpawn" + i);
                hudSpawn.tag = UtilsGame.m_hudSpawnPointTag;
                hudSpawn.AddComponent<SpawnPoint>();
            }
            manager.m_noAmmoText = Text<DisplayText>("NoAmmo");
            manager.m_retryMenu = new GameObject("RetryMenu");
            manager.m_retryMenu.AddComponent<MenuController>();
            manager.m_copIndicatorAI = new GameObject("CallMarker");
            manager.m_copIndicatorAI.AddComponent<AudioSource>();
            manager.m_enemiesManager.m_arrestedHUD = new GameObject("ArrestedHUD");
            addToScene();
        });
        EngineHost.Step(2);
        return manager;
    }

    private static T Text<T>(string name) where T : DisplayText
    {
        GameObject go = new GameObject(name);
        go.AddComponent<TextMesh>();
        T text = go.AddComponent<T>();
        text.m_localisedText = new LocalisedText[] { go.AddComponent<LocalisedText>() };
        return text;
    }

    /// <summary>
    /// The cop prefab as the engine asset holds it, with a pistol.
    /// </summary>
    private static GameObject CopPrefab()
    {
        return EngineHost.CreatePrefab("Cop", root =>
        {
            root.tag = UtilsGame.m_playerTag;
            root.layer = CollisionLayer.m_player;
            root.AddComponent<Animator>();
            root.AddComponent<Rigidbody>();
            root.AddComponent<Health>();
            root.AddComponent<AudioSource>();
            root.AddComponent<NavMeshAgent>();
            PlayerWithGun cop = root.AddComponent<PlayerWithGun>();
            cop.m_capsuleCollider = root.AddComponent<CapsuleCollider>();
            cop.m_navmeshController = root.AddComponent<NavmeshController>();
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
            cop.m_vision = Child(root, "Vision").AddComponent<CharacterVision>();
            GameObject pistol = Child(root, "Pistol");
            Weapon weapon = pistol.AddComponent<Weapon>();
            weapon.m_weaponType = Enums.WeaponTypes.Pistol;
            weapon.m_renderer = Child(pistol, "Renderer");
            weapon.m_shootingPoint = Child(pistol, "Muzzle").transform;
            cop.m_weaponHandler.m_weapons.Add(weapon);
        });
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static void Kill(EnemySpawnPoint point)
    {
        EnemyAI enemy = point.GetEnemyReference();
        enemy.ApplyDamage(false, null, 1000f, enemy.Position);
    }

    /// <summary>
    /// Hears the voice lines the game asks for.
    /// </summary>
    private class VoiceLines : IInputListener
    {
        public readonly List<object> m_played = new List<object>();

        public void OnInputEvent(Enums.InputMessageID id, object parameter)
        {
            if (id == Enums.InputMessageID.PlayVO)
            {
                m_played.Add(parameter);
            }
        }
    }
}
