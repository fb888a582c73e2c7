using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static SceneBuilders;

/// <summary>
/// Each test starts with an empty save folder and reset Steam user stats, and ends with the game
/// language back on english and the folder emptied again.
/// </summary>
public class SaveAndOnlineTests : TestWorld, IDisposable
{
    /// <summary>
    /// The folder sits next to the assembly that holds SaveLoad, so the tests read and write the
    /// same files the game does.
    /// </summary>
    private static readonly string s_saveFolder = Path.Combine(Path.GetDirectoryName(typeof(SaveLoad).Assembly.Location), "Save");

    public SaveAndOnlineTests()
    {
        ClearSaveFolder();
        Steamworks.SteamUserStats.ResetForTests();
    }

    /// <summary>
    /// Because this class lists IDisposable again, xUnit's Dispose call reaches this method, which
    /// hides the base one and so must call it first.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        // One test changes the language and never sets it back, so it is reset here for the tests
        // that follow.
        Steamworks.SteamApps.GameLanguage = "english";
        ClearSaveFolder();
    }

    [Fact]
    public void ProgressAndSettingsAreSavedAndLoadedBackAtTheNextStart()
    {
        StartOnline();
        StartSaveServices();
        SignInAndLoad();
        // Music is on after a first load with no save, so the toggle below turns it off and the
        // check at the end shows that "off" was stored.
        Assert.True(UtilsAudio.EnabledMusic);

        SaveLoad.AddXP(250);
        SaveLoad.GetPlayerAttributes("Murphy").m_healthLevel = 4;
        SaveLoad.GetPlayerAttributes("Murphy").m_weaponLevels.Find(w => w.WeaponType == Enums.WeaponTypes.Shotgun).m_isOwned = true;
        GameLevelAttributes bauhaus = new GameLevelAttributes();
        bauhaus.m_levelId = Enums.Levels.Bauhaus;
        bauhaus.SetCompletedInDifficulty(Enums.DifficultyModes.Hardcore, true);
        SaveLoad.SetLevelAttributes(bauhaus);
        StatsManager.OnSendScore(Enums.Levels.Bauhaus, 1200);
        // The audio type is set while the object is inactive, so the action's start-up code
        // already sees it.
        Action<ActionSetMusicOnOff.AudioType> toggleAudio = type =>
        {
            GameObject go = Inactive("Toggle" + type);
            go.AddComponent<ActionSetMusicOnOff>().m_audioType = type;
            go.SetActive(true);
            go.GetComponent<ActionSetMusicOnOff>().Execute();
        };
        toggleAudio(ActionSetMusicOnOff.AudioType.Music);
        toggleAudio(ActionSetMusicOnOff.AudioType.SoundFX);
        new GameObject("Subtitles").AddComponent<ActionToggleSubtitles>().Execute();
        MinimapOption().Execute();
        // Turned on here so that IsUsingController reading true after the reload shows the choice
        // came from the file.
        SaveLoad.SaveUsingController(true);
        SaveAndWait();

        // The next start: the data goes, the statics are changed, and the save is loaded again.
        SaveLoadManager.OnQuitGame_SaveData();
        // Quitting drops the loaded data, so nothing loaded before this point is left in memory.
        Assert.False(SaveLoad.HasValidSaveData());
        // Both statics are set to the opposite of what was saved, so the asserts below pass only
        // if the load puts them back.
        UtilsAudio.EnabledMusic = true;
        UtilsCamera.m_minimapOnScreen = false;
        SignInAndLoad();

        Assert.Equal(250, SaveLoad.GetXP());
        Assert.Equal(4, SaveLoad.GetPlayerAttributes("Murphy").m_healthLevel);
        Assert.True(SaveLoad.GetPlayerAttributes("Murphy").m_weaponLevels.Find(w => w.WeaponType == Enums.WeaponTypes.Shotgun).m_isOwned);
        Assert.True(SaveLoad.GetLevelAttributes(Enums.Levels.Bauhaus).GetCompletedInDifficulty(Enums.DifficultyModes.Hardcore));
        // Only the difficulty that was marked is stored: Normal stays uncompleted.
        Assert.False(SaveLoad.GetLevelAttributes(Enums.Levels.Bauhaus).GetCompletedInDifficulty(Enums.DifficultyModes.Normal));
        LeaderboardEntry best = SaveLoad.GetLocalLeaderboard(LeaderboardID.Bauhaus)[0];
        Assert.Equal(1200, best.m_score);
        Assert.Equal(1, best.m_rank);
        Assert.False(UtilsAudio.EnabledMusic);
        Assert.False(UtilsAudio.EnabledSoundFX);
        Assert.True(UtilsAudio.EnabledSubtitles);
        Assert.True(UtilsCamera.m_minimapOnScreen);
        Assert.True(SaveLoad.IsUsingController());

        // A save file spoilt on disk is reported as a failed load, not as loaded.
        SaveLoadManager.OnQuitGame_SaveData();
        // Every file is overwritten with three bytes, and the next sign-in must end in
        // Error_User_LoadFailed within 10 steps.
        foreach (string file in Directory.GetFiles(s_saveFolder))
        {
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        }
        UserService.SetActiveUserAndPad(UserService.GetUserIdFromPadId(0), 0);
        Assert.True(StepUntil(() => SaveLoad.CurrentState == SaveLoad.State.Error_User_LoadFailed, 10));
    }

    [Fact]
    public void TheResetPutsTheDefaultsBackAndSavesThem()
    {
        StartSaveServices();
        SignInAndLoad();
        SaveLoad.AddXP(300);
        SaveLoad.SaveUsingController(true);
        // The wait is not asserted; the File.Exists check below covers it.
        StepUntil(() => SaveLoad.CurrentState == SaveLoad.State.User_Ready);
        // SaveFile returns "" unless the folder holds exactly one file, and File.Exists("") is
        // false, so this also rejects an empty folder or several files.
        Assert.True(File.Exists(SaveFile()));

        new GameObject("Reset").AddComponent<ActionResetSavedGame>().Execute();
        // The reset does not wait for the save; it only leaves a save requested, with the defaults
        // already in memory.
        Assert.Equal(SaveLoad.State.User_Save_Requested, SaveLoad.CurrentState);
        Assert.Equal(0, SaveLoad.GetXP());
        Assert.False(SaveLoad.IsUsingController());
        SaveAndWait();

        SaveLoadManager.OnQuitGame_SaveData();
        SignInAndLoad();
        Assert.Equal(0, SaveLoad.GetXP());
        // 1 is the default health level, which shows the reset defaults themselves were written,
        // not just an empty XP.
        Assert.Equal(1, SaveLoad.GetPlayerAttributes("Murphy").m_healthLevel);
    }

    [Fact]
    public void AScoreSentThroughStatsManagerIsMergedLocallyAndTheBoardKeepsTheBest()
    {
        OnlineService online = StartOnline();
        StartSaveServices();
        SignInAndLoad();

        // The test waits for READY after each send, so the 500 upload starts only once the 900 one
        // has finished.
        StatsManager.OnSendScore(Enums.Levels.Casino, 900);
        Assert.True(StepUntil(() => online.Leaderboards.GetState() == LeaderboardState.LEADERBOARD_READY, 10));
        StatsManager.OnSendScore(Enums.Levels.Casino, 500);
        Assert.True(StepUntil(() => online.Leaderboards.GetState() == LeaderboardState.LEADERBOARD_READY, 10));

        Assert.True(online.Leaderboards.RetrieveScores(LeaderboardID.Casino, LeaderboardDownloadType.Global, 1, 10));
        Assert.True(StepUntil(() => online.Leaderboards.GetState() == LeaderboardState.LEADERBOARD_READY, 10));
        ArrayList scores = online.Leaderboards.GetScores();
        // The remote board holds one entry per user, the best score: 900 stays and 500 is dropped.
        Assert.Single(scores);
        LeaderboardEntry entry = (LeaderboardEntry)scores[0];
        Assert.Equal(900, entry.m_score);
        Assert.Equal(1, entry.m_rank);
        Assert.Equal("Player", entry.m_playerName);
        Assert.Equal(1, online.Leaderboards.GetTotalNumberOfScoresInRemoteLeaderboard());

        List<LeaderboardEntry> local = SaveLoad.GetLocalLeaderboard(LeaderboardID.Casino);
        // The local board keeps every score, best first, and pads the unused slots with -1 up to
        // k_NumberOfEntriesInLocalLeaderboard.
        Assert.Equal(new[] { 900, 500, -1 }, new[] { local[0].m_score, local[1].m_score, local[2].m_score });
        Assert.Equal(new[] { 1, 2 }, new[] { local[0].m_rank, local[1].m_rank });
        Assert.Equal(online.GetSteamId(), local[0].m_platformUserUID);
        Assert.Equal(SaveData.k_NumberOfEntriesInLocalLeaderboard, local.Count);
    }

    [Fact]
    public void AnAchievementIsUnlockedOnceAndStored()
    {
        OnlineService online = StartOnline();
        Assert.False(online.Achievements.IsAchievementUnlocked(ClientAchievements.ACH_ALL_ARRESTS));

        // Sent twice, yet the store log must appear once: an achievement already unlocked is not
        // stored again.
        StatsManager.OnLevelCompletedWithAllCriminalsArrested();
        StatsManager.OnLevelCompletedWithAllCriminalsArrested();
        // Three steps let the store callback run before the checks.
        EngineHost.Step(3);

        Assert.True(online.Achievements.IsAchievementUnlocked(ClientAchievements.ACH_ALL_ARRESTS));
        Assert.False(online.Achievements.IsAchievementUnlocked(ClientAchievements.ACH_NO_HITS));
        Assert.Single(EngineHost.Log.FindAll(line => line.Contains("Stored achievements.")));
        bool achieved;
        // Read straight from SteamUserStats, so this proves the unlock reached the store, not only
        // the service's own flag.
        Steamworks.SteamUserStats.GetAchievement("ACH_ALL_ARRESTS", out achieved);
        Assert.True(achieved);
    }

    [Fact]
    public void TheLicenceIsRefusedThoughSteamStartsAndTheUserIsLoggedOn()
    {
        OnlineService online = StartOnline();

        Assert.True(online.IsUserLoggedIn());
        Assert.NotNull(online.Stats);
        Assert.False(online.DoesUserHaveLicence());
    }

    [Fact]
    public void KillsAndArrestsAreCountedAndStored()
    {
        OnlineService online = StartOnline();
        GameManager.CurrentlyPlayingLevel = "Tutorial";

        StatsManager.OnEnemyKilled();
        StatsManager.OnEnemyKilled();
        StatsManager.OnEnemyArrested();
        // GetStatValue reads the service's count; GetStat below reads what was uploaded. Two steps
        // let the upload finish.
        online.Stats.UploadStats();
        EngineHost.Step(2);

        int kills;
        Assert.True(online.Stats.GetStatValue(StatType.STAT_KILLS, out kills));
        Assert.Equal(2, kills);
        int stored;
        Steamworks.SteamUserStats.GetStat("STAT_ARRESTS", out stored);
        Assert.Equal(1, stored);
        Assert.Contains(EngineHost.Log, line => line.Contains("Stats saved to the server successfully."));
    }

    [Fact]
    public void TheOverlayActionShowsSteamsOverlayWhichPausesGameInputUntilItCloses()
    {
        StartOnline();
        GameInput.Enabled = true;
        ActionOnlineOverlay overlay = new GameObject("Overlay").AddComponent<ActionOnlineOverlay>();
        overlay.m_dialog = OnlineService.OverlayOptions.Achievements;

        overlay.Execute();
        // Opening the overlay turns game input off in the next step; here the overlay closes one
        // step later, and input comes back on.
        EngineHost.Step();
        Assert.False(GameInput.Enabled);
        EngineHost.Step();
        Assert.True(GameInput.Enabled);

        // With m_loadScene off, game input is still on after the step that follows Execute.
        overlay.m_loadScene = false;
        overlay.Execute();
        EngineHost.Step();
        Assert.True(GameInput.Enabled);
    }

    [Fact]
    public void TheLinkActionOpensItsLink()
    {
        GameObject go = Inactive("Link");
        go.AddComponent<ActionOpenLink>().m_webLink = "https://example.com/news";
        go.SetActive(true);

        go.GetComponent<ActionOpenLink>().Execute();

        Assert.Equal(new[] { "https://example.com/news" }, EngineHost.OpenedUrls);
    }

    [Fact]
    public void TheLeaderboardsScreenShowsTheLocalBoardAndTheLevelButtonsStepThroughTheLevels()
    {
        StartOnline();
        StartSaveServices();
        SignInAndLoad();
        StatsManager.OnSendScore(Enums.Levels.DonutStore, 700);
        LeaderboardsScreen screen = BuildLeaderboardsScreen();
        // The screen needs 0.3 s to fill its rows and label.
        EngineHost.StepSeconds(0.3f);

        Assert.Equal("Donut Store", Label(screen.m_LeaderboardNameLabel));
        Assert.Equal(new[] { "1", "Player", "700" }, Row(screen, 0));
        // A board with one score leaves every row after the first disabled.
        Assert.Equal(UtilsMenu.States.Disabled, screen.m_leaderboardMenuItems[1].CurrentState);
        Assert.False(screen.m_leaderboardMessageOverlay.activeSelf);

        Click(screen.m_buttonNext);
        EngineHost.StepSeconds(0.3f);
        Assert.Equal("Bauhaus", Label(screen.m_LeaderboardNameLabel));
        Assert.Equal(UtilsMenu.States.Disabled, screen.m_leaderboardMenuItems[0].CurrentState);
        // A level with no local score hides the rows behind the message overlay.
        Assert.True(screen.m_leaderboardMessageOverlay.activeSelf);
        Assert.Equal("You have no score on this leaderboard.", Label(screen.m_messageOverlayTextObject));

        Click(screen.m_buttonPrevious);
        EngineHost.StepSeconds(0.3f);
        Assert.Equal("Donut Store", Label(screen.m_LeaderboardNameLabel));
        Assert.False(screen.m_leaderboardMessageOverlay.activeSelf);
        // Previous from Donut Store goes to Restaurant, so the level order runs Restaurant, Donut
        // Store, Bauhaus.
        Click(screen.m_buttonPrevious);
        EngineHost.StepSeconds(0.3f);
        Assert.Equal("Restaurant", Label(screen.m_LeaderboardNameLabel));
    }

    [Fact]
    public void TheGlobalAndFriendsBoardsShowTheDownloadedScoresOrSayTheyAreEmpty()
    {
        StartOnline();
        StartSaveServices();
        SignInAndLoad();
        LeaderboardsScreen screen = BuildLeaderboardsScreen();
        EngineHost.StepSeconds(0.3f);

        Click(screen.m_buttonGlobal);
        EngineHost.StepSeconds(0.5f);
        // An empty global board and an empty friends board show different messages.
        Assert.Equal("No scores yet.", Label(screen.m_messageOverlayTextObject));
        Click(screen.m_buttonFriends);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal("No friends on this leaderboard.", Label(screen.m_messageOverlayTextObject));

        Steamworks.SteamUserStats.AddOtherUsersScoreForTests("DonutStore", 42UL, 900);
        StatsManager.OnSendScore(Enums.Levels.DonutStore, 500);
        EngineHost.Step(3);
        Click(screen.m_buttonFriends);
        EngineHost.StepSeconds(0.5f);
        Assert.False(screen.m_leaderboardMessageOverlay.activeSelf);
        // User 42 is not a friend, so the friends view lists only the player, yet the rank shown
        // is the global one (2, below 42's 900).
        Assert.Equal(new[] { "2", "Player", "500" }, Row(screen, 0));
        Assert.Equal(UtilsMenu.States.Disabled, screen.m_leaderboardMenuItems[1].CurrentState);

        Click(screen.m_buttonGlobal);
        EngineHost.StepSeconds(0.5f);
        // A user whose name is not known shows as "[unknown]".
        Assert.Equal(new[] { "1", "[unknown]", "900" }, Row(screen, 0));
        Assert.Equal(new[] { "2", "Player", "500" }, Row(screen, 1));

        for (int user = 100; user < 130; user++)
        {
            // Users 100 to 109 score 2100 to 2109, above the player, and users 110 to 129 score
            // 110 to 129, below. With 42's 900 that puts 11 above the player, so the player is
            // 12th.
            Steamworks.SteamUserStats.AddOtherUsersScoreForTests("DonutStore", (ulong)user, user < 110 ? 2000 + user : user);
        }
        Click(screen.m_buttonGlobal);
        EngineHost.StepSeconds(0.5f);
        // When the player has a score, the global view opens with the player's rank in the first
        // row.
        Assert.Equal(new[] { "12", "Player", "500" }, Row(screen, 0));
    }

    [Fact]
    public void TheGlobalBoardPagesToTheTopUpDownAndBottom()
    {
        StartOnline();
        StartSaveServices();
        SignInAndLoad();
        for (int user = 1; user <= 30; user++)
        {
            // User n scores 1000 - n, so user n has rank n, from 999 down to 970. The player sends
            // no score, so the view opens at the top.
            Steamworks.SteamUserStats.AddOtherUsersScoreForTests("DonutStore", (ulong)user, 1000 - user);
        }
        LeaderboardsScreen screen = BuildLeaderboardsScreen();
        EngineHost.StepSeconds(0.3f);
        Click(screen.m_buttonGlobal);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal("1", Row(screen, 0)[0]);

        Click(screen.m_buttonDown);
        // Down moves one row with no download, so no wait is needed.
        Assert.Equal("2", Row(screen, 0)[0]);
        Click(screen.m_buttonUp);
        // A second Up at rank 1 stays at rank 1.
        Click(screen.m_buttonUp);
        Assert.Equal("1", Row(screen, 0)[0]);

        Click(screen.m_buttonBottom);
        EngineHost.StepSeconds(0.5f);
        // Bottom fills the eight rows with the last eight ranks, 23 to 30.
        Assert.Equal("23", Row(screen, 0)[0]);
        Assert.Equal(new[] { "30", "[unknown]", "970" }, Row(screen, 7));

        Click(screen.m_buttonTop);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal("1", Row(screen, 0)[0]);
    }

    [Fact]
    public void TheResetButtonResetsTheSaveAndRefreshesTheMapsLockedLevels()
    {
        StartSaveServices();
        SignInAndLoad();
        // Donut Store finished on Normal leaves the next level on the map, Bauhaus, unlocked.
        SaveLoad.GetLevelAttributes(Enums.Levels.DonutStore).SetCompletedInDifficulty(Enums.DifficultyModes.Normal, true);
        StageSceneLevels stage = BuildCityMap("DonutStore", "Bauhaus");
        EngineHost.Step();
        stage.InitialiseLevels();
        GameMenuItem bauhaus = GameObject.Find("Bauhaus").GetComponent<GameMenuItem>();
        Assert.Equal(UtilsMenu.States.Unselected, bauhaus.CurrentState);

        GameObject go = Inactive("ResetButton");
        go.AddComponent<ActionResetSavedGame>();
        go.AddComponent<ActionReloadLevelsOnSaveReset>().m_levelsStage = stage;
        // Putting the button in the Selected state runs both actions: the save is reset and the
        // stage rebuilds its level states.
        AddButton(go, 0).SetState(UtilsMenu.States.Selected);

        Assert.Equal(UtilsMenu.States.Locked, bauhaus.CurrentState);
        // After the reset the first level stays open and the one after it is locked again.
        Assert.Equal(UtilsMenu.States.Unselected, GameObject.Find("DonutStore").GetComponent<GameMenuItem>().CurrentState);
    }

    [Fact]
    public void TheDifficultyChosenStaysThroughTheLevelLoadAndScalesTheScore()
    {
        // Read before the mode is set, so this is the Normal kill score.
        int normalKillScore = UtilsGame.GetScoring(Enums.ScoreType.Kills);
        GameObject go = Inactive("Hardcore");
        go.AddComponent<ActionSetDifficultyMode>().mode = Enums.DifficultyModes.Hardcore;
        AddButton(go, 0).SetState(UtilsMenu.States.Selected);

        // The mode must outlive the level load, and in Hardcore a kill is worth twice the Normal
        // score.
        Application.LoadLevel("DonutStore");
        EngineHost.Step(2);

        Assert.Equal(Enums.DifficultyModes.Hardcore, GameManager.CurrentDifficultyMode);
        Assert.Equal(normalKillScore * 2, UtilsGame.GetScoring(Enums.ScoreType.Kills));
    }

    [Fact]
    public void TheControlsScreenShowsTheSavedLayoutAndSavesThePadChoiceOnClose()
    {
        StartSaveServices();
        SignInAndLoad();
        new GameObject("GameInput").AddComponent<GameInput>();
        GameObject controlsGo = Inactive("Controls");
        ControlsUI controls = controlsGo.AddComponent<ControlsUI>();
        controls.m_defaultControllerButton = Buttons("MouseButton")[0];
        controls.m_padControllerButton = Buttons("PadButton")[0];
        controls.m_menuManager = new GameObject("ControlsMenu").AddComponent<MenusManager>();
        controls.m_mouseDefaultText = new GameObject("MouseDefault");
        controls.m_controllerDefaultText = new GameObject("PadDefault");
        // Index 0 is the mouse layout and index 1 the pad layout; the asserts below use these
        // indexes.
        foreach (ControlsInfo.ControllerPlatform platform in new[] { ControlsInfo.ControllerPlatform.MouseKeyboard, ControlsInfo.ControllerPlatform.XboxPC })
        {
            ControlsInfo info = new GameObject(platform.ToString()).AddComponent<ControlsInfo>();
            info.m_platform = platform;
            controls.m_controlsInfo.Add(info);
        }
        controlsGo.SetActive(true);
        GameObject sceneGo = Inactive("ControlsScene");
        ControlsSceneManager scene = sceneGo.AddComponent<ControlsSceneManager>();
        scene.m_standaloneControls = controls;
        scene.m_parentItem = new GameObject("ControlsParent");
        sceneGo.SetActive(true);
        EngineHost.Step();

        scene.SetEnabled(true);
        // With no pad choice saved, the mouse layout and the mouse default text are shown.
        Assert.True(controls.m_controlsInfo[0].gameObject.activeSelf);
        Assert.False(controls.m_controlsInfo[1].gameObject.activeSelf);
        Assert.True(controls.m_mouseDefaultText.activeSelf);

        Click(controls.m_padControllerButton);
        Assert.True(controls.m_controlsInfo[1].gameObject.activeSelf);
        // Confirming the close is what saves the pad choice; picking the pad button alone only
        // switches the layout shown.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Close_Controls_Confirm, null);
        Assert.True(SaveLoad.IsUsingController());
        scene.SetEnabled(false);
        Assert.False(controls.m_controlsInfo[1].gameObject.activeSelf);

        scene.SetEnabled(true);
        // On reopening, the pad layout is shown because it was read back from the saved choice.
        Assert.True(controls.m_controlsInfo[1].gameObject.activeSelf);
        Assert.False(controls.m_controlsInfo[0].gameObject.activeSelf);
        Assert.True(controls.m_controllerDefaultText.activeSelf);
    }

    [Fact]
    public void TheLanguageFollowsSteamsGameLanguageOnceOnlineHasStarted()
    {
        Steamworks.SteamApps.GameLanguage = "german";
        // Before the online service starts, the language is English whatever Steam reports.
        Assert.Equal(OnlineService.Languages.ENGLISH, OnlineService.GetLanguage());

        StartOnline();
        Assert.Equal(OnlineService.Languages.GERMAN, OnlineService.GetLanguage());
        Steamworks.SteamApps.GameLanguage = "italian";
        // "italian" gives ENGLISH here.
        Assert.Equal(OnlineService.Languages.ENGLISH, OnlineService.GetLanguage());
    }

    private static OnlineService StartOnline()
    {
        OnlineService online = new GameObject("Online").AddComponent<OnlineService>();
        // One step lets the service's start-up code run before the test uses it.
        EngineHost.Step();
        return online;
    }

    private static void StartSaveServices()
    {
        new GameObject("UserService").AddComponent<UserService>();
        new GameObject("ConsoleUtilsService").AddComponent<ConsoleUtilsService>();
        // The manager stays inactive until its saving UI and text are set, so its start-up code
        // sees them.
        GameObject go = Inactive("SaveLoadManager");
        SaveLoadManager manager = go.AddComponent<SaveLoadManager>();
        manager.m_SavingUI = new GameObject("SavingUI");
        GameObject text = new GameObject("SavingText");
        // The TextMesh goes on before LocalisedText; Label reads the text from that TextMesh.
        text.AddComponent<TextMesh>();
        manager.m_DisplayTextObject = text.AddComponent<LocalisedText>();
        go.SetActive(true);
        EngineHost.Step();
    }

    /// <summary>
    /// What the engage screen does when the player presses: the user and pad are set, and the save
    /// loads.
    /// </summary>
    private static void SignInAndLoad()
    {
        UserService.SetActiveUserAndPad(UserService.GetUserIdFromPadId(0), 0);
        // Pad 0's user is signed in, and the load must reach User_Ready within 10 steps.
        Assert.True(StepUntil(() => SaveLoad.CurrentState == SaveLoad.State.User_Ready, 10));
        Assert.True(SaveLoadManager.ValidSaveGameDataHasBeenObtained());
    }

    private static void SaveAndWait()
    {
        SaveLoadManager.RequestSave();
        Assert.True(StepUntil(() => SaveLoad.CurrentState == SaveLoad.State.User_Ready, 10));
    }

    private static ActionSetMinimapOption MinimapOption()
    {
        GameObject go = Inactive("MinimapOption");
        GameMenuItem item = go.AddComponent<GameMenuItem>();
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        ActionSetMinimapOption option = go.AddComponent<ActionSetMinimapOption>();
        option.m_materialsToggle = new GameObject("Toggle").AddComponent<MaterialSwapHelper>();
        option.m_materialsAlwaysOn = new GameObject("AlwaysOn").AddComponent<MaterialSwapHelper>();
        go.SetActive(true);
        return option;
    }

    /// <summary>
    /// The leaderboards screen as its scene holds it: a multi-orientation menu manager over the
    /// entry rows (0), the Top/Up/Down/Bottom buttons (1), the Friends/Global/Local buttons (2) and
    /// the Previous/Next buttons (3), the name label and the two overlays.
    /// </summary>
    private static LeaderboardsScreen BuildLeaderboardsScreen()
    {
        new GameObject("GameInput").AddComponent<GameInput>();
        GameObject go = Inactive("LeaderboardsScreen");
        MenusManagerMultiOrientation menus = go.AddComponent<MenusManagerMultiOrientation>();
        LeaderboardsScreen screen = go.AddComponent<LeaderboardsScreen>();
        // Eight rows: the paging test relies on this count, with Bottom showing ranks 23 to 30.
        GameMenuItem[] rows = new GameMenuItem[8];
        for (int i = 0; i < rows.Length; i++)
        {
            GameObject row = Inactive("Row" + i);
            LeaderboardUIElement element = row.AddComponent<LeaderboardUIElement>();
            element.m_cRank = Text("Rank" + i);
            element.m_cName = Text("Name" + i);
            element.m_cScore = Text("Score" + i);
            // Each row's menu index is its position in the vertical list.
            rows[i] = AddButton(row, i);
        }
        screen.m_leaderboardMenuItems = rows;
        GameMenuItem[] navigation = Buttons("Top", "Up", "Down", "Bottom");
        GameMenuItem[] types = Buttons("Friends", "Global", "Local");
        GameMenuItem[] levels = Buttons("Previous", "Next");
        screen.m_buttonTop = navigation[0];
        screen.m_buttonUp = navigation[1];
        screen.m_buttonDown = navigation[2];
        screen.m_buttonBottom = navigation[3];
        screen.m_buttonFriends = types[0];
        screen.m_buttonGlobal = types[1];
        screen.m_buttonLocal = types[2];
        screen.m_buttonPrevious = levels[0];
        screen.m_buttonNext = levels[1];
        menus.m_controllers.Add(Controller<MenuControllerVertical>(go, 0, rows));
        menus.m_controllers.Add(Controller<MenuControllerVertical>(go, 1, navigation));
        menus.m_controllers.Add(Controller<MenuControllerHorizontal>(go, 2, types));
        menus.m_controllers.Add(Controller<MenuControllerHorizontal>(go, 3, levels));
        // One link entry per controller, left at its defaults.
        menus.m_ControllerLinkInfo = new MenusManagerMultiOrientation.MenuControllerLinkInfo[4];
        for (int i = 0; i < 4; i++)
        {
            menus.m_ControllerLinkInfo[i] = new MenusManagerMultiOrientation.MenuControllerLinkInfo();
        }
        screen.m_LeaderboardNameLabel = Text("LeaderboardName");
        screen.m_fetchingDataOverlay = new GameObject("FetchingOverlay");
        screen.m_leaderboardMessageOverlay = new GameObject("MessageOverlay");
        screen.m_messageOverlayTextObject = Text("MessageText");
        go.SetActive(true);
        return screen;
    }

    /// <summary>
    /// The city map stage with a mission button (ActionSelectLevel) for each level.
    /// </summary>
    private static StageSceneLevels BuildCityMap(params string[] levels)
    {
        foreach (string level in levels)
        {
            GameObject button = Inactive(level);
            button.AddComponent<ActionSelectLevel>().m_levelName = level;
            AddButton(button, 0);
        }
        GameObject go = Inactive("LevelsMenu");
        MenusManager menus = go.AddComponent<MenusManager>();
        menus.m_controllers.Add(Controller<MenuControllerVertical>(go, 0, Buttons("Back")));
        menus.m_controllers.Add(Controller<MenuControllerVertical>(go, 1, Buttons("Map")));
        go.SetActive(true);
        GameObject root = Inactive("CityMap");
        StageSceneLevels stage = root.AddComponent<StageSceneLevels>();
        stage.m_levelsMenuController = menus;
        stage.m_settingsButton = new GameObject("Settings").AddComponent<Animator>();
        stage.m_settingsMenuItemButton = Buttons("SettingsButton")[0];
        GameObject mover = Inactive("Mover");
        stage.m_moveWithinCityMap = mover.AddComponent<MoveOverTime>();
        stage.m_moveWithinCityMap.m_objectToMove = mover;
        mover.SetActive(true);
        stage.m_nextButton = Buttons("Next")[0];
        GameObject dialogs = Inactive("Dialogs");
        stage.m_showQuitDialogAction = dialogs.AddComponent<ActionShowDialog>();
        stage.m_leaderboardsOffLineDialog = dialogs.AddComponent<PromptDialog>();
        root.SetActive(true);
        return stage;
    }

    private static T Controller<T>(GameObject go, int index, GameMenuItem[] items) where T : MenuController
    {
        T controller = go.AddComponent<T>();
        controller.m_menuIndex = index;
        controller.m_menuItems.AddRange(items);
        return controller;
    }

    private static GameMenuItem[] Buttons(params string[] names)
    {
        GameMenuItem[] buttons = new GameMenuItem[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            buttons[i] = AddButton(Inactive(names[i]), i);
        }
        return buttons;
    }

    private static GameMenuItem AddButton(GameObject go, int index)
    {
        go.AddComponent<BoxCollider>();
        GameMenuItem item = AddGameMenuItem(go);
        item.m_info = go.AddComponent<MenuItemInfo>();
        item.m_info.m_index = index;
        go.SetActive(true);
        return item;
    }

    private static string Label(LocalisedText text)
    {
        return text.GetComponent<TextMesh>().text;
    }

    private static string[] Row(LeaderboardsScreen screen, int index)
    {
        LeaderboardUIElement row = screen.m_leaderboardMenuItems[index].GetComponent<LeaderboardUIElement>();
        return new[] { Label(row.m_cRank), Label(row.m_cName), Label(row.m_cScore) };
    }

    /// <summary>
    /// A mouse click on the button, as the engine sends it: the pointer moves onto it, then the
    /// button is released over it.
    /// </summary>
    private static void Click(GameMenuItem button)
    {
        // Each click moves the pointer 5 units along x and steps, so the frame before the press
        // sees the mouse move.
        EngineHost.MousePosition += new Vector3(5f, 0f, 0f);
        EngineHost.Step();
        EngineHost.SendMouseEnter(button.gameObject);
        EngineHost.SendMouseUp(button.gameObject);
        EngineHost.SendMouseExit(button.gameObject);
        // One step after the release lets the click's effects run before the caller asserts.
        EngineHost.Step();
    }

    private static string SaveFile()
    {
        string[] files = Directory.GetFiles(s_saveFolder);
        // Anything but exactly one file gives "".
        return files.Length == 1 ? files[0] : "";
    }

    private static void ClearSaveFolder()
    {
        // Before the first save the folder may not exist. Only the files are deleted, not the
        // folder.
        if (Directory.Exists(s_saveFolder))
        {
            foreach (string file in Directory.GetFiles(s_saveFolder))
            {
                File.Delete(file);
            }
        }
    }
}
