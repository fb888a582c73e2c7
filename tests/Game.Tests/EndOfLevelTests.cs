using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each case builds its scene from objects created inactive, filled in, then activated, so that
/// Awake and OnEnable see the fields already set.
/// </summary>
public class EndOfLevelTests : TestWorld
{
    /// <summary>
    /// The loading screen the scene holds, kept across loads; loaded scenes are registered empty.
    /// </summary>
    private static LoadingScreen MakeLoadingScreen()
    {
        // Created inactive so the screen's Awake runs only at SetActive below, after
        // m_loadingScene is assigned.
        GameObject go = Inactive("LoadingScreen");
        LoadingScreen loading = go.AddComponent<LoadingScreen>();
        loading.m_loadingScene = new GameObject("Blackout");
        go.SetActive(true);
        return loading;
    }

    /// <summary>
    /// Sets the level and the section being played as a load would, then loads the section's scene.
    /// </summary>
    private static void StartLevel(string level, string playing)
    {
        GameManager.CurrentLevel = level;
        GameManager.CurrentlyPlayingLevel = playing;
        // SubPart is empty while the first section, named like the level, is played; otherwise it
        // names the section.
        GameManager.SubPart = playing == level ? string.Empty : playing;
        Application.LoadLevel(playing);
    }

    [Fact]
    public void EndOfLevelTakesTheDestructionAndMovesToTheNextSectionOnce()
    {
        EngineHost.RegisterScene("Bauhaus", () => { });
        EngineHost.RegisterScene("Bauhaus_Part2", () => { });
        StartLevel("Bauhaus", "Bauhaus");
        MakeLoadingScreen();
        new GameObject("Gate").AddComponent<Door>();
        GameObject end = Inactive("EndOfLevel");
        EndOfLevel endOfLevel = end.AddComponent<EndOfLevel>();
        ActionTriggerEndOfLevel trigger = end.AddComponent<ActionTriggerEndOfLevel>();
        trigger.m_endOfLevel = endOfLevel;
        end.SetActive(true);

        // The second call must not advance again: the level stays on the second section, not a
        // third.
        trigger.Execute();
        trigger.Execute();

        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);
        // One door of the level's 8 doors and 1000 health left standing: 99% destroyed.
        Assert.Equal(99, ScoreManager.GetTotalDestructionPercentage("Bauhaus"));
        // The load runs over frames, so the step loop waits for the scene name to change.
        Assert.True(StepUntil(() => Application.loadedLevelName == "Bauhaus_Part2"));
    }

    [Fact]
    public void PauseStopsTimeShowsThePauseStageAndResumeOrRestartGoesBackToPlay()
    {
        EngineHost.RegisterScene("DonutStore", () => { });
        StartLevel("DonutStore", "DonutStore");
        MakeLoadingScreen();
        new GameObject("GameInput").AddComponent<GameInput>();
        GameInput.Enabled = true;
        GameInput.UserPauseEnable();
        GameObject resumeGo = Inactive("Resume");
        ActionPauseGame resume = resumeGo.AddComponent<ActionPauseGame>();
        // Leaves the menus' pause action as the only one polling the pause key, so each Escape
        // press toggles once; this one acts only through the resume button.
        resume.m_checkPauseButtonInUpdate = false;
        GameMenuItem resumeButton = Button("ResumeButton");
        resumeButton.m_onSelectActions.Add(resume);
        resumeGo.SetActive(true);
        GameObject stageGo = Inactive("PauseStage");
        StageScenePause stage = stageGo.AddComponent<StageScenePause>();
        stage.m_background = new GameObject("StageBackground");
        stage.m_pauseGameAction = resume;
        stage.m_resumeButton = resumeButton;
        stageGo.SetActive(true);
        GameObject menusGo = Inactive("InGameMenus");
        InGameMenusManager menus = menusGo.AddComponent<InGameMenusManager>();
        menus.m_pauseCamera = new GameObject("PauseCamera").AddComponent<Camera>();
        menus.m_background = new GameObject("Background");
        ActionPauseGame pause = menusGo.AddComponent<ActionPauseGame>();
        pause.m_pauseGame = true;
        menusGo.SetActive(true);
        // One step lets Start run; until the game is paused the pause stage's background stays
        // hidden.
        EngineHost.Step();
        Assert.False(stage.m_background.activeSelf);

        // Pausing sets time scale to zero and shows the menus, the pause stage and the pause
        // camera.
        PressEscape();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(menus.IsShowingMenus);
        Assert.True(stage.m_background.activeSelf);
        Assert.True(menus.m_pauseCamera.enabled);

        // The second press resumes. Input is switched off for a short while afterwards and is back
        // on within 0.2 s.
        PressEscape();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(menus.IsShowingMenus);
        Assert.False(stage.m_background.activeSelf);
        Assert.False(GameInput.Enabled);
        EngineHost.StepSeconds(0.2f);
        Assert.True(GameInput.Enabled);

        // Paused again so the restart is made from the pause menu; restarting puts the time scale
        // back to 1 before the reload.
        pause.PauseGame(true);
        GameObject restartGo = Inactive("Restart");
        ActionRestartLevel restart = restartGo.AddComponent<ActionRestartLevel>();
        restart.m_cameraType = UtilsCamera.CameraType.Pause;
        restartGo.SetActive(true);
        restart.Execute();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(StepUntil(() => Application.loadedLevelName == "DonutStore" && !LoadingScreen.IsCurrentlyLoading));
    }

    /// <summary>
    /// Key down and key up each get their own frame, so the press is seen as one full press.
    /// </summary>
    private static void PressEscape()
    {
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
    }

    [Fact]
    public void LoadingHintsSkipTypesWithoutAValidHintAndEndWhenNoneIsLeft()
    {
        LoadingHintsAsset hints = ScriptableObject.CreateInstance<LoadingHintsAsset>();
        hints.m_hints.Add(new LoadingHint(Enums.HintTypes.EnemyWaves) { m_hintKey = "HINT_WAVES" });
        hints.Initialise();

        // With only an enemy-waves hint in the asset, false yields null instead of a hint of
        // another type, and true yields the waves hint.
        Assert.Null(hints.GetRandomHint(false));
        Assert.Equal("HINT_WAVES", hints.GetRandomHint(true).m_hintKey);
    }

    /// <summary>
    /// A menu button as a scene holds it: its arrays are serialized empty, never null.
    /// </summary>
    private static GameMenuItem Button(string name)
    {
        GameObject go = Inactive(name);
        GameMenuItem item = SceneBuilders.AddGameMenuItem(go);
        go.SetActive(true);
        return item;
    }

    /// <summary>
    /// The renderer and TextMesh come first: the object is active, so LocalisedText's Awake runs
    /// inside AddComponent and must find them.
    /// </summary>
    private static LocalisedText Text(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<TextMesh>();
        return go.AddComponent<LocalisedText>();
    }

    [Fact]
    public void ResultsGradeTheLevelCountUpSaveCompletionAndPostTheScore()
    {
        // Default save data gives XP, level attributes and the local leaderboard a known starting
        // state.
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        new GameObject("OnlineService").AddComponent<OnlineService>();
        // Hardcore, so completion must be recorded for Hardcore only and not for Normal.
        GameManager.CurrentDifficultyMode = Enums.DifficultyModes.Hardcore;
        GameManager.CurrentLevel = "DonutStore";
        GameManager.CurrentlyPlayingLevel = "DonutStore";
        ScoreManager.SetLevelScore(Enums.ScoreType.Kills, 30000);
        // Folds the section's score into the level totals that the results screen reads; the total
        // is taken before the screen opens.
        ScoreManager.OnPartLevelEnded();
        int total = ScoreManager.GetTotalLevelScore("DonutStore", Enums.ScoreType.Total);

        // Opening the screen saves XP, completion and the leaderboard entry at once, before any
        // frame is stepped.
        MakeScoreScreen();
        LocalisedText value = Object.FindObjectOfType<ScoreTextEntry>().m_textValue;

        Assert.Equal(4, SaveLoad.GetXP());
        Assert.True(SaveLoad.GetLevelAttributes(Enums.Levels.DonutStore).GetCompletedInDifficulty(Enums.DifficultyModes.Hardcore));
        Assert.False(SaveLoad.GetLevelAttributes(Enums.Levels.DonutStore).GetCompletedInDifficulty(Enums.DifficultyModes.Normal));
        // After one frame the value is still counting up; with m_countSpeed 0.5 it reaches the
        // total within 0.6 s.
        EngineHost.Step();
        Assert.NotEqual(total.ToString(), value.GetComponent<TextMesh>().text);
        EngineHost.StepSeconds(0.6f);
        Assert.Equal(total.ToString(), value.GetComponent<TextMesh>().text);
        Assert.Contains(SaveLoad.GetLocalLeaderboard(LeaderboardID.DonutStore), e => e.m_score == total);

        // Only the next level's scene is registered, so the load can finish.
        EngineHost.RegisterScene("Bauhaus", () => { });
        MakeLoadingScreen();
        GameObject nextGo = Inactive("NextMission");
        nextGo.AddComponent<FadeClips>().m_audioSources = new List<AudioSource> { nextGo.AddComponent<AudioSource>() };
        ActionLoadNextMission next = nextGo.AddComponent<ActionLoadNextMission>();
        nextGo.SetActive(true);
        // One step lets the action's Start run before Execute.
        EngineHost.Step();
        next.Execute();
        // The level after DonutStore is Bauhaus, set before its scene finishes loading.
        Assert.Equal("Bauhaus", GameManager.CurrentLevel);
        Assert.True(StepUntil(() => Application.loadedLevelName == "Bauhaus"));
    }

    [Fact]
    public void ACutsceneShowsItsSkipButtonLateThenSkipsToItsLevelOnce()
    {
        EngineHost.RegisterScene("Mansion", () => { });
        GameManager.CurrentLevel = "Mansion";
        GameManager.CurrentlyPlayingLevel = "Mansion";
        MakeLoadingScreen();
        new GameObject("GameInput").AddComponent<GameInput>();
        GameObject go = Inactive("Cutscene");
        CutsceneEnded cutscene = go.AddComponent<CutsceneEnded>();
        cutscene.m_cutsceneAudio = go.AddComponent<AudioSource>();
        cutscene.m_animator = go.AddComponent<Animator>();
        cutscene.m_nextButton = Button("Skip");
        // The skip button stays hidden for the first 0.5 s; at 0.6 s it must be visible.
        cutscene.m_skipButtonVisibilityDelay = 0.5f;
        go.SetActive(true);
        Assert.False(cutscene.m_nextButton.gameObject.activeSelf && cutscene.m_nextButton.IsVisible());

        EngineHost.StepSeconds(0.6f);
        Assert.True(cutscene.m_nextButton.IsVisible());
        // Reaching the End state of the animator starts the load of the cutscene's level on the
        // next frame.
        cutscene.m_animator.Play("Base Layer.End");
        EngineHost.Step();

        Assert.True(LoadingScreen.IsCurrentlyLoading);
        Assert.True(StepUntil(() => Application.loadedLevelName == "Mansion"));
        // The cutscene may be destroyed by the load, hence the Unity null check before reading its
        // button.
        Assert.False(cutscene != null && cutscene.m_nextButton.IsVisible());
    }

    [Fact]
    public void SubtitlesShowEachLineWithItsSpeakerOnlyWhileSubtitlesAreOn()
    {
        GameObject chief = Inactive("Chief");
        chief.AddComponent<SubtitlesListener>().m_characterName = SubtitlesListener.Names.Chief;
        GameObject managerGo = Inactive("Subtitles");
        SubtitlesManager manager = managerGo.AddComponent<SubtitlesManager>();
        manager.m_background = new GameObject("Background");
        LocalisedText text = Text("Line");
        DisplayText line = text.gameObject.AddComponent<DisplayText>();
        line.m_localisedText = new[] { text };
        manager.m_textLines.Add(line);
        chief.SetActive(true);
        managerGo.SetActive(true);

        // Subtitles are not switched on yet, so the line is dropped and the background stays
        // hidden.
        chief.SendMessage("SetLine", "RESULTS_GRADE_A");
        Assert.False(manager.m_background.activeSelf);

        UtilsAudio.EnabledSubtitles = true;
        chief.SendMessage("SetLine", "RESULTS_GRADE_A");
        Assert.True(manager.m_background.activeSelf);
        // The speaker's localised name, a colon and two spaces come before the line's text.
        Assert.Equal(LocalisationManager.GetText("PLAYER_NAME_CHIEF") + ":  A", text.GetComponent<TextMesh>().text);

        chief.SendMessage("HideAll");
        Assert.False(manager.m_background.activeSelf);
    }

    [Fact]
    public void PooledEffectsAreReusedOnceDeactivatedAndSpacedByTheDelay()
    {
        // Each spark switches itself off 0.5 s after it is shown.
        GameObject prefab = EngineHost.CreatePrefab("Spark", p => p.AddComponent<DeativatePoolItemAfterTime>().m_delay = 0.5f);
        PoolsListManager pools = new PoolsListManager(false, 1, new List<GameObject> { prefab });

        PoolItem first = pools.GetRandomNewPoolItem();
        GameObject shown = PoolManager.ActivatePoolItem(first, Vector3.one, Quaternion.identity);
        Assert.True(shown.activeSelf);
        // The pool holds one item; while that item is active the pool returns null rather than
        // growing.
        Assert.Null(pools.GetRandomNewPoolItem());

        EngineHost.StepSeconds(0.6f);
        Assert.False(shown.activeSelf);
        // Once deactivated, the same item is handed out again.
        Assert.Same(first, pools.GetRandomNewPoolItem());
    }

    [Fact]
    public void MusicFollowsTheSettingAndPersistentMusicOutlivesLoadsUntilTheLastSectionFadesIt()
    {
        EngineHost.RegisterScene("Casino_Part3", () => { });
        // Casino_Part3 is played as a later section of Casino, so the persistent music is kept
        // across its load.
        StartLevel("Casino", "Casino_Part3");
        UtilsAudio.EnabledMusic = false;
        GameObject musicGo = new GameObject("Music");
        AudioSource music = musicGo.AddComponent<AudioSource>();
        // 44100 × 60 samples at 44100 Hz make a 60 s stereo clip.
        music.clip = AudioClip.Create("Theme", 44100 * 60, 2, 44100, false, false);
        musicGo.AddComponent<MusicItem>();
        GameObject persistentGo = new GameObject("Persistent");
        AudioSource persistent = persistentGo.AddComponent<AudioSource>();
        persistentGo.AddComponent<PersistentMusic>();
        EngineHost.Step();
        // With music off the item still plays, only muted, so switching music on needs no restart.
        Assert.True(music.isPlaying);
        Assert.True(music.mute);

        // After the load a second persistent music object is created; the first one is kept and
        // the copy is destroyed.
        Application.LoadLevel("Casino_Part3");
        EngineHost.Step();
        GameObject copy = new GameObject("Persistent");
        copy.AddComponent<AudioSource>();
        copy.AddComponent<PersistentMusic>();
        EngineHost.Step();
        Assert.True(persistentGo != null);
        Assert.True(copy == null);

        MakeLoadingScreen();
        GameObject end = Inactive("EndOfLevel");
        EndOfLevel endOfLevel = end.AddComponent<EndOfLevel>();
        endOfLevel.m_fadeClips = end.AddComponent<FadeClips>();
        endOfLevel.m_fadeClips.m_audioSources = new List<AudioSource> { end.AddComponent<AudioSource>() };
        end.SetActive(true);
        // Completing the last section fades the kept music: below full volume after 0.5 s, then
        // destroyed within 200 steps.
        endOfLevel.OnLevelCompleted();
        EngineHost.StepSeconds(0.5f);
        Assert.True(persistent.volume < 1f);
        Assert.True(StepUntil(() => persistentGo == null, 200));
    }

    [Fact]
    public void TheBriefShowsForASectionThenHidesAndPlayBegins()
    {
        EngineHost.RegisterScene("Bauhaus_Part2", () => { });
        StartLevel("Bauhaus", "Bauhaus_Part2");
        GameObject parent = new GameObject("BriefParent");
        // Made under a parent, because hiding the brief at its end deactivates the parent.
        GameObject go = Inactive("Brief", parent.transform);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        BriefScreen brief = go.AddComponent<BriefScreen>();
        GameObject buttonGo = Inactive("SingleButton");
        MenuControllerButton controller = buttonGo.AddComponent<MenuControllerButton>();
        controller.m_button = Button("Go");
        buttonGo.SetActive(true);
        brief.m_controllerSingleButton = controller;
        brief.m_lines.Add(Text("Line"));
        bool ended = false;
        brief.m_onBriefEnded += () => ended = true;
        go.SetActive(true);
        // The brief's lines stay hidden until OnShow.
        EngineHost.Step();
        Assert.False(brief.m_lines[0].gameObject.activeSelf);

        // Within 0.4 s of showing, the lines appear and gameplay is held.
        go.SendMessage("OnShow");
        EngineHost.StepSeconds(0.4f);
        Assert.True(brief.m_lines[0].gameObject.activeSelf);
        Assert.True(BriefScreen.BriefScreenIsActive);
        Assert.False(GameManager.IsInGamePlay());

        // Selecting the single button ends the brief and gives gameplay back at once;
        // m_onBriefEnded fires on OnHidden.
        controller.m_button.SetState(UtilsMenu.States.Selected, true);
        Assert.False(BriefScreen.BriefScreenIsActive);
        Assert.True(GameManager.IsInGamePlay());
        go.SendMessage("OnHidden");
        Assert.True(ended);
        // The parent is switched off within 1.1 s.
        EngineHost.StepSeconds(1.1f);
        Assert.False(parent.activeSelf);
    }

    [Fact]
    public void TheMinimapShowsWhileHeldOrStaysOnOnceTheOptionIsSet()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        new GameObject("GameInput").AddComponent<GameInput>();
        GameInput.Enabled = true;
        GameInput.GameplayControlsEnable();
        GameObject cameraGo = Inactive("Minimap");
        Camera camera = cameraGo.AddComponent<Camera>();
        cameraGo.AddComponent<MinimapCamera>();
        cameraGo.SetActive(true);
        // The minimap camera is off until its button is held, and goes off again on release.
        Assert.False(camera.enabled);

        EngineHost.SetButton("Minimap", true);
        EngineHost.Step();
        Assert.True(camera.enabled);
        EngineHost.SetButton("Minimap", false);
        EngineHost.Step();
        Assert.False(camera.enabled);

        GameMenuItem item = Button("MinimapOption");
        // Deactivated so the option's fields are set before its Awake runs on reactivation.
        item.gameObject.SetActive(false);
        ActionSetMinimapOption option = item.gameObject.AddComponent<ActionSetMinimapOption>();
        option.m_materialsToggle = new GameObject("Toggle").AddComponent<MaterialSwapHelper>();
        option.m_materialsAlwaysOn = new GameObject("AlwaysOn").AddComponent<MaterialSwapHelper>();
        item.gameObject.SetActive(true);
        // Always-on shows the always-on marker, hides the toggle marker and keeps the camera on
        // even with the button released.
        option.Execute();
        Assert.True(camera.enabled);
        Assert.True(option.m_materialsAlwaysOn.gameObject.activeSelf);
        Assert.False(option.m_materialsToggle.gameObject.activeSelf);
        EngineHost.Step();
        Assert.True(camera.enabled);
    }

    [Fact]
    public void TheFirstLockOnShowsTheNextTutorialHintOnlyOnce()
    {
        new GameObject("GameInput").AddComponent<GameInput>();
        GameInput.Enabled = true;
        GameInput.GameplayControlsEnable();
        GameObject boxGo = Inactive("HintBox");
        ObjectiveInputBox box = boxGo.AddComponent<ObjectiveInputBox>();
        box.m_parentItem = new GameObject("HintParent");
        boxGo.SetActive(true);
        GameObject hints = Inactive("Hints");
        ActionShowObjectiveHint show = hints.AddComponent<ActionShowObjectiveHint>();
        show.m_action = UtilsInput.Action.Pickup;
        ActionHideObjectiveHint hide = hints.AddComponent<ActionHideObjectiveHint>();
        // The first lock-on shows the next hint, here the pickup hint.
        hints.AddComponent<TutorialCheckForLockOn>().m_showNextHint = show;
        hints.SetActive(true);
        Assert.False(box.m_parentItem.activeSelf);

        PressLockOn();
        Assert.True(box.m_parentItem.activeSelf);
        // A shown tutorial hint disables the game cursor.
        Assert.True(GameCursor.m_tutorialDisabledCursor);
        hide.Execute();
        Assert.False(box.m_parentItem.activeSelf);
        // A second lock-on after the hint was hidden does not show it again.
        PressLockOn();
        Assert.False(box.m_parentItem.activeSelf);
    }

    /// <summary>
    /// Button down and up each get their own frame, so the lock-on is read as one press.
    /// </summary>
    private static void PressLockOn()
    {
        EngineHost.SetButton("LockOnTarget", true);
        EngineHost.Step();
        EngineHost.SetButton("LockOnTarget", false);
        EngineHost.Step();
    }

    [Fact]
    public void GatherLevelsInfoLoadsEachLevelAndSectionAndStoresTheirTotals()
    {
        // The level's first section holds 1 door and its second section 2, so the level total is
        // 3.
        EngineHost.RegisterScene("Bauhaus", () => new GameObject("Gate").AddComponent<Door>());
        EngineHost.RegisterScene("Bauhaus_Part2", () =>
        {
            new GameObject("Gate1").AddComponent<Door>();
            new GameObject("Gate2").AddComponent<Door>();
        });
        new GameObject("Gather").AddComponent<GatherLevelsInfo>();

        // The tool logs this once every level and section has been loaded; 200 steps bound the
        // wait.
        Assert.True(StepUntil(() => EngineHost.Log.Exists(l => l.Contains("NO LEVEL TO LOAD")), 200));
        LevelInfo bauhaus = UtilsGame.GetLevelInfo("Bauhaus");
        Assert.Equal(1, bauhaus.m_score.m_totalDoors);
        Assert.Equal(2, bauhaus.m_subParts[0].m_score.m_totalDoors);
        Assert.Equal(3, bauhaus.m_totalScore.m_totalDoors);
        // A level with no registered scene gets a total of 0 doors.
        Assert.Equal(0, UtilsGame.GetLevelInfo("DonutStore").m_totalScore.m_totalDoors);
    }

    [Fact]
    public void TheEndEffectBlocksPauseAndEndsTheLevelAfterItsDelayOrNotAtAllWithoutAnEffect()
    {
        EngineHost.RegisterScene("DonutStore", () => { });
        StartLevel("DonutStore", "DonutStore");
        MakeLoadingScreen();
        GameInput.UserPauseEnable();
        GameObject end = Inactive("EndOfLevel");
        EndOfLevel endOfLevel = end.AddComponent<EndOfLevel>();
        GameObject effectGo = Inactive("Effect");
        effectGo.AddComponent<Animator>();
        effectGo.AddComponent<AudioSource>();
        ObjectiveCompletedEffect effect = effectGo.AddComponent<ObjectiveCompletedEffect>();
        effect.m_text = new GameObject("Completed");
        ActionEndLevelWithEffect withEffect = end.AddComponent<ActionEndLevelWithEffect>();
        withEffect.m_endOfLevel = endOfLevel;
        withEffect.m_completedEffect = effect;
        withEffect.m_loadNextLevel = true;
        withEffect.m_delay = 0.5f;
        effectGo.SetActive(true);
        end.SetActive(true);
        EngineHost.Step();
        // Without an effect, Execute does nothing and the user pause stays enabled.
        withEffect.m_completedEffect = null;
        withEffect.Execute();
        Assert.True(GameInput.UserPauseIsEnabled());

        withEffect.m_completedEffect = effect;
        // With an effect, pause is blocked and the completed text is shown at once.
        withEffect.Execute();
        Assert.False(GameInput.UserPauseIsEnabled());
        Assert.True(effect.m_text.activeSelf);
        // The load starts later than 2.4 s after Execute and by 2.6 s.
        EngineHost.StepSeconds(2.4f);
        Assert.False(LoadingScreen.IsCurrentlyLoading);
        EngineHost.StepSeconds(0.2f);
        Assert.True(LoadingScreen.IsCurrentlyLoading);
        Assert.True(StepUntil(() => Application.loadedLevelName == "Results"));
    }

    [Fact]
    public void ResultsOfAnOptionalLevelHideNextMissionAndTheLastLevelsNextGoesToTheLeaderboards()
    {
        // Level attributes must exist for the results screen to read.
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        GameManager.CurrentLevel = "OldHouse";
        // An optional level offers no next mission, only the main menu.
        ScoreScreen optional = MakeScoreScreen();
        Assert.False(optional.m_nextMissionButton.transform.parent.gameObject.activeSelf);
        Assert.True(optional.m_mainMenuButton.transform.parent.gameObject.activeSelf);

        GameManager.CurrentLevel = "Casino";
        // After the last level, next mission is shown again and main menu is hidden.
        ScoreScreen last = MakeScoreScreen();
        Assert.True(last.m_nextMissionButton.transform.parent.gameObject.activeSelf);
        Assert.False(last.m_mainMenuButton.transform.parent.gameObject.activeSelf);
        // Two results screens were opened here, and each adds one XP.
        Assert.Equal(1 + 1, SaveLoad.GetXP());
    }

    /// <summary>
    /// The results scene: a Total score line and the screen with all its references.
    /// </summary>
    private ScoreScreen MakeScoreScreen(System.Action<ScoreScreen> setUp = null)
    {
        GameObject entryGo = Inactive("TotalEntry");
        ScoreTextEntry entry = entryGo.AddComponent<ScoreTextEntry>();
        entry.m_scoreType = Enums.ScoreType.Total;
        entry.m_text = Text("Label");
        entry.m_textValue = Text("Value");
        entryGo.SetActive(true);
        GameObject screenGo = Inactive("ScoreScreen");
        ScoreScreen screen = screenGo.AddComponent<ScoreScreen>();
        screen.m_textGrade = Text("Grade");
        screen.m_textXP = Text("XP");
        screen.m_textDestructionPercentage = Text("Destruction");
        screen.m_textTime = Text("Time");
        screen.m_chiefAnimator = new GameObject("Chief").AddComponent<Animator>();
        screen.m_nextMissionButton = Button("Next");
        // Each button gets its own parent, because the screen shows or hides the parent and not
        // the button.
        screen.m_nextMissionButton.transform.parent = new GameObject("NextParent").transform;
        screen.m_mainMenuButton = Button("MainMenu");
        screen.m_mainMenuButton.transform.parent = new GameObject("MainMenuParent").transform;
        screen.m_difficultyModeIcon = new GameObject("Icon").AddComponent<MeshRenderer>();
        screen.m_menuController = new GameObject("Menu").AddComponent<MenuController>();
        screen.m_countSpeed = 0.5f;
        // The set-up runs while the screen is still inactive, so its Awake and Start see the
        // change.
        if (setUp != null)
        {
            setUp(screen);
        }
        screenGo.SetActive(true);
        return screen;
    }

    [Fact]
    public void RetryAfterTheCopsAreDownRestartsTheSectionBeingPlayed()
    {
        EngineHost.RegisterScene("Bauhaus_Part2", () => { });
        StartLevel("Bauhaus", "Bauhaus_Part2");
        MakeLoadingScreen();
        // The tags are how the cameras are found: the retry menu turns the GUI camera off and the
        // score camera on.
        Camera gui = new GameObject("Gui").AddComponent<Camera>();
        gui.tag = "GUICamera";
        Camera score = new GameObject("Score").AddComponent<Camera>();
        score.tag = "ScoreCamera";
        EngineHost.Step();
        // Restarting must clear this score back to zero.
        ScoreManager.SetLevelScore(Enums.ScoreType.Kills, 500);

        UtilsMenu.ShowRetryMenu();
        Assert.True(UtilsMenu.IsGamePaused());
        Assert.False(gui.enabled);
        Assert.True(score.enabled);

        GameObject retryMenu = new GameObject("RetryMenu");
        GameObject restartGo = Inactive("Retry");
        ActionRestartLevel restart = restartGo.AddComponent<ActionRestartLevel>();
        restart.m_cameraType = UtilsCamera.CameraType.Score;
        restart.m_retryMenu = retryMenu;
        restartGo.SetActive(true);
        restart.Execute();
        Assert.False(UtilsMenu.IsGamePaused());
        Assert.True(gui.enabled);
        Assert.False(score.enabled);
        Assert.False(retryMenu.activeSelf);
        Assert.Equal(0, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));
        Assert.True(StepUntil(() => Application.loadedLevelName == "Bauhaus_Part2" && !LoadingScreen.IsCurrentlyLoading));
        // The section being played is reloaded, not the level's first section.
        Assert.Equal("Bauhaus_Part2", GameManager.CurrentlyPlayingLevel);
    }

    [Fact]
    public void LosingFocusPausesACutsceneAndMutesAndRegainingItResumesButNotOverThePauseMenu()
    {
        EngineHost.RegisterScene("FinalCutscene", () => { });
        // A cutscene scene, so losing focus also pauses the cutscene.
        StartLevel("Casino", "FinalCutscene");
        EngineHost.Step();
        GameObject go = Inactive("Minimise");
        go.AddComponent<ActionPauseGame>();
        go.AddComponent<ActionPauseCutscene>();
        go.AddComponent<PC_AppMinimiseHandler>();
        go.SetActive(true);

        // Losing focus pauses and mutes the listener; regaining it resumes and puts the volume
        // back to 1.
        EngineHost.SendToAll("OnApplicationFocus", false);
        Assert.True(UtilsMenu.IsGamePaused());
        Assert.Equal(0f, AudioListener.volume);
        EngineHost.SendToAll("OnApplicationFocus", true);
        Assert.False(UtilsMenu.IsGamePaused());
        Assert.Equal(1f, AudioListener.volume);

        EngineHost.RegisterScene("Casino", () => { });
        Application.LoadLevel("Casino");
        EngineHost.Step();
        GameObject menusGo = Inactive("InGameMenus");
        InGameMenusManager menus = menusGo.AddComponent<InGameMenusManager>();
        menus.m_pauseCamera = new GameObject("PauseCamera").AddComponent<Camera>();
        menus.m_background = new GameObject("Background");
        menusGo.AddComponent<ActionPauseGame>();
        menusGo.AddComponent<PC_AppMinimiseHandler>();
        menusGo.SetActive(true);
        // With the pause menu open, regaining focus must not resume play.
        menusGo.GetComponent<ActionPauseGame>().PauseGame(true);
        EngineHost.SendToAll("OnApplicationFocus", true);
        Assert.True(UtilsMenu.IsGamePaused());
    }

    [Fact]
    public void QuittingToTheMainMenuResetsTheLevelsScoreAndFadesOutTheKeptMusic()
    {
        EngineHost.RegisterScene("DonutStore", () => { });
        // The main menu's scene, which quitting loads.
        EngineHost.RegisterScene("CityMap_&_CharacterSelect_Screens", () => { });
        StartLevel("DonutStore", "DonutStore");
        MakeLoadingScreen();
        GameObject music = new GameObject("Persistent");
        music.AddComponent<AudioSource>();
        music.AddComponent<PersistentMusic>();
        EngineHost.Step();
        ScoreManager.SetLevelScore(Enums.ScoreType.Kills, 500);
        GameObject quitGo = Inactive("Quit");
        ActionLoadScene quit = quitGo.AddComponent<ActionLoadScene>();
        quit.m_loadMainMenuScene = true;
        quitGo.SetActive(true);

        // The level's score is cleared at once; the kept music is gone by the time the main menu
        // is reached.
        quit.Execute();
        Assert.Equal(0, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));
        Assert.True(StepUntil(() => GameManager.IsInMainMenu() && music == null));
    }

    [Fact]
    public void APenaltyLineCountsDownInRedToItsValue()
    {
        GameObject entryGo = Inactive("Penalty");
        ScoreTextEntry entry = entryGo.AddComponent<ScoreTextEntry>();
        entry.m_text = Text("Label");
        entry.m_textValue = Text("Value");
        entryGo.SetActive(true);
        TextMesh value = entry.m_textValue.GetComponent<TextMesh>();
        int done = 0;
        entry.m_onCountUpDone += () => done++;

        // -300 counted over 0.5 s: halfway, the value lies strictly between 0 and -300 and is
        // shown in red.
        entry.ShowCountUp(-300, 0.5f);
        EngineHost.StepSeconds(0.25f);
        int midway = int.Parse(value.text);
        Assert.InRange(midway, -299, -1);
        Assert.Equal(Color.red, value.color);
        // After the full time the value is exactly -300 and the done callback has fired once.
        EngineHost.StepSeconds(0.5f);
        Assert.Equal("-300", value.text);
        Assert.Equal(1, done);
    }

    [Fact]
    public void TheAudioContainersLoadInTurnOverFrames()
    {
        // Loading is already running before the first step and is still running after 3 steps,
        // since the containers load one after another.
        Assert.True(ResourceLoadManager.IsCurrentlyLoadingResources());
        Assert.Null(UtilsAudio.GetMenuAudioAsset());
        EngineHost.Step(3);
        Assert.True(ResourceLoadManager.IsCurrentlyLoadingResources());

        Assert.True(StepUntil(() => !ResourceLoadManager.IsCurrentlyLoadingResources(), 200));
        Assert.NotNull(UtilsAudio.GetMenuAudioAsset());
    }

    [Fact]
    public void SkippingTheFinalCutsceneGoesToTheCredits()
    {
        EngineHost.RegisterScene("Credits", () => { });
        StartLevel("Casino", "FinalCutscene");
        MakeLoadingScreen();
        new GameObject("GameInput").AddComponent<GameInput>();
        GameObject go = Inactive("FinalCutscene");
        FinalCutsceneScript cutscene = go.AddComponent<FinalCutsceneScript>();
        cutscene.m_cutsceneAudio = go.AddComponent<AudioSource>();
        cutscene.m_animator = go.AddComponent<Animator>();
        go.SetActive(true);
        EngineHost.Step();

        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Space, false);
        EngineHost.Step();
        Assert.True(StepUntil(() => Application.loadedLevelName == "Credits"));
    }

    /// <summary>
    /// The audio containers once loaded in turn, as the first frames of the program load them.
    /// </summary>
    private static void LoadAudio()
    {
        Assert.True(StepUntil(() => !ResourceLoadManager.IsCurrentlyLoadingResources(), 200));
    }

    /// <summary>
    /// 44100 mono samples at 44100 Hz make a one-second clip.
    /// </summary>
    private static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 44100, 1, 44100, false, false);
    }

    [Fact]
    public void AmbienceBlendsByTheDistanceToTheFocusPointFromThePlayersEntryOnly()
    {
        GameObject go = Inactive("Doorway");
        go.AddComponent<BoxCollider>().isTrigger = true;
        AmbienceAudioTransition transition = go.AddComponent<AmbienceAudioTransition>();
        transition.m_interiorSource = new GameObject("Interior").AddComponent<AudioSource>();
        transition.m_exteriorSource = new GameObject("Exterior").AddComponent<AudioSource>();
        transition.m_ambienceType = AmbienceAudioTransition.AmbienceType.Exterior;
        transition.m_focusPoint = new GameObject("Focus").transform;
        transition.m_focusPoint.position = new Vector3(10f, 0f, 0f);
        go.SetActive(true);
        // The level starts inside, so the exterior source starts silent.
        transition.OnLevelReset(AmbienceAudioTransition.AmbienceType.Interior);
        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(6f, 0f, 0f);
        Collider body = player.AddComponent<BoxCollider>();

        // An entry by an object without the player tag changes nothing.
        EngineHost.SendTriggerEnter(go, body);
        EngineHost.Step();
        Assert.Equal(0f, transition.m_exteriorSource.volume);

        // With the player at x = 6 and the focus at x = 10, the tagged entry splits a total of 0.1
        // as 0.04 exterior and 0.06 interior.
        player.tag = UtilsGame.m_playerTag;
        EngineHost.SendTriggerEnter(go, body);
        EngineHost.Step();
        Assert.Equal(0.04f, transition.m_exteriorSource.volume, 3);
        Assert.Equal(0.06f, transition.m_interiorSource.volume, 3);

        // Moving without a new entry leaves the interior source silent.
        player.transform.position = new Vector3(-2f, 0f, 0f);
        EngineHost.Step();
        player.transform.position = new Vector3(6f, 0f, 0f);
        EngineHost.Step();
        Assert.Equal(0f, transition.m_interiorSource.volume);

        // Reset to outside, an entry gives the exterior source the whole 0.1.
        transition.OnLevelReset(AmbienceAudioTransition.AmbienceType.Exterior);
        EngineHost.SendTriggerEnter(go, body);
        EngineHost.Step();
        Assert.Equal(0.1f, transition.m_exteriorSource.volume, 3);
    }

    [Fact]
    public void ACopBumpingADoorPlaysTheWalkClipAsLoudAsTheHingeSwingsOncePerCooldown()
    {
        // The containers must be loaded before clips are added to them.
        LoadAudio();
        AudioClip walk = Clip("DoorWalk");
        Resources.Load<AudioObjectsAsset>("Audio/AudioObjectsContainer").m_doorsWalk.Add(walk);
        GameObject door = Inactive("Door");
        door.AddComponent<BoxCollider>();
        // The sign of the hinge velocity doesn't matter: a swing of 225 gives a volume of 0.75.
        door.AddComponent<HingeJoint>().velocity = -225f;
        AudioSource source = door.AddComponent<AudioSource>();
        door.AddComponent<PlayAudioOnCharacterCollision>();
        door.SetActive(true);
        GameObject cop = Inactive("Cop");
        cop.tag = UtilsGame.m_playerTag;
        cop.AddComponent<BaseCharacter>();
        EngineHost.Step();

        EngineHost.SendCollisionEnter(door, cop);
        Assert.True(source.isPlaying);
        Assert.Same(walk, source.clip);
        Assert.Equal(0.75f, source.volume, 3);

        // A second bump at once is ignored; after 0.6 s an untagged body is still ignored and a
        // tagged one plays again.
        source.Stop();
        EngineHost.SendCollisionEnter(door, cop);
        Assert.False(source.isPlaying);
        EngineHost.StepSeconds(0.6f);
        cop.tag = "Untagged";
        EngineHost.SendCollisionEnter(door, cop);
        Assert.False(source.isPlaying);
        cop.tag = UtilsGame.m_playerTag;
        EngineHost.SendCollisionEnter(door, cop);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void AnEffectPlaysARandomClipWhereItIsEachTimeItIsEnabledAndAGrenadeThroughTheExplosionPrefab()
    {
        LoadAudio();
        AudioPrefabAsset prefabs = Resources.Load<AudioPrefabAsset>("Audio/AudioPrefabAsset");
        prefabs.m_singleHitAudioSource = EngineHost.CreatePrefab("SingleHit", p => p.AddComponent<AudioSource>());
        prefabs.m_explosionHitAudioSource = EngineHost.CreatePrefab("ExplosionHit", p => p.AddComponent<AudioSource>());
        AudioEffectsAsset effects = Resources.Load<AudioEffectsAsset>("Audio/AudioEffectsContainer");
        AudioClip pickup = Clip("Pickup");
        AudioClip bang = Clip("Bang");
        effects.m_generalPickup.Add(pickup);
        effects.m_explosion.Add(bang);
        GameObject go = Inactive("PickupEffect");
        go.transform.position = new Vector3(1f, 2f, 3f);
        go.AddComponent<PlayRandomAudioOnAwake>().m_effectType = AudioEffectsAsset.EffectType.GeneralPickup;

        // Enabled twice, so two sources are spawned from the single-hit prefab, each at the
        // effect's position.
        go.SetActive(true);
        go.SetActive(false);
        go.SetActive(true);
        AudioSource[] played = System.Array.FindAll(Object.FindObjectsOfType<AudioSource>(), s => s.clip == pickup);
        Assert.Equal(2, played.Length);
        Assert.All(played, s => Assert.True(s.isPlaying && s.name.StartsWith("SingleHit") && s.transform.position == go.transform.position));
        // Each source is removed within 1.2 s of its one-second clip.
        EngineHost.StepSeconds(1.2f);
        Assert.True(played[0] == null);

        GameObject grenade = Inactive("GrenadeImpact");
        grenade.AddComponent<PlayRandomAudioOnAwake>().m_effectType = AudioEffectsAsset.EffectType.StandardGrenadeImpact;
        grenade.SetActive(true);
        // A grenade impact plays through the explosion prefab instead of the single-hit one.
        Assert.StartsWith("ExplosionHit", System.Array.Find(Object.FindObjectsOfType<AudioSource>(), s => s.clip == bang).name);
    }

    [Fact]
    public void ASoundEffectPlaysMutedWhileEffectsAreOffFollowsTheToggleAndReplaysWhenReenabled()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        // With effects off the sound still plays, only muted, so the toggle can unmute it at once.
        UtilsAudio.EnabledSoundFX = false;
        GameObject go = new GameObject("Alarm");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Clip("Alarm");
        go.AddComponent<SoundFXItem>();
        EngineHost.Step();
        Assert.True(source.isPlaying);
        Assert.True(source.mute);

        GameObject toggleGo = Inactive("SoundToggle");
        toggleGo.AddComponent<ActionSetMusicOnOff>().m_audioType = ActionSetMusicOnOff.AudioType.SoundFX;
        toggleGo.SetActive(true);
        toggleGo.GetComponent<ActionSetMusicOnOff>().Execute();
        Assert.True(UtilsAudio.EnabledSoundFX);
        Assert.False(source.mute);

        // Re-enabling the object plays its sound again.
        go.SetActive(false);
        source.Stop();
        go.SetActive(true);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void TheInGameMenuIsSwitchedOffASecondAfterTheSceneStarts()
    {
        MenuControllerVertical menu = Menu("PauseMenu", true);
        GameObject setupGo = Inactive("Setup");
        setupGo.AddComponent<InGameMenuSetup>().m_menuController = menu;
        setupGo.SetActive(true);

        // The menu is still on at 0.8 s and off by 1.2 s.
        EngineHost.StepSeconds(0.8f);
        Assert.True(menu.IsEnabled());
        EngineHost.StepSeconds(0.4f);
        Assert.False(menu.IsEnabled());
    }

    /// <summary>
    /// A one-item vertical menu with its selection and highlight markers, as a scene holds it.
    /// </summary>
    private static MenuControllerVertical Menu(string name, bool enableOnAwake)
    {
        GameObject go = Inactive(name);
        MenuControllerVertical menu = go.AddComponent<MenuControllerVertical>();
        GameMenuItem item = Button(name + "Item");
        item.m_info = item.gameObject.AddComponent<MenuItemInfo>();
        item.m_info.m_index = 0;
        menu.m_menuItems.Add(item);
        menu.m_markerSelectionInfo.m_default = new GameObject("Selected");
        menu.m_markerHighlightInfo.m_default = new GameObject("Highlighted");
        menu.m_enableOnAwake = enableOnAwake;
        go.SetActive(true);
        return menu;
    }

    /// <summary>
    /// Records the menu messages sent, as the main menu's listener receives them.
    /// </summary>
    private class MenuMessages : IMenuInputListener
    {
        /// <summary>
        /// The IDs in the order received.
        /// </summary>
        public readonly List<Enums.InputMenuMessageID> m_received = new List<Enums.InputMenuMessageID>();

        public void OnInputEvent(Enums.InputMenuMessageID ID, object parameter)
        {
            m_received.Add(ID);
        }
    }

    [Fact]
    public void ForcingBackToStartLoadsTheMainMenuWithTheMusicFadedOrInItShowsTheIntro()
    {
        EngineHost.RegisterScene("DonutStore", () => { });
        EngineHost.RegisterScene("CityMap_&_CharacterSelect_Screens", () => { });
        StartLevel("DonutStore", "DonutStore");
        MakeLoadingScreen();
        GameObject music = new GameObject("Persistent");
        music.AddComponent<AudioSource>();
        music.AddComponent<PersistentMusic>();
        EngineHost.Step();
        Action_ForceBackToStart force = new GameObject("Force").AddComponent<Action_ForceBackToStart>();

        // From a level, the music is faded and destroyed and the main menu is loaded.
        force.Execute();
        Assert.True(StepUntil(() => GameManager.IsInMainMenu() && music == null && !LoadingScreen.IsCurrentlyLoading));

        // Already in the main menu, the same action only sends Show_Intro to the menu listeners.
        MenuMessages listener = new MenuMessages();
        GameInput.RegisterMenuListener(listener);
        new GameObject("Force").AddComponent<Action_ForceBackToStart>().Execute();
        Assert.Equal(new[] { Enums.InputMenuMessageID.Show_Intro }, listener.m_received);
    }

    [Fact]
    public void CutscenePausesCountSoTheLastReleaseResumesAndOutsideACutsceneNothingCounts()
    {
        EngineHost.RegisterScene("DonutStore", () => { });
        EngineHost.RegisterScene("FinalCutscene", () => { });
        StartLevel("Casino", "FinalCutscene");
        EngineHost.Step();
        ActionPauseCutscene pause = CutscenePause(true);
        ActionPauseCutscene resume = CutscenePause(false);
        GameObject changedGo = Inactive("Changed");
        ActionPlayAudio changed = changedGo.AddComponent<ActionPlayAudio>();
        changed.m_audioSource = changedGo.AddComponent<AudioSource>();
        changed.m_audioSource.clip = Clip("PauseJingle");
        changedGo.SetActive(true);
        pause.m_OnCutscenePauseStateChanged = changed;

        // Pauses add up: two pauses need two resumes, and the jingle plays on the change.
        pause.Execute();
        pause.Execute();
        Assert.True(UtilsMenu.IsGamePaused());
        Assert.True(changed.m_audioSource.isPlaying);
        resume.Execute();
        Assert.True(UtilsMenu.IsGamePaused());
        resume.Execute();
        Assert.False(UtilsMenu.IsGamePaused());

        // Outside a cutscene scene, a cutscene pause has no effect.
        Application.LoadLevel("DonutStore");
        EngineHost.Step();
        CutscenePause(true).Execute();
        Assert.False(UtilsMenu.IsGamePaused());
    }

    private static ActionPauseCutscene CutscenePause(bool pause)
    {
        GameObject go = Inactive("CutscenePause");
        ActionPauseCutscene action = go.AddComponent<ActionPauseCutscene>();
        action.m_pauseCutscene = pause;
        go.SetActive(true);
        return action;
    }

    private static SceneManager MenuScene(string name)
    {
        GameObject go = Inactive(name);
        SceneManager scene = go.AddComponent<SceneManager>();
        scene.m_parentItem = new GameObject(name + "Items");
        go.SetActive(true);
        return scene;
    }

    [Fact]
    public void OptionsAndControlsFromThePauseMenuEachReplaceTheStageShownUntilPlayResumes()
    {
        EngineHost.RegisterScene("DonutStore", () => { });
        StartLevel("DonutStore", "DonutStore");
        new GameObject("GameInput").AddComponent<GameInput>();
        GameObject pauseGo = Inactive("PauseStage");
        StageScenePause pause = pauseGo.AddComponent<StageScenePause>();
        pause.m_background = new GameObject("PauseBackground");
        pauseGo.SetActive(true);
        GameObject settingsGo = Inactive("SettingsStage");
        StageSceneSettings settings = settingsGo.AddComponent<StageSceneSettings>();
        settings.m_settingsScene = MenuScene("Settings");
        settings.m_settingsMenuControllerShortVersion = Menu("SettingsMenu", false);
        settingsGo.SetActive(true);
        GameObject controlsGo = Inactive("ControlsStage");
        StageSceneControls controls = controlsGo.AddComponent<StageSceneControls>();
        controls.m_controlsScene = MenuScene("Controls");
        GameObject controlMenusGo = Inactive("ControlMenus");
        controls.m_desktopControlMenuManager = controlMenusGo.AddComponent<MenusManager>();
        controls.m_desktopControlMenuManager.m_controllers.Add(Menu("ControlsMenu", false));
        controlMenusGo.SetActive(true);
        controls.m_closeButton = Button("Close");
        controlsGo.SetActive(true);
        GameObject menusGo = Inactive("InGameMenus");
        InGameMenusManager menus = menusGo.AddComponent<InGameMenusManager>();
        menus.m_pauseCamera = new GameObject("PauseCamera").AddComponent<Camera>();
        menus.m_background = new GameObject("Background");
        ActionPauseGame pauseAction = menusGo.AddComponent<ActionPauseGame>();
        pauseAction.m_checkPauseButtonInUpdate = false;
        ActionShowOptionsMenu options = menusGo.AddComponent<ActionShowOptionsMenu>();
        ActionShowControlsMenu showControls = menusGo.AddComponent<ActionShowControlsMenu>();
        menusGo.SetActive(true);
        // One step lets Start run on every stage before the pause.
        EngineHost.Step();
        pauseAction.PauseGame(true);
        Assert.True(pause.m_background.activeSelf);

        // Each menu replaces the stage shown before it; the pause camera stays on.
        options.Execute();
        Assert.False(pause.m_background.activeSelf);
        Assert.True(settings.m_settingsScene.m_parentItem.activeSelf);
        Assert.True(settings.m_settingsMenuControllerShortVersion.IsEnabled());
        Assert.True(menus.m_pauseCamera.enabled);

        showControls.Execute();
        Assert.False(settings.m_settingsScene.m_parentItem.activeSelf);
        Assert.False(settings.m_settingsMenuControllerShortVersion.IsEnabled());
        Assert.True(controls.m_controlsScene.m_parentItem.activeSelf);
        Assert.True(controls.m_desktopControlMenuManager.m_enabled);

        // Resuming hides whichever stage is shown and turns the pause camera off.
        pauseAction.PauseGame(false);
        Assert.False(controls.m_controlsScene.m_parentItem.activeSelf);
        Assert.False(controls.m_desktopControlMenuManager.m_enabled);
        Assert.False(menus.IsShowingMenus);
        Assert.False(menus.m_pauseCamera.enabled);
    }

    [Fact]
    public void ResultsShowTheLevelsDestructionAndItsTimeInWholeMinutesAndSeconds()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        GameManager.CurrentLevel = "DonutStore";
        GameManager.CurrentlyPlayingLevel = "DonutStore";
        // 119.7 s is shown as 1:59: seconds are cut to whole numbers, not rounded up to 2:00.
        ScoreManager.SetLevelTime(119.7f);
        // 1 destroyed with no destructibles listed, giving a percentage between 1 and 99.
        ScoreManager.SetLevelDestruction(1, new DestructibleMeshSwap[0], new FracturedObject[0]);
        ScoreManager.OnPartLevelEnded();
        int destruction = ScoreManager.GetTotalDestructionPercentage("DonutStore");
        Assert.InRange(destruction, 1, 99);

        // [n] in the text is replaced with the destruction percentage.
        ScoreScreen screen = MakeScoreScreen(s => s.m_textDestructionPercentage.GetComponent<TextMesh>().text = "[n]%");

        Assert.Equal(destruction + "%", screen.m_textDestructionPercentage.GetComponent<TextMesh>().text);
        Assert.Equal("1:59", screen.m_textTime.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void ShotsSpawnTheirMaterialsDecalFromAPoolThatReusesADecalOnceItHasGone()
    {
        GameObject prefab = EngineHost.CreatePrefab("Shattered", p => p.AddComponent<DeativatePoolItemAfterTime>().m_delay = 1f);
        Resources.Load<DecalEffectsAsset>("Effects/EffectsDecalContainer").m_glassShattered.Add(prefab);
        Vector3 first = new Vector3(1f, 1f, 0f);

        // The glass decal comes from a pool of one and is placed at the impact point.
        UtilsWeapon.SpawnEffectOnFiredImpact(Enums.MaterialType.Glass, 1, first, Quaternion.identity);
        GameObject decal = Assert.Single(Object.FindObjectsOfType<DeativatePoolItemAfterTime>()).gameObject;
        Assert.Equal(first, decal.transform.position);
        // Fabric has no decal registered, and a second glass shot finds the one decal still in
        // use, so no new decal is spawned.
        UtilsWeapon.SpawnEffectOnFiredImpact(Enums.MaterialType.Fabric, 1, Vector3.zero, Quaternion.identity);
        UtilsWeapon.SpawnEffectOnFiredImpact(Enums.MaterialType.Glass, 1, Vector3.zero, Quaternion.identity);
        Assert.Single(Object.FindObjectsOfType<DeativatePoolItemAfterTime>());

        // The decal switches itself off after 1 s; the next glass shot reuses it at the new point.
        EngineHost.StepSeconds(1.1f);
        Assert.False(decal.activeSelf);
        UtilsWeapon.SpawnEffectOnFiredImpact(Enums.MaterialType.Glass, 1, Vector3.one, Quaternion.identity);
        Assert.True(decal.activeSelf);
        Assert.Equal(Vector3.one, decal.transform.position);
    }

    [Fact]
    public void ATutorialPickupStageShowsItsPickupOnlyWhileActiveAndHandsItToTheSecondCop()
    {
        // The pickup's renderers follow whether the stage is active.
        GameManager.CurrentLevel = "Tutorial";
        GameObject pickupGo = Inactive("Shotgun", new GameObject("ShotgunPickup").transform);
        pickupGo.AddComponent<BoxCollider>().isTrigger = true;
        WeaponPickup pickup = pickupGo.AddComponent<WeaponPickup>();
        pickup.m_weaponType = Enums.WeaponTypes.Shotgun;
        pickup.m_animator = pickupGo.AddComponent<Animator>();
        MeshRenderer mesh = pickupGo.AddComponent<MeshRenderer>();
        pickup.m_meshRenderers.Add(mesh);
        pickupGo.SetActive(true);
        GameObject stageGo = Inactive("PickUpTheShotgun");
        StagePickup stage = stageGo.AddComponent<StagePickup>();
        stage.m_pickup = pickup;
        stageGo.SetActive(true);

        stage.SetStageActive(false);
        Assert.False(mesh.enabled);
        stage.SetStageActive(true);
        Assert.True(mesh.enabled);
        // In the tutorial, an active pickup stage hands the weapon to the second cop.
        Assert.Equal(Enums.CharacterID.Two, PlayerManager.TutorialPlayerID);

        PlayerManager.TutorialPlayerID = Enums.CharacterID.One;
        // Outside the tutorial the player ID is left unchanged.
        GameManager.CurrentLevel = "DonutStore";
        stage.SetStageActive(true);
        Assert.Equal(Enums.CharacterID.One, PlayerManager.TutorialPlayerID);
    }

    [Fact]
    public void GatherDestructiblesInfoReportsEachFurniturePrefabsMaterialsAndHealth()
    {
        GameObject chair = EngineHost.CreatePrefab("Chair", root =>
        {
            root.AddComponent<BoxCollider>();
            DestructibleMeshSwap destructible = root.AddComponent<DestructibleMeshSwap>();
            destructible.m_loopingAudioSource = root.AddComponent<AudioSource>();
            destructible.m_singleAudioSource = root.AddComponent<AudioSource>();
            // Listed out of health order; the total health 160 is 100 + 60, and the wreck's 0 adds
            // nothing.
            destructible.m_meshes = new List<DestructibleMeshInfo>
            {
                new DestructibleMeshInfo { m_health = 0f, m_mesh = new GameObject("Wreck") },
                new DestructibleMeshInfo { m_health = 100f, m_mesh = new GameObject("Intact") },
                new DestructibleMeshInfo { m_health = 60f, m_mesh = new GameObject("Damaged") },
            };
            // The report lists the first stage's materials, Wood then Glass.
            destructible.m_materialTypesPerStage = new List<DestructibleEffectStage>
            {
                new DestructibleEffectStage { m_materials = new List<Enums.MaterialType> { Enums.MaterialType.Wood, Enums.MaterialType.Glass } },
                new DestructibleEffectStage { m_materials = new List<Enums.MaterialType> { Enums.MaterialType.Wood } },
            };
            foreach (DestructibleMeshInfo mesh in destructible.m_meshes)
            {
                mesh.m_mesh.transform.parent = root.transform;
            }
        });
        EngineHost.AddResource("Destructibles/Furniture/Chair", chair);
        string folder = System.IO.Directory.GetCurrentDirectory();
        // Reports from earlier runs are deleted so exactly one is found afterwards.
        foreach (string old in System.IO.Directory.GetFiles(folder, "C:*_DEBUG.txt"))
        {
            System.IO.File.Delete(old);
        }

        new GameObject("Tool").AddComponent<GatherDestructiblesInfo>();
        EngineHost.Step();

        // The tool writes to a fixed Windows path, which is a file of that name here.
        string[] reports = System.IO.Directory.GetFiles(folder, "C:*_DEBUG.txt");
        Assert.Single(reports);
        string report = System.IO.File.ReadAllText(reports[0]);
        // Deleted after reading so the next run starts with none.
        System.IO.File.Delete(reports[0]);
        Assert.Contains("ID: Generic", report);
        Assert.Contains("ANIMATION - FALSE", report);
        Assert.Contains("MATERIALS\r\nWood\r\nGlass\r\nTOTAL HEALTH 160".Replace("\r\n", System.Environment.NewLine), report);
    }
}
