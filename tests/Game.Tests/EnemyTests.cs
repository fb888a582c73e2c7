using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneBuilders;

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
        UtilsGame.GetEnemyInfo(Enums.EnemyTypes.Vilan_Fat).m_prefab = EnemyPrefab<EnemyAI>();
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
        GameObject unlisted = null;
        TriggerSendEventOnEnter enter = null;
        PlayerManager players = StartLevel(() =>
        {
            first = Point("P0", new Vector3(0, 0, 30));
            unlisted = Inactive("UnlistedGroup");
            unlisted.AddComponent<EnemiesGroup>();
            Point("P2", new Vector3(0, 0, 50), false, unlisted.transform);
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

        unlisted.SetActive(true);
        EnemyAI unlistedEnemy = manager.SpawnGroup(unlisted.GetComponent<EnemiesGroup>())[0];
        unlistedEnemy.ApplyDamage(false, null, 1000f, unlistedEnemy.Position);
        Assert.True(StepUntil(() => manager.NoofEnemies == 3, 200));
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
        EnemySpawnPoint[] points = new EnemySpawnPoint[6];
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
        Assert.Equal(1, manager.NoofEnemies);
        Assert.True(manager.m_arrestedHUD.activeSelf);
        Assert.Equal(UtilsGame.GetScoring(Enums.ScoreType.Arrests), ScoreManager.GetLevelScore(Enums.ScoreType.Arrests));
        Assert.Equal(4 * kills, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));

        // Without an arrested HUD in the level, an arrest still takes the enemy off the live list.
        manager.m_arrestedHUD = null;
        EnemyAI unwatched = points[5].GetEnemyReference();
        Assert.True(unwatched.ApplyMeleeDamage(unwatched.InitialHealth, unwatched.Position, true));
        Assert.Equal(0, manager.NoofEnemies);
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

    [Fact]
    public void WhenTheLastStageCompletesWithACopAliveTheLevelEndsAfterItsDelay()
    {
        GameManager.CurrentLevel = "Bauhaus";
        GameManager.SubPart = "Bauhaus_Part2";
        StageListenToInputMessage stage = null;
        StartLevel(() =>
        {
            GameObject loading = Inactive("LoadingScreen");
            loading.AddComponent<LoadingScreen>().m_loadingScene = new GameObject("Blackout");
            loading.SetActive(true);
            GameObject endObject = Inactive("EndOfLevel");
            FadeClips fade = endObject.AddComponent<FadeClips>();
            fade.m_audioSources = new List<AudioSource> { endObject.AddComponent<AudioSource>() };
            EndOfLevel end = endObject.AddComponent<EndOfLevel>();
            end.m_fadeClips = fade;
            endObject.SetActive(true);
            stage = ListenStage("Stage", Enums.InputMessageID.Jump);
            GameObject levelObject = Inactive("Level");
            LevelStages level = levelObject.AddComponent<LevelStages>();
            level.m_stages.Add(stage);
            level.m_endLevelScript = end;
            level.m_delay = 1f;
            levelObject.SetActive(true);
        });

        GameInput.SendMessage(Enums.InputMessageID.Jump, null);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);
        EngineHost.StepSeconds(0.7f);
        Assert.Equal(string.Empty, GameManager.CurrentlyPlayingLevel);
        Assert.True(StepUntil(() => Application.loadedLevelName == UtilsGame.GetResultsSceneName()));
    }

    [Fact]
    public void WithAnEndOfLevelTriggerTheLastStageShowsTheTriggerAfterItsDelay()
    {
        GameObject exit = null;
        StartLevel(() =>
        {
            exit = new GameObject("Exit");
            exit.tag = "EndOfLevel";
            GameObject levelObject = Inactive("Level");
            LevelStages level = levelObject.AddComponent<LevelStages>();
            level.m_stages.Add(ListenStage("Stage", Enums.InputMessageID.Jump));
            level.m_delay = 1f;
            levelObject.SetActive(true);
        });
        Assert.False(exit.activeSelf);

        GameInput.SendMessage(Enums.InputMessageID.Jump, null);
        EngineHost.StepSeconds(1.2f);

        Assert.True(exit.activeSelf);
    }

    [Fact]
    public void TheLastStageCompletingWithNoCopAliveDoesNotEndTheLevel()
    {
        StageListenToInputMessage stage = null;
        LevelStages level = null;
        int completed = 0;
        StartLevel(() =>
        {
            stage = ListenStage("Stage", Enums.InputMessageID.Jump);
            GameObject levelObject = Inactive("Level");
            level = levelObject.AddComponent<LevelStages>();
            level.m_stages.Add(stage);
            levelObject.SetActive(true);
        });
        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();
        cop.ApplyDamage(false, null, 10000f, cop.Position);
        stage.m_onCompleted += i => completed++;

        GameInput.SendMessage(Enums.InputMessageID.Jump, null);
        Assert.Equal(1, completed);
        Assert.False(level.IsInvoking("TriggerAllCompleted"));
    }

    [Fact]
    public void KillingTheCivilianFailsTheMissionAndSendsItBackToItsFirstSection()
    {
        GameManager.CurrentLevel = "Bauhaus";
        GameManager.SubPart = "Bauhaus_Part2";
        EngineHost.RegisterScene("Bauhaus", () => { });
        CivilianAI civilian = null;
        GameObject triggerObject = null;
        ObjectiveCompletedEffect failed = null;
        StartLevel(() =>
        {
            GameObject loading = Inactive("LoadingScreen");
            loading.AddComponent<LoadingScreen>().m_loadingScene = new GameObject("Blackout");
            loading.SetActive(true);
            civilian = Civilian(new Vector3(10, 0, 0));
            triggerObject = Inactive("GoTo");
            triggerObject.AddComponent<BoxCollider>();
            triggerObject.AddComponent<ActionEnableObject>();
            Trigger_Actions trigger = triggerObject.AddComponent<Trigger_Actions>();
            triggerObject.SetActive(true);
            failed = Effect("CivilianKilled");
            GameObject stageObject = Inactive("Stage");
            StageGoToTrigger stage = stageObject.AddComponent<StageGoToTrigger>();
            stage.m_isSubStage = true;
            stage.m_trigger = trigger;
            stage.m_civilian = civilian;
            stage.m_civilianKilledEffect = failed;
            GameObject levelObject = Inactive("Level");
            levelObject.AddComponent<LevelStages>().m_stages.Add(stage);
            levelObject.SetActive(true);
            stageObject.SetActive(true);
        });

        civilian.ApplyDamage(false, null, 1000f, civilian.Position);
        Assert.False(triggerObject.activeSelf);
        Assert.True(failed.m_text.activeSelf);
        EngineHost.StepSeconds(2.5f);
        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);
        EngineHost.StepSeconds(1f);
        Assert.Equal("Bauhaus", GameManager.CurrentlyPlayingLevel);
        Assert.Equal(string.Empty, GameManager.SubPart);
        Assert.True(StepUntil(() => Application.loadedLevelName == "Bauhaus"));
    }

    [Fact]
    public void TheEnemiesKilledStageCompletesOnlyWhenEveryGroupIsWipedOut()
    {
        EnemySpawnPoint a = null, b = null;
        StageEnemiesKilled stage = null;
        StartLevel(() =>
        {
            EnemiesGroup first = Group("GroupA", new Vector3(0, 0, 40), out a);
            EnemiesGroup second = Group("GroupB", new Vector3(40, 0, 40), out b);
            GameObject stageObject = Inactive("Stage");
            stage = stageObject.AddComponent<StageEnemiesKilled>();
            stage.m_isSubStage = true;
            stage.m_enemiesGroup.Add(first);
            stage.m_enemiesGroup.Add(second);
            stageObject.SetActive(true);
        });
        int completed = 0;
        stage.m_onCompleted += i => completed++;

        Kill(a);
        Assert.Equal(0, completed);
        Kill(b);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void TheAllEnemiesKilledStageCompletesWhenTheManagerReportsTheLevelClear()
    {
        EnemySpawnPoint point = null;
        StageAllEnemiesKilled stage = null;
        StartLevel(() =>
        {
            point = Point("P0", new Vector3(0, 0, 40));
            GameObject stageObject = Inactive("Stage");
            stage = stageObject.AddComponent<StageAllEnemiesKilled>();
            stage.m_isSubStage = true;
            stage.m_playerManager = Object.FindObjectOfType<PlayerManager>();
            stageObject.SetActive(true);
        });
        int completed = 0;
        stage.m_onCompleted += i => completed++;

        EngineHost.Step(3);
        Assert.Equal(0, completed);
        Kill(point);
        EngineHost.Step(2);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void ThePickupStageShowsItsPickupWhenActiveAndCompletesWhenACopTakesIt()
    {
        WeaponPickup pickup = null;
        StagePickup stage = null;
        StartLevel(() =>
        {
            GameObject pickupObject = Inactive("Pickup", new GameObject("PickupRoot").transform);
            pickupObject.AddComponent<BoxCollider>().isTrigger = true;
            pickup = pickupObject.AddComponent<WeaponPickup>();
            pickup.m_weaponType = Enums.WeaponTypes.Shotgun;
            pickup.m_animator = pickupObject.AddComponent<Animator>();
            pickup.m_meshRenderers.Add(pickupObject.AddComponent<MeshRenderer>());
            pickupObject.SetActive(true);
            GameObject stageObject = Inactive("Stage");
            stage = stageObject.AddComponent<StagePickup>();
            stage.m_isSubStage = true;
            stage.m_pickup = pickup;
            stageObject.SetActive(true);
        });
        int completed = 0;
        stage.m_onCompleted += i => completed++;
        stage.SetStageActive(false);
        Assert.False(pickup.m_meshRenderers[0].enabled);
        stage.SetStageActive(true);
        Assert.True(pickup.m_meshRenderers[0].enabled);

        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();
        GameObject shotgun = Inactive("Shotgun", cop.transform);
        Weapon weapon = shotgun.AddComponent<Weapon>();
        weapon.m_weaponType = Enums.WeaponTypes.Shotgun;
        weapon.m_renderer = Child(shotgun, "Renderer");
        weapon.m_shootingPoint = Child(shotgun, "Muzzle").transform;
        shotgun.SetActive(true);
        cop.m_weaponHandler.m_weapons.Add(weapon);
        cop.CurrentWeapon.Ammo = 0;
        EngineHost.SendTriggerEnter(pickup.gameObject, cop.m_capsuleCollider);
        Assert.Equal(0, completed);
        GameInput.SendMessage(Enums.InputMessageID.PickUp, null);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void TheSurviveStageCountsDownOnItsTimerAndCompletesAtZeroWithACopAlive()
    {
        StageSurviveTime stage = null;
        LocalisedText timer = null;
        StartLevel(() =>
        {
            GameObject timerObject = new GameObject("Timer");
            timerObject.AddComponent<TextMesh>();
            timerObject.AddComponent<MeshRenderer>();
            timer = timerObject.AddComponent<LocalisedText>();
            GameObject stageObject = Inactive("Stage");
            stage = stageObject.AddComponent<StageSurviveTime>();
            stage.m_isSubStage = true;
            stage.m_levelTimeInSeconds = 4.5f;
            stage.m_timerText = timer;
            stageObject.SetActive(true);
        });
        int completed = 0;
        stage.m_onCompleted += i => completed++;
        TextMesh text = timer.GetComponent<TextMesh>();

        Assert.Equal("0:04", text.text);
        Assert.False(stage.HasReachedPercentage(50f));
        EngineHost.StepSeconds(2.5f);
        Assert.True(stage.HasReachedPercentage(50f));
        Assert.Equal(0, completed);
        Assert.True(StepUntil(() => completed == 1, 200));
        Assert.Equal("0:00", text.text);
    }

    [Fact]
    public void TheRotateCameraStageCompletesOnceTheCameraHasTurnedFarEnoughEitherWay()
    {
        StageRotateCamera stage = null;
        StartLevel(() =>
        {
            GameObject stageObject = Inactive("Stage");
            stage = stageObject.AddComponent<StageRotateCamera>();
            stage.m_isSubStage = true;
            stage.m_minAngle = 45f;
            stage.m_cameraScript = Object.FindObjectOfType<Camera_SmoothFollow>();
            stageObject.SetActive(true);
        });
        int completed = 0;
        stage.m_onCompleted += i => completed++;
        stage.SetupStage();

        EngineHost.SetAxis("RotateCamera", -1f);
        Assert.True(StepUntil(() => completed == 1, 600));
        Assert.True(stage.m_cameraScript.GetRotationAngleY() <= -45f);
    }

    [Fact]
    public void TheWavesManagerStartsTimedWavesAfterItsDelayAndRepeatsThem()
    {
        EnemyWaveSpawner spawner = null;
        StartLevel(() =>
        {
            spawner = WaveDoor("WaveDoor", new Vector3(0, 0, 20));
            GameObject wavesObject = Inactive("Waves");
            EnemyWavesManager waves = wavesObject.AddComponent<EnemyWavesManager>();
            waves.m_initialEnemiesGroup = new GameObject("Initial").AddComponent<EnemiesGroup>();
            waves.m_incomingWaveText = Text<DisplayText>("IncomingWave");
            waves.m_startWavesAfterTime = 2f;
            waves.m_delayBetweenWaves = 3f;
            wavesObject.SetActive(true);
        });
        EnemiesManager enemies = Object.FindObjectOfType<PlayerManager>().m_enemiesManager;

        EngineHost.StepSeconds(4.5f);
        Assert.False(spawner.IsActive);
        Assert.Equal(0, enemies.NoofEnemies);
        EngineHost.StepSeconds(1f);
        Assert.True(StepUntil(() => enemies.NoofEnemies == 1, 200));
        Assert.True(StepUntil(() => enemies.NoofEnemies == 2, 400));
    }

    [Fact]
    public void TheWavesManagerSpawnsAWaveAtOnceWhenTheInitialGroupDiesIfSetToSpawnOnce()
    {
        EnemySpawnPoint guard = null;
        EnemyWaveSpawner spawner = null;
        StartLevel(() =>
        {
            EnemiesGroup initial = Group("Initial", new Vector3(40, 0, 40), out guard);
            spawner = WaveDoor("WaveDoor", new Vector3(0, 0, 20));
            GameObject wavesObject = Inactive("Waves");
            EnemyWavesManager waves = wavesObject.AddComponent<EnemyWavesManager>();
            waves.m_initialEnemiesGroup = initial;
            waves.m_incomingWaveText = Text<DisplayText>("IncomingWave");
            waves.m_startWavesAfterTime = 1000f;
            waves.m_spawnOnceWave = true;
            wavesObject.SetActive(true);
        });

        Assert.False(spawner.IsActive);
        Kill(guard);
        Assert.True(spawner.IsActive);
    }

    [Fact]
    public void ADoorAPlayerJustPushedKnocksDownTheEnemyItSwingsIntoButNotLater()
    {
        EnemySpawnPoint first = null, second = null;
        StartLevel(() =>
        {
            first = Point("P0", new Vector3(0, 0, 40));
            second = Point("P1", new Vector3(40, 0, 40));
        });
        GameObject doorObject = Inactive("Door");
        doorObject.AddComponent<HingeJoint>();
        doorObject.AddComponent<BoxCollider>();
        doorObject.AddComponent<Rigidbody>();
        doorObject.AddComponent<Door>().m_meshes = new List<DestructibleMeshInfo> { new DestructibleMeshInfo { m_health = 100f, m_mesh = new GameObject("Whole") } };
        doorObject.SetActive(true);
        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();
        EnemyAI knocked = first.GetEnemyReference();
        EnemyAI spared = second.GetEnemyReference();

        EngineHost.SendCollisionEnter(doorObject, cop.gameObject);
        EngineHost.SendCollisionEnter(doorObject, knocked.gameObject);
        Assert.Same(cop, knocked.m_vision.GetTarget());
        EngineHost.StepSeconds(0.5f);
        EngineHost.SendCollisionEnter(doorObject, spared.gameObject);
        Assert.Null(spared.m_vision.GetTarget());
    }

    [Fact]
    public void TheEnemyInsideTriggerTracksLiveEnemiesAndKillsACopWhoEnters()
    {
        EnemySpawnPoint point = null;
        StartLevel(() => point = Point("P0", new Vector3(0, 0, 40)));
        GameObject box = Inactive("Inside");
        box.AddComponent<BoxCollider>();
        TriggerEnemyInside inside = box.AddComponent<TriggerEnemyInside>();
        box.SetActive(true);
        EnemyAI enemy = point.GetEnemyReference();
        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();

        Assert.False(inside.HasEnemies());
        EngineHost.SendTriggerEnter(box, enemy.m_capsuleCollider);
        Assert.True(inside.HasEnemies());
        EngineHost.SendTriggerExit(box, enemy.m_capsuleCollider);
        Assert.False(inside.HasEnemies());
        EngineHost.SendTriggerEnter(box, enemy.m_capsuleCollider);
        Kill(point);
        Assert.False(inside.HasEnemies());

        EngineHost.SendTriggerEnter(box, cop.m_capsuleCollider);
        Assert.True(cop.IsDead);
    }

    [Fact]
    public void AnInvalidAIBoxPutsACopBackOnItsPointAndOnlyAgainWhileStayingAfterACooldown()
    {
        StartLevel(() => { });
        GameObject valid = new GameObject("Valid");
        valid.transform.position = new Vector3(5, 0, 5);
        GameObject box = Inactive("InvalidBox");
        box.AddComponent<BoxCollider>().isTrigger = true;
        box.AddComponent<InvalidAIBox>().m_validPositionToMovePlayerAI = valid.transform;
        box.SetActive(true);
        PlayerWithGun cop = Object.FindObjectOfType<PlayerWithGun>();

        EngineHost.SendTriggerEnter(box, cop.m_capsuleCollider);
        Assert.Equal(valid.transform.position, cop.Position);
        cop.transform.position = Vector3.zero;
        EngineHost.SendTriggerStay(box, cop.m_capsuleCollider);
        Assert.Equal(Vector3.zero, cop.Position);
        EngineHost.StepSeconds(2.1f);
        EngineHost.SendTriggerStay(box, cop.m_capsuleCollider);
        Assert.Equal(valid.transform.position, cop.Position);
    }

    [Fact]
    public void TheAIReachedTargetStageFiresOnlyForThePartnerTheAIMovesAndRunsItsActionsAfterIt()
    {
        GameObject shown = new GameObject("Shown");
        shown.SetActive(false);
        StageCheckAIReachedTarget target = null;
        StartLevel(() =>
        {
            GameManager.SelectedCharacters.Add("Murphy");
            UtilsGame.GetCharacterInfo("Murphy").m_prefab = UtilsGame.GetCharacterInfo("Kowalski").m_prefab;
            UtilsGame.GetCharacterInfo("Murphy").m_hudPrefab = UtilsGame.GetCharacterInfo("Kowalski").m_hudPrefab;
            GameObject box = Inactive("Target");
            box.AddComponent<BoxCollider>();
            box.AddComponent<ActionEnableObject>().m_object = shown;
            target = box.AddComponent<StageCheckAIReachedTarget>();
            box.SetActive(true);
        });
        int entered = 0;
        target.m_onTriggerActionsEvent += () => entered++;
        PlayerWithGun selected = null, partner = null;
        foreach (PlayerWithGun cop in Object.FindObjectsOfType<PlayerWithGun>())
        {
            if (cop.IsSelected) { selected = cop; } else { partner = cop; }
        }

        EngineHost.SendTriggerEnter(target.gameObject, selected.m_capsuleCollider);
        EngineHost.Step(2);
        Assert.Equal(0, entered);
        GameInput.SendMessage(Enums.InputMessageID.CallCop, new CallAICopInfo { m_destination = new Vector3(3f, 0f, 6f) });
        EngineHost.SendTriggerEnter(target.gameObject, partner.m_capsuleCollider);
        EngineHost.Step(2);
        Assert.Equal(0, entered);
        Assert.True(StepUntil(() => entered == 1, 600));
        Assert.True(Vector3.Distance(new Vector3(3f, 0f, 6f), partner.Position) < 0.5f);
        Assert.False(shown.activeSelf);
        EngineHost.StepSeconds(0.2f);
        Assert.True(shown.activeSelf);
        Assert.Equal(1, entered);
    }

    private static EnemiesGroup Group(string name, Vector3 position, out EnemySpawnPoint point)
    {
        GameObject groupObject = Inactive(name);
        EnemiesGroup group = groupObject.AddComponent<EnemiesGroup>();
        point = Point(name + "_P", position, true, groupObject.transform);
        groupObject.SetActive(true);
        return group;
    }

    private static EnemyWaveSpawner WaveDoor(string name, Vector3 position)
    {
        GameObject door = Inactive(name);
        door.AddComponent<EnemiesGroup>().m_waveGroup = true;
        EnemyWaveSpawner spawner = door.AddComponent<EnemyWaveSpawner>();
        spawner.m_noofEnemiesPerWave = 1;
        Point(name + "_P", position, false, door.transform);
        door.SetActive(true);
        return spawner;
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
        UtilsGame.GetCharacterInfo("Kowalski").m_hudPrefab = HudPrefab();
        UtilsGame.GetEnemyInfo(Enums.EnemyTypes.Vilan_Fat).m_prefab = EnemyPrefab<EnemyAI>();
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
