using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static SceneBuilders;

/// <summary>
/// The small scene scripts that do one job each in the scenes that hold them, driven through their
/// engine messages.
/// </summary>
public class SceneBehaviourTests : TestWorld
{
    private static AudioClip Clip(string name)
    {
        // 88200 mono samples at 44100 Hz make a two-second clip, long enough for isPlaying to
        // still be true when checked.
        return AudioClip.Create(name, 44100 * 2, 1, 44100, false, false);
    }

    [Fact]
    public void ActivateAfterTimeHidesItsObjectOnlyOnceItsTimeHasPassed()
    {
        GameObject go = Inactive("Hint");
        ActivateAfterTime activate = go.AddComponent<ActivateAfterTime>();
        activate.m_activate = false;
        activate.m_time = 1f;
        go.SetActive(true);

        EngineHost.StepSeconds(0.5f);
        Assert.True(go.activeSelf);
        EngineHost.StepSeconds(0.6f);
        // 0.5 + 0.6 = 1.1 s passes m_time of 1 s. With m_activate false, the object is hidden
        // rather than shown.
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void AttachToParentMovesTheObjectUnderItsParentAtTheOffset()
    {
        GameObject parent = new GameObject("Cop");
        parent.transform.position = new Vector3(5f, 0f, 2f);
        GameObject go = Inactive("Marker");
        go.transform.position = new Vector3(-10f, 0f, 0f);
        AttachToParent attach = go.AddComponent<AttachToParent>();
        attach.m_parent = parent.transform;
        attach.m_offsetFromParent = new Vector3(0f, 2f, 0f);
        go.SetActive(true);

        Assert.Same(parent.transform, go.transform.parent);
        // The parent's (5,0,2) plus the offset (0,2,0) gives (5,2,2). The earlier world position
        // (-10,0,0) is discarded, not kept.
        Assert.Equal(new Vector3(5f, 2f, 2f), go.transform.position);
    }

    [Fact]
    public void SpawnObjectsSpawnsOneAtOnceThenOneAnIntervalUpToItsCountRoundedUp()
    {
        GameObject prefab = EngineHost.CreatePrefab("Crate", p => p.AddComponent<BoxCollider>());
        GameObject go = Inactive("Spawner");
        SpawnObjects spawner = go.AddComponent<SpawnObjects>();
        spawner.ObjectToSpawn = prefab;
        spawner.Interval = 1f;
        // 2.5 rounds up to 3 objects in all.
        spawner.NumObjects = 2.5f;
        go.SetActive(true);

        EngineHost.Step();
        Assert.Single(Object.FindObjectsOfType<BoxCollider>());
        EngineHost.StepSeconds(0.5f);
        // 0.5 s is under the 1 s Interval, so only the one spawned at once exists.
        Assert.Single(Object.FindObjectsOfType<BoxCollider>());
        EngineHost.StepSeconds(5f);
        // 5 s covers far more than the two remaining intervals, so the count stops at 3.
        Assert.Equal(3, Object.FindObjectsOfType<BoxCollider>().Length);
    }

    [Fact]
    public void ADroppedPickupFallsWithItsSpeedAndStaysWhereItLandsOnTheFloor()
    {
        GameObject go = Inactive("DroppedPistol");
        BoxCollider collider = go.AddComponent<BoxCollider>();
        PickupFloorCollision drop = go.AddComponent<PickupFloorCollision>();
        drop.m_speed = 10f;
        go.SetActive(true);
        // The collider stays off until the pickup is dropped with AddVelocity.
        Assert.False(collider.enabled);

        drop.AddVelocity(new Vector3(1f, 2f, 0.5f));
        Rigidbody body = go.GetComponent<Rigidbody>();
        Assert.True(collider.enabled);
        // m_speed scales only x and z: (1·10, 2, 0.5·10) = (10, 2, 5). The vertical part is kept
        // as given.
        Assert.Equal(new Vector3(10f, 2f, 5f), body.velocity);

        GameObject wall = new GameObject("Wall");
        wall.layer = LayerMask.NameToLayer("wall");
        EngineHost.SendTriggerEnter(go, wall.AddComponent<BoxCollider>());
        EngineHost.Step();
        // Same overloaded comparison: true means the Rigidbody is still alive, so a wall-layer hit
        // does not settle the pickup and only the floor layer does.
        Assert.True(body != null);

        GameObject floor = new GameObject("Floor");
        floor.layer = LayerMask.NameToLayer("floor");
        EngineHost.SendTriggerEnter(go, floor.AddComponent<BoxCollider>());
        EngineHost.Step();
        // Asserting with == rather than Assert.Null matters here: UnityEngine.Object overloads ==
        // so a destroyed component compares equal to null, while its C# reference is still
        // non-null.
        Assert.True(body == null);
        Assert.True(go.GetComponent<Collider>() == null);
    }

    [Fact]
    public void AModelIndicatorFloatsAboveItsTargetAndShowsOnlyWhileSelected()
    {
        GameObject cop = new GameObject("Cop");
        Messenger target = cop.AddComponent<Messenger>();
        cop.transform.position = new Vector3(3f, 0f, 4f);
        GameObject go = Inactive("Indicator");
        ModelIndicator indicator = go.AddComponent<ModelIndicator>();
        indicator.m_target = target;
        indicator.m_model = go.AddComponent<MeshRenderer>();
        indicator.m_heightAdjustment = 2f;
        go.SetActive(true);
        Assert.False(indicator.m_model.enabled);

        indicator.OnSelected(true);
        Assert.True(indicator.m_model.enabled);
        // A non-bool argument is ignored and leaves the model as it was.
        indicator.OnSelected("not a bool");
        Assert.True(indicator.m_model.enabled);

        cop.transform.position = new Vector3(7f, 1f, 4f);
        EngineHost.Step();
        // The target's (7,1,4) raised by m_heightAdjustment 2 gives (7,3,4), followed on the next
        // step.
        Assert.Equal(new Vector3(7f, 3f, 4f), go.transform.position);
    }

    [Fact]
    public void AScaleUpButtonGrowsOnHoverShrinksBackOnExitAndSelectsItsItemOnClick()
    {
        new GameObject("GameInput").AddComponent<GameInput>();
        GameObject itemObject = Inactive("Item");
        itemObject.AddComponent<BoxCollider>();
        GameMenuItem item = itemObject.AddComponent<GameMenuItem>();
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        itemObject.SetActive(true);
        GameObject model = new GameObject("Model");
        GameObject go = Inactive("Button");
        go.AddComponent<BoxCollider>();
        ScaleUpButton button = go.AddComponent<ScaleUpButton>();
        button.m_button = item;
        button.m_objectToScale = model;
        button.m_scale = new Vector3(0.5f, 0.5f, 0.5f);
        button.m_speed = 10f;
        go.SetActive(true);
        EngineHost.Step();

        EngineHost.SendMouseEnter(go);
        EngineHost.StepSeconds(1f);
        Assert.Equal(UtilsMenu.States.Hovered, item.CurrentState);
        // With m_scale at 0.5 the hovered model passes 1.45. The bounds are thresholds because the
        // scale moves at m_speed and need not land exactly.
        Assert.True(model.transform.localScale.x > 1.45f);

        EngineHost.SendMouseExit(go);
        EngineHost.StepSeconds(1f);
        Assert.Equal(UtilsMenu.States.Unselected, item.CurrentState);
        Assert.True(model.transform.localScale.x < 1.05f);

        int selected = 0;
        item.m_onSelected += selectedItem => selected++;
        EngineHost.SendMouseUp(go);
        Assert.Equal(1, selected);
    }

    [Fact]
    public void AnAnimatorKeepsPlayingWhileTheGameIsPaused()
    {
        GameObject go = Inactive("Resonator");
        Animator animator = go.AddComponent<Animator>();
        go.AddComponent<UpdateAnimatorWhenPaused>();
        go.SetActive(true);
        animator.Play("Spin");
        EngineHost.Step();
        float before = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        Time.timeScale = 0f;
        EngineHost.StepSeconds(0.5f);

        // Scaled time is frozen at timeScale 0, so gaining more than 0.4 of normalized time in
        // half a second of real time shows the animator runs on unscaled time.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > before + 0.4f);
    }

    [Fact]
    public void APersistentObjectKeepsItsRootAcrossASceneLoad()
    {
        GameObject root = new GameObject("Music");
        GameObject child = Inactive("Keeper", root.transform);
        child.AddComponent<PersistentObject>();
        child.SetActive(true);
        GameObject other = new GameObject("SceneOnly");

        Application.LoadLevel("Next");
        // The step lets the scene load complete before anything is checked.
        EngineHost.Step();

        Assert.True(root != null);
        // The load destroys ordinary scene objects. The root survives although PersistentObject
        // sits on its child.
        Assert.True(other == null);
    }

    [Fact]
    public void AnimationEventsPlayTheirClipsOnlyWhileSoundEffectsAreOn()
    {
        GameObject go = Inactive("Logo");
        AudioSource source = go.AddComponent<AudioSource>();
        LogoAudioEvents logo = go.AddComponent<LogoAudioEvents>();
        logo.m_audioSource = source;
        logo.m_introClip = Clip("Intro");
        PlayAudioFromAnimEvent anim = go.AddComponent<PlayAudioFromAnimEvent>();
        anim.m_audioSource = source;
        go.SetActive(true);

        go.SendMessage("PlayIntro");
        Assert.True(source.isPlaying);
        Assert.Same(logo.m_introClip, source.clip);

        AudioClip step = Clip("Step");
        go.SendMessage("PlayAudio", step);
        Assert.Same(step, source.clip);
        go.SendMessage("StopAudio");
        // Stopping before sound effects are turned off means the false below can only hold if
        // neither message starts playback.
        Assert.False(source.isPlaying);

        UtilsAudio.EnabledSoundFX = false;
        go.SendMessage("PlayIntro");
        go.SendMessage("PlayAudio", step);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void AFadeOpensFromBlackAndAHeldFadeCoversForItsTimeThenOpensAgain()
    {
        GameObject go = Inactive("Fade");
        FadeInOut fade = go.AddComponent<FadeInOut>();
        fade.m_textureToFade = new Texture2D();
        fade.m_initialState = FadeInOut.FadeState.FadeToScene;
        fade.m_fadeToSceneSpeed = 2f;
        fade.m_fadeToTextureSpeed = 2f;
        int covered = 0;
        int opened = 0;
        fade.m_onFadeToTextureEnded += () => covered++;
        fade.m_onFadeToSceneEnded += () => opened++;
        go.SetActive(true);

        // Opening from black at speed 2 takes 0.5 s, so one second is enough for the first opened
        // event and an alpha of 0.
        EngineHost.StepSeconds(1f);
        Assert.Equal(1, opened);
        Assert.Equal(0f, GUI.color.a);

        fade.FadeToTextureToSecene(1f);
        EngineHost.StepSeconds(1f);
        Assert.Equal(1f, GUI.color.a);
        Assert.Equal(0, covered);
        // Covering at speed 2 takes 0.5 s and the hold lasts 1 s, so the covered event fires after
        // about 1.5 s, not when alpha first reaches 1. At 1 s it has not fired; at 2.2 s it has.
        EngineHost.StepSeconds(1.2f);
        Assert.Equal(1, covered);
        // Opening again takes another 0.5 s. covered stays at 1, so the held fade covers only
        // once.
        EngineHost.StepSeconds(1f);
        Assert.Equal(2, opened);
        Assert.Equal(1, covered);
    }

    private PlayerManager m_manager;

    /// <summary>
    /// The two-cop level (SceneBuilders.StartCopLevel), keeping its manager.
    /// </summary>
    private void StartLevel(System.Action addToScene = null)
    {
        m_manager = StartCopLevel(addToScene);
    }

    private PlayerWithGun Cop(Enums.CharacterID id)
    {
        foreach (PlayerWithGun cop in Object.FindObjectsOfType<PlayerWithGun>())
        {
            if (cop.ID == id)
            {
                return cop;
            }
        }
        return null;
    }

    private static GameObject PackPrefab(string name, Enums.HealthPickupTypes type)
    {
        return EngineHost.CreatePrefab(name, root =>
        {
            GameObject pickupObject = Child(root, "HealthPickup");
            pickupObject.AddComponent<BoxCollider>().isTrigger = true;
            HealthPickup pickup = pickupObject.AddComponent<HealthPickup>();
            pickup.m_healthPickupType = type;
            pickup.m_animator = pickupObject.AddComponent<Animator>();
            pickup.m_meshRenderers.Add(pickupObject.AddComponent<MeshRenderer>());
        });
    }

    [Fact]
    public void HealthPacksSpawnOnceAtDistinctRandomPointsOfTheirTypeAndAtEveryPointWhenTooFew()
    {
        // The manager spawns the prefabs held by UtilsWeapon's private static m_weaponAsset, so
        // the test reaches it by reflection and swaps in its own packs. Renaming that field breaks
        // this line at run time, not at compile time.
        WeaponsDamageAsset weapons = (WeaponsDamageAsset)typeof(UtilsWeapon).GetField("m_weaponAsset", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        weapons.m_healthPackPickup = PackPrefab("HealthPack", Enums.HealthPickupTypes.HealthPack);
        weapons.m_survivorPackPickup = PackPrefab("SurvivorPack", Enums.HealthPickupTypes.SurvivorPack);
        GameObject go = Inactive("HealthPickups");
        HealthPickupManager manager = go.AddComponent<HealthPickupManager>();
        manager.m_maxNoofHealthPacks = 2;
        manager.m_maxNoofSurvivorPacks = 2;
        string[] names = { "H0", "H1", "H2", "S0" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject point = Child(go, names[i]);
            point.transform.position = new Vector3(i * 5f, 0f, 0f);
            // Three HealthPack points against a cap of 2 means two of the three are picked. The
            // single SurvivorPack point is below its cap of 2, so it always gets one pack. That
            // gives 3 distinct points and 1 survivor pack.
            point.AddComponent<HealthPickupSpawnPoint>().m_healthPickupType = i < 3 ? Enums.HealthPickupTypes.HealthPack : Enums.HealthPickupTypes.SurvivorPack;
        }
        go.SetActive(true);
        EngineHost.Step();

        HashSet<Transform> points = new HashSet<Transform>();
        int survivors = 0;
        foreach (HealthPickup pack in Object.FindObjectsOfType<HealthPickup>())
        {
            Transform root = pack.transform.parent;
            // Each pack sits under its prefab root, and the root sits under the spawn point it was
            // placed at.
            HealthPickupSpawnPoint point = root.parent.GetComponent<HealthPickupSpawnPoint>();
            Assert.Equal(pack.m_healthPickupType, point.m_healthPickupType);
            Assert.Equal("HealthPickup_" + point.name, root.name);
            Assert.Equal(point.transform.position, root.position);
            // HashSet.Add returns false for a point already seen, so this fails if two packs share
            // one spawn point.
            Assert.True(points.Add(point.transform));
            survivors += pack.m_healthPickupType == Enums.HealthPickupTypes.SurvivorPack ? 1 : 0;
        }
        Assert.Equal(3, points.Count);
        Assert.Equal(1, survivors);
    }

    private bool ChangeCopSwitches()
    {
        PlayerWithGun selected = Cop(Enums.CharacterID.One).IsSelected ? Cop(Enums.CharacterID.One) : Cop(Enums.CharacterID.Two);
        EngineHost.SetButton("ChangeCop", true);
        EngineHost.Step();
        EngineHost.SetButton("ChangeCop", false);
        // Press for one step, release, then two steps so the switch has settled. True means the
        // cop selected before is no longer selected.
        EngineHost.Step(2);
        return !selected.IsSelected;
    }

    [Fact]
    public void TheTutorialUnlocksCallCopAndThenChangeCopWhenThePopupOfTheirStageCloses()
    {
        StageListenToInputMessage callStage = null;
        StageListenToInputMessage changeStage = null;
        PopupBox popup = null;
        StartLevel(() =>
        {
            GameObject popupObject = Inactive("Popup");
            popup = popupObject.AddComponent<PopupBox>();
            popup.m_parentItem = Child(popupObject, "Box");
            GameObject text = Child(popupObject, "Text");
            text.AddComponent<TextMesh>();
            popup.m_localisedText = text.AddComponent<LocalisedText>();
            GameObject close = Child(popupObject, "Close");
            close.AddComponent<BoxCollider>();
            popup.m_closeButton = close.AddComponent<GameMenuItem>();
            popup.m_closeButton.m_invisibleForPlatforms = new RuntimePlatform[0];
            popup.m_closeButton.m_materialSwaps = new MaterialSwapHelper[0];
            popupObject.SetActive(true);
            GameObject levelObject = Inactive("Level");
            LevelStages level = levelObject.AddComponent<LevelStages>();
            level.m_orderByIndex = true;
            level.m_stages.Add(ListenStage("Intro", Enums.InputMessageID.Jump));
            callStage = ListenStage("CallCop", Enums.InputMessageID.Sprint);
            changeStage = ListenStage("ChangeCop", Enums.InputMessageID.Jump);
            level.m_stages.Add(callStage);
            level.m_stages.Add(changeStage);
            levelObject.SetActive(true);
            GameObject tutorialObject = Inactive("Tutorial");
            TutorialInput tutorial = tutorialObject.AddComponent<TutorialInput>();
            tutorial.m_callCopStage = callStage;
            tutorial.m_changeCopStage = changeStage;
            tutorialObject.SetActive(true);
        });
        // Before its tutorial stage, change cop is locked.
        Assert.False(ChangeCopSwitches());

        // Jump completes the Intro stage. With m_orderByIndex, CallCop becomes the current stage.
        GameInput.SendMessage(Enums.InputMessageID.Jump, null);
        popup.Show("TUTORIAL_CALL_COP");
        popup.m_closeButton.SetState(UtilsMenu.States.Selected);
        // 0.6 s lets the closed popup finish, and the unlock waits for that close.
        EngineHost.StepSeconds(0.6f);
        m_manager.SendCallCopMessage();
        Assert.True(m_manager.m_copIndicatorAI.activeSelf);
        // Calling a cop is now unlocked, but changing cop still is not.
        Assert.False(ChangeCopSwitches());

        // Sprint completes the CallCop stage, and closing its popup unlocks ChangeCop.
        GameInput.SendMessage(Enums.InputMessageID.Sprint, null);
        popup.Show("TUTORIAL_CHANGE_COP");
        popup.m_closeButton.SetState(UtilsMenu.States.Selected);
        EngineHost.StepSeconds(0.6f);
        Assert.True(ChangeCopSwitches());
        PlayerWithGun shooter = Cop(Enums.CharacterID.One).IsSelected ? Cop(Enums.CharacterID.One) : Cop(Enums.CharacterID.Two);
        int ammo = shooter.CurrentWeapon.Ammo;
        EngineHost.SetButton("Fire", true);
        EngineHost.Step();
        EngineHost.SetButton("Fire", false);
        EngineHost.Step();
        // Firing still reaches the selected cop once the tutorial has unlocked everything: one
        // shot costs one round.
        Assert.Equal(ammo - 1, shooter.CurrentWeapon.Ammo);
    }

    /// <summary>
    /// A rescue level as its scene holds it: the loading screen, the exit trigger, the timer text
    /// that pulses, the two failure effects, the civilian and the stage in the level's stages.
    /// </summary>
    private StageRescueUnderTime RescueLevel(float seconds)
    {
        GameManager.CurrentLevel = "Bauhaus";
        GameManager.SubPart = "Bauhaus_Part2";
        // A registered "Bauhaus" scene gives the failure reload somewhere to load.
        EngineHost.RegisterScene("Bauhaus", () => { });
        StageRescueUnderTime stage = null;
        StartLevel(() =>
        {
            GameObject loading = Inactive("LoadingScreen");
            loading.AddComponent<LoadingScreen>().m_loadingScene = new GameObject("Blackout");
            loading.SetActive(true);
            GameObject triggerObject = Inactive("Exit");
            triggerObject.AddComponent<BoxCollider>();
            triggerObject.AddComponent<ActionEnableObject>();
            Trigger_Actions trigger = triggerObject.AddComponent<Trigger_Actions>();
            triggerObject.SetActive(true);
            GameObject timerObject = Inactive("Timer");
            timerObject.AddComponent<TextMesh>();
            timerObject.AddComponent<MeshRenderer>();
            timerObject.AddComponent<AudioSource>();
            ScaleUpDown pulse = timerObject.AddComponent<ScaleUpDown>();
            pulse.m_scaleOnAwake = false;
            GameObject stageObject = Inactive("Stage");
            stage = stageObject.AddComponent<StageRescueUnderTime>();
            stage.m_isSubStage = true;
            stage.m_initialTimeInSeconds = seconds;
            stage.m_timerText = timerObject.AddComponent<LocalisedText>();
            stage.m_scaleUpDown = pulse;
            stage.m_timeIsUpEffect = Effect("TimeIsUp");
            stage.m_civilianKilledEffect = Effect("CivilianKilled");
            stage.m_trigger = trigger;
            stage.m_civilianToRescue = Civilian(new Vector3(10f, 0f, 0f));
            GameObject levelObject = Inactive("Level");
            levelObject.AddComponent<LevelStages>().m_stages.Add(stage);
            levelObject.SetActive(true);
            timerObject.SetActive(true);
            stageObject.SetActive(true);
        });
        return stage;
    }

    [Fact]
    public void WhenTheRescueTimerRunsOutTheMissionFailsAndGoesBackToItsFirstSection()
    {
        StageRescueUnderTime stage = RescueLevel(4f);
        TextMesh timer = stage.m_timerText.GetComponent<TextMesh>();

        EngineHost.StepSeconds(0.5f);
        // 4 s less 0.5 s leaves 3.5 s, which shows as "0:03": the display truncates rather than
        // rounds.
        Assert.Equal("0:03", timer.text);
        Assert.False(stage.m_timeIsUpEffect.m_text.activeSelf);
        EngineHost.StepSeconds(3.6f);
        // 0.5 + 3.6 = 4.1 s passes the 4 s limit. The effect shows at once, but the level switch
        // waits.
        Assert.True(stage.m_timeIsUpEffect.m_text.activeSelf);
        Assert.Equal("0:00", timer.text);
        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);
        EngineHost.StepSeconds(3f);
        // About 3 s after time is up, the mission returns from the sub part to "Bauhaus", its
        // first section.
        Assert.Equal("Bauhaus", GameManager.CurrentlyPlayingLevel);
        Assert.True(StepUntil(() => Application.loadedLevelName == "Bauhaus"));
    }

    [Fact]
    public void TheRescueTimerHoldsWhileUserPauseIsOffAndReachingTheExitCompletesTheStageForGood()
    {
        StageRescueUnderTime stage = RescueLevel(4f);
        TextMesh timer = stage.m_timerText.GetComponent<TextMesh>();
        int completed = 0;
        stage.m_onCompleted += index => completed++;

        GameInput.UserPauseDisable();
        EngineHost.StepSeconds(2f);
        // Had the timer counted during these 2 s, it would be down to 0:02 or less. Holding at
        // 0:03 shows it is frozen while user pause is disabled.
        Assert.Equal("0:03", timer.text);
        GameInput.UserPauseEnable();
        EngineHost.StepSeconds(1.5f);
        Assert.Equal("0:02", timer.text);

        EngineHost.SendTriggerEnter(stage.m_trigger.gameObject, Cop(Enums.CharacterID.One).GetComponent<CapsuleCollider>());
        // 5 s is more than the time left, so a timer still at 0:02 afterwards shows that
        // completing the stage stops it.
        EngineHost.StepSeconds(5f);
        Assert.Equal(1, completed);
        Assert.Equal("0:02", timer.text);
        Assert.False(stage.m_timeIsUpEffect.m_text.activeSelf);
        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);

        stage.m_civilianToRescue.ApplyDamage(false, null, 1000f, stage.m_civilianToRescue.Position);
        // The stage is already complete, so the civilian's death after it neither shows the killed
        // effect nor sends the mission back.
        EngineHost.StepSeconds(3.5f);
        Assert.False(stage.m_civilianKilledEffect.m_text.activeSelf);
        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);
    }

    [Fact]
    public void TheCivilianDyingFailsTheRescueAndStopsTheTimer()
    {
        StageRescueUnderTime stage = RescueLevel(60f);
        TextMesh timer = stage.m_timerText.GetComponent<TextMesh>();
        EngineHost.Step();

        stage.m_civilianToRescue.ApplyDamage(false, null, 1000f, stage.m_civilianToRescue.Position);
        Assert.True(stage.m_civilianKilledEffect.m_text.activeSelf);
        EngineHost.StepSeconds(2.5f);
        // Sixty seconds less 2.5 s would read 0:57. Reading 0:59 shows the timer stopped when the
        // civilian died.
        Assert.Equal("0:59", timer.text);
        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);
        EngineHost.StepSeconds(1f);
        // The switch to the first section comes between 2.5 s and 3.5 s after the death.
        Assert.Equal("Bauhaus", GameManager.CurrentlyPlayingLevel);
    }

    [Fact]
    public void ThePressAButtonScreenEngagesThePadSetsTheActiveUserAndStartsItsSave()
    {
        new GameObject("GameInput").AddComponent<GameInput>();
        new GameObject("UserService").AddComponent<UserService>();
        GameObject mainMenu = Inactive("MainMenu");
        GameObject buttonObject = Inactive("PressStart");
        buttonObject.AddComponent<BoxCollider>();
        GameMenuItem item = buttonObject.AddComponent<GameMenuItem>();
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        MenuControllerButton_Engage engage = buttonObject.AddComponent<MenuControllerButton_Engage>();
        engage.m_button = item;
        engage.m_enabledOnAwake = true;
        ActionEnableObject showMenu = buttonObject.AddComponent<ActionEnableObject>();
        showMenu.m_object = mainMenu;
        WaitForUserButtonPress wait = buttonObject.AddComponent<WaitForUserButtonPress>();
        wait.m_ActionOnActiveUserConfirmed = showMenu;
        int selected = 0;
        engage.m_onItemSelectedEvent += selectedItem => selected++;
        buttonObject.SetActive(true);
        EngineHost.Step(3);
        // uint.MaxValue means no pad has pressed the button yet.
        Assert.Equal(uint.MaxValue, engage.PadIndexUsedToPressButton);
        Assert.False(mainMenu.activeSelf);
        Assert.NotEqual(SaveLoad.State.User_AttemptingLoad, SaveLoad.CurrentState);

        EngineHost.SetButton("Menu_Select", true);
        EngineHost.Step();
        EngineHost.SetButton("Menu_Select", false);
        // Press for one step, release, then two steps for the engage, the user and the save to
        // follow.
        EngineHost.Step(2);

        Assert.Equal(1, selected);
        Assert.Equal(0u, engage.PadIndexUsedToPressButton);
        Assert.True(mainMenu.activeSelf);
        Assert.Equal(0, UserService.GetActiveUsersId());
        Assert.Equal(0u, UserService.GetActivePad());
        // Confirming the active user both shows the main menu through ActionEnableObject and
        // starts loading that user's save.
        Assert.Equal(SaveLoad.State.User_AttemptingLoad, SaveLoad.CurrentState);
    }
}
