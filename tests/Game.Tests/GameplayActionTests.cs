using UnityEngine;
using Xunit;
using static SceneBuilders;

/// <summary>
/// The actions that stages and triggers run on the cops, the enemies and the civilians of a level.
/// </summary>
public class GameplayActionTests : TestWorld
{
    /// <summary>
    /// Set by BuildLevel when the scene is built.
    /// </summary>
    private PlayerManager m_manager;

    [Fact]
    public void RemovingControlStillsOrHidesTheCopsAndGainingItBackReselectsTheCopThatHadIt()
    {
        StartLevel();
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);
        // ChangeCop hands control from the first cop to the second.
        Press("ChangeCop");
        Assert.True(second.IsSelected);
        // Both flags off: the cops stay active and no overwatch plane shows while control is
        // removed.
        ActionRemovePlayerControl still = Action<ActionRemovePlayerControl>(a =>
        {
            a.m_playerManager = m_manager;
            a.m_invisiblePlayers = false;
            a.m_showOverwatchPlane = false;
        });
        ActionGainPlayerControl gain = Action<ActionGainPlayerControl>(a => a.m_playerManager = m_manager);

        still.Execute();
        Assert.False(first.IsSelected);
        Assert.False(second.IsSelected);
        Assert.True(first.gameObject.activeSelf);
        Assert.False(first.m_overwatchMesh.GetComponent<MeshRenderer>().enabled);
        Assert.False(second.m_overwatchMesh.GetComponent<MeshRenderer>().enabled);

        // Control returns to the cop that held it before removal.
        gain.Execute();
        Assert.True(second.IsSelected);
        Assert.False(first.IsSelected);

        // On a tutorial level the tutorial cop takes control back, whoever had it.
        PlayerManager.TutorialPlayerID = Enums.CharacterID.One;
        still.Execute();
        gain.Execute();
        Assert.True(first.IsSelected);
        Assert.False(second.IsSelected);

        // A cop that died without control goes to the first one alive.
        still.Execute();
        // 10000 damage kills the first cop while no cop holds control.
        first.ApplyDamage(false, null, 10000f, first.Position);
        gain.Execute();
        Assert.True(second.IsSelected);

        // With default fields the cops are hidden, so the second cop, still alive, goes inactive.
        Action<ActionRemovePlayerControl>(a => a.m_playerManager = m_manager).Execute();
        Assert.False(second.gameObject.activeSelf);
    }

    [Fact]
    public void ActionsMissingTheirReferencesReportItOnWakeThenDoNothingAndEnemiesNotYetSpawnedAreSkipped()
    {
        // With no player manager set, each action logs an error when it wakes, and Execute must
        // then do nothing without throwing.
        ActionGainPlayerControl gain = Action<ActionGainPlayerControl>();
        ActionSetInfiniteAmmoToPlayers ammo = Action<ActionSetInfiniteAmmoToPlayers>();
        Assert.Contains(EngineHost.Log, line => line.Contains("ActionGainPlayerControl script is missing reference to Player Manager"));
        Assert.Contains(EngineHost.Log, line => line.Contains("ActionSetInfiniteAmmoToPlayers script is missing reference to Player Manager"));
        gain.Execute();
        ammo.Execute();

        EnemiesGroup group = null;
        // The group's point does not spawn on awake, so it has no enemy yet.
        StartLevel(() => group = Group("Waiting", new Vector3(0f, 0f, 8f)));
        SpawnPoint empty = new GameObject("EmptySpawn").AddComponent<SpawnPoint>();
        SpawnPoint firstSpawn = Cop(Enums.CharacterID.One).transform.parent.GetComponent<SpawnPoint>();
        // A spawn point holding no cop logs an error instead of throwing.
        Action<ActionSetEnemyTarget>(a =>
        {
            a.m_enemiesGroup = group;
            a.m_playerSpawnPoint = empty;
        }).Execute();
        Assert.Contains(EngineHost.Log, line => line.Contains("Failed to find PlayerWithGun script on player spawn point"));
        Action<ActionSetEnemyTarget>(a =>
        {
            a.m_enemiesGroup = group;
            a.m_playerSpawnPoint = firstSpawn;
        }).Execute();
        Action<ActionDisableEnemyView>(a => a.m_enemiesGroup = group).Execute();
        // The target and view actions skipped the unspawned point, so it still has no enemy.
        Assert.Null(group.GetPoints()[0].GetEnemyReference());
        Assert.DoesNotContain(EngineHost.Log, line => line.Contains("NullReferenceException"));
    }

    [Fact]
    public void ThePlayerSettersReachTheCopsAndThoseRunBeforeTheCopsSpawnApplyOnceTheyDo()
    {
        WeaponPickup pickup = null;
        BuildLevel(() =>
        {
            // The pickup is built inactive under a parent object.
            GameObject pickupObject = Inactive("Pickup", new GameObject("DroppedGun").transform);
            pickupObject.AddComponent<BoxCollider>().isTrigger = true;
            pickup = pickupObject.AddComponent<WeaponPickup>();
            pickup.m_animator = pickupObject.AddComponent<Animator>();
            pickup.m_meshRenderers.Add(pickupObject.AddComponent<MeshRenderer>());
            pickupObject.SetActive(true);
        });
        ActionSetPlayerWeapon weapon = Action<ActionSetPlayerWeapon>(a =>
        {
            a.m_playerID = Enums.CharacterID.Two;
            a.m_weaponType = Enums.WeaponTypes.GrenadeLauncher;
        });
        // Both run before the cops exist, since the level is built but no frame has passed; they
        // must take effect once the cops spawn.
        weapon.Execute();
        Action<ActionSetInfiniteAmmoToPlayers>().Execute();
        // The cops spawn on the first of these frames.
        EngineHost.Step(2);
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        PlayerWithGun second = Cop(Enums.CharacterID.Two);

        Assert.Equal(Enums.WeaponTypes.GrenadeLauncher, second.GetCurrentWeaponType());
        // Only cop Two gets the grenade launcher; cop One keeps the pistol.
        Assert.Equal(Enums.WeaponTypes.Pistol, first.GetCurrentWeaponType());
        Assert.False(first.CurrentWeapon.m_infiniteAmmo);
        // Infinite ammo is not on at spawn but reaches both cops within 2.1 seconds.
        EngineHost.StepSeconds(2.1f);
        Assert.True(first.CurrentWeapon.m_infiniteAmmo);
        Assert.True(second.CurrentWeapon.m_infiniteAmmo);

        ActionShowHidePlayerMeshes show = Action<ActionShowHidePlayerMeshes>(a => a.m_showPlayers = false);
        show.Execute();
        Assert.False(first.m_visibleMesh.activeSelf);
        Assert.False(second.m_visibleMesh.activeSelf);
        show.m_showPlayers = true;
        show.Execute();
        Assert.True(second.m_visibleMesh.activeSelf);

        Action<ActionSetPlayerTouchSphereEnabled>(a =>
        {
            a.m_playerManager = m_manager;
            a.m_enabled = false;
        }).Execute();
        Assert.False(first.m_touchTarget.gameObject.activeSelf);
        Assert.False(second.m_touchTarget.gameObject.activeSelf);

        // The pickup's renderer starts disabled.
        Assert.False(pickup.m_meshRenderers[0].enabled);
        Action<ActionSetWeaponPickupsVisibility>(a => a.m_visible = true).Execute();
        Assert.True(pickup.m_meshRenderers[0].enabled);
    }

    [Fact]
    public void TheCallCopActionTurnsThePartnerCallOffAndOn()
    {
        StartLevel();
        // Built before the frame so it has woken and started by the time it runs.
        ActionEnableCallCop callCop = Action<ActionEnableCallCop>(a => a.m_enabled = false);
        EngineHost.Step();
        callCop.Execute();

        Press("Call_Cop");
        // With calling disabled, the press does not show the call marker.
        Assert.False(m_manager.m_copIndicatorAI.activeSelf);

        callCop.m_enabled = true;
        callCop.Execute();
        Press("Call_Cop");
        Assert.True(m_manager.m_copIndicatorAI.activeSelf);
    }

    [Fact]
    public void TheEnemyActionsSpawnAGroupInTutorialModeHoldTheirFireSetTheirTargetAndSendThemOn()
    {
        EnemiesGroup tutorial = null;
        EnemiesGroup still = null;
        StartLevel(() =>
        {
            tutorial = Group("Tutorial", new Vector3(0f, 0f, 8f));
            still = Group("Still", new Vector3(3f, 0f, 8f));
        });
        PlayerWithGun first = Cop(Enums.CharacterID.One);
        SpawnPoint firstSpawn = first.transform.parent.GetComponent<SpawnPoint>();
        ActionSpawnEnemiesGroup spawn = Action<ActionSpawnEnemiesGroup>(a =>
        {
            a.m_playerManager = m_manager;
            a.m_group = tutorial;
            a.m_tutorialMode = true;
        });
        Assert.Null(tutorial.GetPoints()[0].GetEnemyReference());

        spawn.Execute();
        Action<ActionSpawnEnemiesGroup>(a =>
        {
            a.m_playerManager = m_manager;
            a.m_group = still;
        }).Execute();
        Action<ActionDisableEnemyView>(a => a.m_enemiesGroup = still).Execute();
        foreach (EnemiesGroup group in new[] { tutorial, still })
        {
            Action<ActionSetEnemyTarget>(a =>
            {
                a.m_enemiesGroup = group;
                a.m_playerSpawnPoint = firstSpawn;
            }).Execute();
        }

        EnemyAI learner = tutorial.GetPoints()[0].GetEnemyReference();
        EnemyAI guard = still.GetPoints()[0].GetEnemyReference();
        Assert.NotNull(learner);
        Assert.NotNull(guard);
        // After running, the spawn action's own object is inactive.
        Assert.False(spawn.gameObject.activeSelf);
        Assert.Same(first, learner.m_vision.GetTarget());
        Assert.Same(first, guard.m_vision.GetTarget());
        // After a second neither enemy moves to the cop or fires: one is in tutorial mode and the
        // other has its view disabled.
        EngineHost.StepSeconds(1f);
        foreach (EnemyAI enemy in new[] { learner, guard })
        {
            Assert.NotEqual(first.Position, enemy.m_navmeshController.Agent.destination);
            Assert.False(enemy.GetComponent<Animator>().GetBool(BaseCharacter.m_triggerShotVar));
        }

        Transform destination = new GameObject("TutorialDestination").transform;
        destination.position = new Vector3(-6f, 0f, 8f);
        Action<ActionSetEnemyTutorialDestination>(a =>
        {
            a.m_enemiesGroup = tutorial;
            a.m_destination = destination;
            a.m_speed = 2f;
        }).Execute();
        // The tutorial destination sets both the agent's destination and its speed.
        Assert.Equal(destination.position, learner.m_navmeshController.Agent.destination);
        Assert.Equal(2f, learner.m_navmeshController.Agent.speed);
    }

    [Fact]
    public void TheCivilianVOActionPlaysItsLineAndTheSavedLineStopsTheCallsForHelp()
    {
        GameObject go = Inactive("Civilian");
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Health>();
        CivilianAI civilian = go.AddComponent<CivilianAI>();
        civilian.m_audioSourceVO = go.AddComponent<AudioSource>();
        civilian.m_capsuleCollider = go.AddComponent<CapsuleCollider>();
        civilian.m_visibleMesh = go;
        go.SetActive(true);
        EngineHost.Step();
        ActionTriggerCivilianVO vo = Action<ActionTriggerCivilianVO>(a =>
        {
            a.m_civilian = civilian;
            a.m_vo = Enums.TypeCivilianVO.Hit;
        });

        vo.Execute();
        // A Hit line schedules repeated PlayHelpVO calls, and a Saved line cancels them.
        Assert.True(civilian.IsInvoking("PlayHelpVO"));
        vo.m_vo = Enums.TypeCivilianVO.Saved;
        vo.Execute();
        Assert.False(civilian.IsInvoking("PlayHelpVO"));
    }

    /// <summary>
    /// A level as its scene holds it: the player manager with two spawn points, two HUD spawn
    /// points, the camera, the no-ammo text, the retry menu and the call marker, and what the test
    /// adds; the two selected cops spawn when it starts.
    /// </summary>
    private void StartLevel(System.Action addToScene = null)
    {
        BuildLevel(addToScene);
        // Two frames, as the cops spawn on the first.
        EngineHost.Step(2);
    }

    /// <summary>
    /// The level's objects, awake but not yet started: the cops spawn on the first frame.
    /// </summary>
    private void BuildLevel(System.Action addToScene)
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        GameManager.CurrentlyPlayingLevel = "Bauhaus_Part2";
        GameManager.SelectedCharacters.Add("Kowalski");
        GameManager.SelectedCharacters.Add("Murphy");
        // The characters and the enemy type point at test prefabs before the scene is built.
        UtilsGame.GetCharacterInfo("Kowalski").m_prefab = CopPrefab("CopA");
        UtilsGame.GetCharacterInfo("Murphy").m_prefab = CopPrefab("CopB");
        UtilsGame.GetCharacterInfo("Kowalski").m_hudPrefab = HudPrefab();
        UtilsGame.GetCharacterInfo("Murphy").m_hudPrefab = HudPrefab();
        UtilsGame.GetEnemyInfo(Enums.EnemyTypes.Vilan_Fat).m_prefab = EnemyPrefab<EnemyAI>("Enemy");

        EngineHost.BuildScene(() =>
        {
            new GameObject("GameInput").AddComponent<GameInput>();
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            Camera_SmoothFollow follow = cameraObject.AddComponent<Camera_SmoothFollow>();
            follow.m_target = new GameObject("CameraTarget").transform;
            GameObject managerObject = new GameObject("PlayerManager");
            m_manager = managerObject.AddComponent<PlayerManager>();
            m_manager.m_cameraTarget = follow.m_target;
            m_manager.m_cameraScript = follow;
            for (int i = 0; i < 2; i++)
            {
                GameObject spawn = Child(managerObject, "Spawn" + i);
                // The cop spawn points are children of the manager, 3 units apart along x.
                spawn.transform.position = new Vector3(i * 3f, 0f, 0f);
                spawn.AddComponent<SpawnPoint>();
                GameObject hudSpawn = new GameObject("HudSpawn" + i);
                // HUD spawn points are not parented to the manager but carry the HUD spawn tag.
                hudSpawn.tag = UtilsGame.m_hudSpawnPointTag;
                hudSpawn.AddComponent<SpawnPoint>();
            }
            GameObject noAmmo = new GameObject("NoAmmo");
            noAmmo.AddComponent<TextMesh>();
            m_manager.m_noAmmoText = noAmmo.AddComponent<DisplayText>();
            m_manager.m_noAmmoText.m_localisedText = new LocalisedText[] { noAmmo.AddComponent<LocalisedText>() };
            m_manager.m_retryMenu = new GameObject("RetryMenu");
            m_manager.m_retryMenu.AddComponent<MenuController>();
            m_manager.m_copIndicatorAI = new GameObject("CallMarker");
            m_manager.m_copIndicatorAI.AddComponent<AudioSource>();
            m_manager.m_enemiesManager.m_arrestedHUD = new GameObject("ArrestedHUD");
            if (addToScene != null)
            {
                addToScene();
            }
        });
    }

    private static PlayerWithGun Cop(Enums.CharacterID id)
    {
        // Null when no spawned cop has that ID.
        foreach (PlayerWithGun cop in Object.FindObjectsOfType<PlayerWithGun>())
        {
            if (cop.ID == id)
            {
                return cop;
            }
        }
        return null;
    }

    /// <summary>
    /// An action on its own scene object, its fields set before it wakes.
    /// </summary>
    private static T Action<T>(System.Action<T> setUp = null) where T : ActionBase
    {
        // Kept inactive until set up, so the action already sees its fields when it wakes, which
        // is when missing references are logged.
        GameObject go = Inactive(typeof(T).Name);
        T action = go.AddComponent<T>();
        if (setUp != null)
        {
            setUp(action);
        }
        go.SetActive(true);
        return action;
    }

    private static void Press(string button)
    {
        // Held for one frame and released on the next, so input sees a single press.
        EngineHost.SetButton(button, true);
        EngineHost.Step();
        EngineHost.SetButton(button, false);
        EngineHost.Step();
    }

    /// <summary>
    /// An enemies group of one spawn point that waits for the group's spawn, with one waypoint.
    /// </summary>
    private static EnemiesGroup Group(string name, Vector3 position)
    {
        GameObject groupObject = Inactive(name);
        EnemiesGroup group = groupObject.AddComponent<EnemiesGroup>();
        GameObject pointObject = Child(groupObject, name + "_P");
        pointObject.transform.position = position;
        EnemySpawnPoint point = pointObject.AddComponent<EnemySpawnPoint>();
        point.m_enemyType = Enums.EnemyTypes.Vilan_Fat;
        // The enemy appears only when the group is spawned.
        point.m_spawnOnAwake = false;
        point.m_weapons.Add(Enums.WeaponTypes.Pistol);
        GameObject wayPoint = new GameObject(name + "_wp");
        // The waypoint lies 4 units past the point along z.
        wayPoint.transform.position = position + new Vector3(0f, 0f, 4f);
        point.m_wayPoints.Add(wayPoint.transform);
        groupObject.SetActive(true);
        return group;
    }
}
