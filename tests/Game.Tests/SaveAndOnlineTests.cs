using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveAndOnlineTests : TestWorld, IDisposable
{
    private static readonly string s_saveFolder = Path.Combine(Path.GetDirectoryName(typeof(SaveLoad).Assembly.Location), "Save");

    public SaveAndOnlineTests()
    {
        ClearSaveFolder();
        Steamworks.SteamUserStats.ResetForTests();
    }

    public new void Dispose()
    {
        base.Dispose();
        ClearSaveFolder();
    }

    [Fact]
    public void ProgressAndSettingsAreSavedAndLoadedBackAtTheNextStart()
    {
        StartOnline();
        StartSaveServices();
        SignInAndLoad();
        Assert.True(UtilsAudio.EnabledMusic);

        SaveLoad.AddXP(250);
        SaveLoad.GetPlayerAttributes("Murphy").m_healthLevel = 4;
        SaveLoad.GetPlayerAttributes("Murphy").m_weaponLevels.Find(w => w.WeaponType == Enums.WeaponTypes.Shotgun).m_isOwned = true;
        GameLevelAttributes bauhaus = new GameLevelAttributes();
        bauhaus.m_levelId = Enums.Levels.Bauhaus;
        bauhaus.SetCompletedInDifficulty(Enums.DifficultyModes.Hardcore, true);
        SaveLoad.SetLevelAttributes(bauhaus);
        StatsManager.OnSendScore(Enums.Levels.Bauhaus, 1200);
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
        SaveLoad.SaveUsingController(true);
        SaveAndWait();

        // The next start: the data goes, the statics are changed, and the save is loaded again.
        SaveLoadManager.OnQuitGame_SaveData();
        Assert.False(SaveLoad.HasValidSaveData());
        UtilsAudio.EnabledMusic = true;
        UtilsCamera.m_minimapOnScreen = false;
        SignInAndLoad();

        Assert.Equal(250, SaveLoad.GetXP());
        Assert.Equal(4, SaveLoad.GetPlayerAttributes("Murphy").m_healthLevel);
        Assert.True(SaveLoad.GetPlayerAttributes("Murphy").m_weaponLevels.Find(w => w.WeaponType == Enums.WeaponTypes.Shotgun).m_isOwned);
        Assert.True(SaveLoad.GetLevelAttributes(Enums.Levels.Bauhaus).GetCompletedInDifficulty(Enums.DifficultyModes.Hardcore));
        Assert.False(SaveLoad.GetLevelAttributes(Enums.Levels.Bauhaus).GetCompletedInDifficulty(Enums.DifficultyModes.Normal));
        LeaderboardEntry best = SaveLoad.GetLocalLeaderboard(LeaderboardID.Bauhaus)[0];
        Assert.Equal(1200, best.m_score);
        Assert.Equal(1, best.m_rank);
        Assert.False(UtilsAudio.EnabledMusic);
        Assert.False(UtilsAudio.EnabledSoundFX);
        Assert.True(UtilsAudio.EnabledSubtitles);
        Assert.True(UtilsCamera.m_minimapOnScreen);
        Assert.True(SaveLoad.IsUsingController());
    }

    [Fact]
    public void TheResetPutsTheDefaultsBackAndSavesThem()
    {
        StartSaveServices();
        SignInAndLoad();
        SaveLoad.AddXP(300);
        SaveLoad.SaveUsingController(true);
        StepUntil(() => SaveLoad.CurrentState == SaveLoad.State.User_Ready);
        Assert.True(File.Exists(SaveFile()));

        new GameObject("Reset").AddComponent<ActionResetSavedGame>().Execute();
        Assert.Equal(SaveLoad.State.User_Save_Requested, SaveLoad.CurrentState);
        Assert.Equal(0, SaveLoad.GetXP());
        Assert.False(SaveLoad.IsUsingController());
        SaveAndWait();

        SaveLoadManager.OnQuitGame_SaveData();
        SignInAndLoad();
        Assert.Equal(0, SaveLoad.GetXP());
        Assert.Equal(1, SaveLoad.GetPlayerAttributes("Murphy").m_healthLevel);
    }

    [Fact]
    public void AScoreSentThroughStatsManagerIsMergedLocallyAndTheBoardKeepsTheBest()
    {
        OnlineService online = StartOnline();
        StartSaveServices();
        SignInAndLoad();

        StatsManager.OnSendScore(Enums.Levels.Casino, 900);
        Assert.True(StepUntil(() => online.Leaderboards.GetState() == LeaderboardState.LEADERBOARD_READY, 10));
        StatsManager.OnSendScore(Enums.Levels.Casino, 500);
        Assert.True(StepUntil(() => online.Leaderboards.GetState() == LeaderboardState.LEADERBOARD_READY, 10));

        Assert.True(online.Leaderboards.RetrieveScores(LeaderboardID.Casino, LeaderboardDownloadType.Global, 1, 10));
        Assert.True(StepUntil(() => online.Leaderboards.GetState() == LeaderboardState.LEADERBOARD_READY, 10));
        ArrayList scores = online.Leaderboards.GetScores();
        Assert.Single(scores);
        LeaderboardEntry entry = (LeaderboardEntry)scores[0];
        Assert.Equal(900, entry.m_score);
        Assert.Equal(1, entry.m_rank);
        Assert.Equal("Player", entry.m_playerName);
        Assert.Equal(1, online.Leaderboards.GetTotalNumberOfScoresInRemoteLeaderboard());

        List<LeaderboardEntry> local = SaveLoad.GetLocalLeaderboard(LeaderboardID.Casino);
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

        StatsManager.OnLevelCompletedWithAllCriminalsArrested();
        StatsManager.OnLevelCompletedWithAllCriminalsArrested();
        EngineHost.Step(3);

        Assert.True(online.Achievements.IsAchievementUnlocked(ClientAchievements.ACH_ALL_ARRESTS));
        Assert.False(online.Achievements.IsAchievementUnlocked(ClientAchievements.ACH_NO_HITS));
        Assert.Single(EngineHost.Log.FindAll(line => line.Contains("Stored achievements.")));
        bool achieved;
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
        EngineHost.Step();
        Assert.False(GameInput.Enabled);
        EngineHost.Step();
        Assert.True(GameInput.Enabled);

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

    private static OnlineService StartOnline()
    {
        OnlineService online = new GameObject("Online").AddComponent<OnlineService>();
        EngineHost.Step();
        return online;
    }

    private static void StartSaveServices()
    {
        new GameObject("UserService").AddComponent<UserService>();
        new GameObject("ConsoleUtilsService").AddComponent<ConsoleUtilsService>();
        GameObject go = Inactive("SaveLoadManager");
        SaveLoadManager manager = go.AddComponent<SaveLoadManager>();
        manager.m_SavingUI = new GameObject("SavingUI");
        GameObject text = new GameObject("SavingText");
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

    private static string SaveFile()
    {
        string[] files = Directory.GetFiles(s_saveFolder);
        return files.Length == 1 ? files[0] : "";
    }

    private static void ClearSaveFolder()
    {
        if (Directory.Exists(s_saveFolder))
        {
            foreach (string file in Directory.GetFiles(s_saveFolder))
            {
                File.Delete(file);
            }
        }
    }
}
