using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static SceneBuilders;

public class LevelFlowTests : TestWorld
{
    [Fact]
    public void EndOfEachSectionLoadsTheNextSubPartThenTheResults()
    {
        // The later sections are registered so their loads resolve. Each uses the same
        // end-of-level setup as the first.
        EngineHost.RegisterScene("ApartmentBust_Part2", BuildSection);
        EngineHost.RegisterScene("ApartmentBust_Part3", BuildSection);
        MakeLoadingScreen();
        EngineHost.BuildScene(BuildSection);
        // The first section runs with an empty SubPart.
        Play("ApartmentBust", "ApartmentBust");

        CompleteSection();
        Assert.True(StepUntilLoaded("ApartmentBust_Part2"));
        Assert.Equal("ApartmentBust_Part2", GameManager.SubPart);
        Assert.False(GameManager.IsAtLastLevelSection());

        CompleteSection();
        Assert.True(StepUntilLoaded("ApartmentBust_Part3"));
        Assert.Equal("ApartmentBust_Part3", GameManager.CurrentlyPlayingLevel);
        Assert.True(GameManager.IsAtLastLevelSection());

        CompleteSection();
        // After the last section the results scene loads. SubPart is cleared and CurrentLevel
        // still names the mission.
        Assert.True(StepUntilLoaded(UtilsGame.GetResultsSceneName()));
        Assert.True(GameManager.IsInResultsScreen());
        Assert.Equal("", GameManager.SubPart);
        Assert.Equal("ApartmentBust", GameManager.CurrentLevel);
    }

    [Fact]
    public void RestartReloadsTheSectionBeingPlayedWithARestartPenalty()
    {
        MakeLoadingScreen();
        // Restarting reloads Part2 itself. The section's kills are wiped and a -50 restart penalty
        // is recorded.
        Play("Bauhaus", "Bauhaus_Part2", "Bauhaus_Part2");
        GameObject restart = Inactive("Restart");
        ActionRestartLevel action = restart.AddComponent<ActionRestartLevel>();
        action.m_cameraType = UtilsCamera.CameraType.GameOver;
        action.m_levelAudio.Add(restart.AddComponent<AudioSource>());
        restart.SetActive(true);
        StatsManager.OnEnemyKilled();

        action.Execute();

        Assert.True(StepUntilLoaded("Bauhaus_Part2"));
        Assert.Equal("Bauhaus", GameManager.CurrentLevel);
        Assert.Equal(0, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));
        Assert.Equal(-50, ScoreManager.GetLevelScore(Enums.ScoreType.LevelRestarts));
    }

    [Fact]
    public void ReturnToFirstSectionLoadsTheMissionStartAndTheFlowAndScoresStartOver()
    {
        LoadingScreen loadingScreen = MakeLoadingScreen();
        Play("ApartmentBust", "ApartmentBust");
        StatsManager.OnEnemyKilled();
        GameManager.TriggerNextLevel(loadingScreen);
        Assert.True(StepUntilLoaded("ApartmentBust_Part2"));

        // Returning to the first section resets the level totals as well as the section. The later
        // total is only 1000 because the kill banked before the return is gone.
        GameManager.ReturnToFirstSectionOfCurrentLevel(loadingScreen);

        Assert.True(StepUntilLoaded("ApartmentBust"));
        Assert.True(GameManager.IsAtFirstLevelSection());
        Assert.Equal("", GameManager.SubPart);
        Assert.Equal(0, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));
        StatsManager.OnEnemyKilled();
        GameManager.TriggerNextLevel(loadingScreen);
        Assert.True(StepUntilLoaded("ApartmentBust_Part2"));
        Assert.Equal(1000, ScoreManager.GetTotalLevelScore("ApartmentBust", Enums.ScoreType.Kills));
    }

    [Fact]
    public void ScoreEventsChangeTheSectionScoreAndEachEndedSectionAddsToTheLevelTotals()
    {
        LoadingScreen loadingScreen = MakeLoadingScreen();
        Play("Bauhaus", "Bauhaus");

        // Worked scores: a kill gives +1000, an arrest gives +2000 and a cop death gives -25 under
        // NoofDeaths, so the total is 2000 + 2000 - 2000... correction: 2000 + 2000 - 25 = 3975.
        StatsManager.OnEnemyKilled();
        StatsManager.OnEnemyKilled();
        StatsManager.OnEnemyArrested();
        StatsManager.OnCopKilled();
        Assert.Equal(2000, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));
        Assert.Equal(2000, ScoreManager.GetLevelScore(Enums.ScoreType.Arrests));
        Assert.Equal(-25, ScoreManager.GetLevelScore(Enums.ScoreType.NoofDeaths));
        Assert.Equal(3975, ScoreManager.GetLevelScore(Enums.ScoreType.Total));

        // Ending the section adds it to the level totals and starts a fresh section score.
        GameManager.TriggerNextLevel(loadingScreen);
        StatsManager.OnCivillianKilled();
        // The section Total does not go below zero. A civilian kill of -2000 reads as 0, and -2000
        // + 2000 adds 0, so the level Total stays at 3975.
        Assert.Equal(0, ScoreManager.GetLevelScore(Enums.ScoreType.Total));
        StatsManager.OnEnemyArrested();
        GameManager.TriggerNextLevel(loadingScreen);

        Assert.Equal(2000, ScoreManager.GetTotalLevelScore("Bauhaus", Enums.ScoreType.Kills));
        Assert.Equal(4000, ScoreManager.GetTotalLevelScore("Bauhaus", Enums.ScoreType.Arrests));
        Assert.Equal(-2000, ScoreManager.GetTotalLevelScore("Bauhaus", Enums.ScoreType.CivilainsKilled));
        Assert.Equal(3975, ScoreManager.GetTotalLevelScore("Bauhaus", Enums.ScoreType.Total));
    }

    /// <summary>
    /// LevelScore counts kill events, not points: two kills give 2, and the arrest is not counted.
    /// The test reads the private field m_noofKills by name, so renaming that field breaks it.
    /// </summary>
    [Fact]
    public void EachKillEventCountsOneKill()
    {
        LevelScore score = new LevelScore();
        score.IncreaseScore(Enums.ScoreType.Kills, 1000);
        score.IncreaseScore(Enums.ScoreType.Kills, 1000);
        score.IncreaseScore(Enums.ScoreType.Arrests, 2000);

        FieldInfo kills = typeof(LevelScore).GetField("m_noofKills", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(2, (int)kills.GetValue(score));
    }

    /// <summary>
    /// Each arrest is worth 2000. On Normal, 12 arrests grade A, 8 grade B, 4 grade C and 3 grade
    /// D. An unknown level grades D. Hardcore sets a higher bar, so 11 arrests fall to B.
    /// </summary>
    [Fact]
    public void TheGradeIsTheLevelTotalAgainstItsMaximumForTheDifficulty()
    {
        Play("Bauhaus", "Bauhaus");
        Assert.Equal(Enums.ScoreGrade.A, GradeAfterArrests(12));
        Assert.Equal(Enums.ScoreGrade.B, GradeAfterArrests(8));
        Assert.Equal(Enums.ScoreGrade.C, GradeAfterArrests(4));
        Assert.Equal(Enums.ScoreGrade.D, GradeAfterArrests(3));
        Assert.Equal(Enums.ScoreGrade.D, ScoreManager.GetGradeForLevel("NoSuchLevel"));

        GameManager.CurrentDifficultyMode = Enums.DifficultyModes.Hardcore;
        Assert.Equal(Enums.ScoreGrade.A, GradeAfterArrests(12));
        Assert.Equal(Enums.ScoreGrade.B, GradeAfterArrests(11));
    }

    [Fact]
    public void RestartsKeepTheirPenaltiesAndCopDeathsAcrossRetriesOfASection()
    {
        Play("Bauhaus", "Bauhaus");
        StatsManager.OnCopKilled();
        StatsManager.OnEnemyKilled();

        // Each restart adds -50 and survives ResetLevelScore, as do cop deaths. Kills are cleared.
        ScoreManager.IncreaseLevelRestarts();
        ScoreManager.ResetLevelScore();
        ScoreManager.IncreaseLevelRestarts();
        ScoreManager.ResetLevelScore();

        Assert.Equal(-100, ScoreManager.GetLevelScore(Enums.ScoreType.LevelRestarts));
        Assert.Equal(-25, ScoreManager.GetLevelScore(Enums.ScoreType.NoofDeaths));
        Assert.Equal(0, ScoreManager.GetLevelScore(Enums.ScoreType.Kills));
    }

    [Fact]
    public void AccuracyIsAddedToTheLevelWhenASectionEnds()
    {
        Play("Bauhaus", "Bauhaus");
        StatsManager.OnBulletFired();
        StatsManager.OnBulletFired();
        StatsManager.OnBulletFired();
        StatsManager.OnEnemyDamaged();
        StatsManager.OnEnemyDamaged();

        // Accuracy is 2 hits out of 3 shots, giving 66. It is added to both Accuracy and Total
        // only when the section ends.
        ScoreManager.OnPartLevelEnded();

        Assert.Equal(66, ScoreManager.GetTotalLevelScore("Bauhaus", Enums.ScoreType.Accuracy));
        Assert.Equal(66, ScoreManager.GetTotalLevelScore("Bauhaus", Enums.ScoreType.Total));
    }

    [Fact]
    public void NextLevelWithBrokenStateLogsAndLoadsNothing()
    {
        LoadingScreen loadingScreen = MakeLoadingScreen();
        // A section past the last one and an empty level both count as the last section. Neither
        // of them, nor an unknown level, starts a load. Between them the three calls log five
        // failure lines.
        Play("Bauhaus", "Bauhaus_Part9", "Bauhaus_Part9");
        GameManager.TriggerNextLevel(loadingScreen);
        Assert.True(GameManager.IsAtLastLevelSection());

        Play("", "");
        GameManager.TriggerNextLevel(loadingScreen);
        Assert.True(GameManager.IsAtLastLevelSection());

        Play("NoSuchLevel", "NoSuchLevel");
        GameManager.TriggerNextLevel(loadingScreen);

        Assert.False(LoadingScreen.IsCurrentlyLoading);
        Assert.Equal(5, EngineHost.Log.FindAll(line => line.Contains("Failed to load next level")).Count);
    }

    /// <summary>
    /// The popup is built inactive and filled in before it is switched on, so its fields are set
    /// when it wakes.
    /// </summary>
    [Fact]
    public void HudPopsUpEachScoreEventInItsColourAndShowsTheSectionTotal()
    {
        Play("Bauhaus", "Bauhaus");
        GameObject hud = Inactive("HudScore");
        HudScoreText popup = hud.AddComponent<HudScoreText>();
        popup.m_parentText = new GameObject("Popup");
        popup.m_parentText.transform.parent = hud.transform;
        popup.m_textPopUp = Text("PopupText", popup.m_parentText.transform);
        popup.m_hudScoreText.Add(Text("Score", hud.transform));
        popup.m_positiveColour = Color.green;
        popup.m_negativeColour = Color.red;
        hud.SetActive(true);
        EngineHost.Step();

        // Each popup carries a sign, and its colour follows the sign. The section text ends at
        // 1000 + 2000 - 2000 - 25 = 975.
        Dictionary<System.Action, string> events = new Dictionary<System.Action, string>
        {
            { StatsManager.OnEnemyKilled, "+1000" },
            { StatsManager.OnEnemyArrested, "+2000" },
            { StatsManager.OnCivillianKilled, "-2000" },
            { StatsManager.OnCopKilled, "-25" },
        };
        foreach (KeyValuePair<System.Action, string> scoreEvent in events)
        {
            scoreEvent.Key();
            Assert.True(popup.m_parentText.activeSelf);
            Assert.Equal(scoreEvent.Value, popup.m_textPopUp.GetComponent<TextMesh>().text);
            Color expected = scoreEvent.Value.StartsWith("+") ? Color.green : Color.red;
            Assert.Equal(expected, popup.m_textPopUp.GetColour());
        }
        Assert.Equal("975", popup.m_hudScoreText[0].GetComponent<TextMesh>().text);

        // The popup hides by itself within 600 frames.
        Assert.True(StepUntil(() => !popup.m_parentText.activeSelf, 600));
    }

    [Fact]
    public void LevelLookupsFindEachSectionOnceAndTheMissionsLeadToTheLastCutscene()
    {
        List<string> scenes = new List<string>();
        // For a mission name, both lookups return the same object. Every sub part resolves to its
        // own scene file.
        foreach (KeyValuePair<string, List<string>> level in UtilsGame.GetLevelAndSubPartsNames())
        {
            Assert.Same(UtilsGame.GetLevelInfo(level.Key), UtilsGame.GetLevelBaseInfo(level.Key));
            foreach (string part in level.Value)
            {
                Assert.Equal(part, UtilsGame.GetLevelBaseInfo(part).m_sceneFilename);
            }
            scenes.Add(level.Key);
            scenes.AddRange(level.Value);
        }
        // No scene name appears twice, and the results and main scenes are not among the levels.
        Assert.Equal(scenes.Count, new HashSet<string>(scenes).Count);
        Assert.DoesNotContain(UtilsGame.GetResultsSceneName(), scenes);
        Assert.DoesNotContain(UtilsGame.GetMainSceneName(), scenes);

        List<string> missions = new List<string> { UtilsGame.GetTutorialSceneName() };
        // The mission chain runs from the tutorial to the last cutscene in exactly 10 scenes. The
        // cap of 20 stops the loop if the chain never reaches the cutscene. The mission just
        // before the cutscene counts as the last level.
        while (missions[missions.Count - 1] != UtilsGame.GetLastCutsceneName() && missions.Count < 20)
        {
            missions.Add(UtilsGame.GetNextLevelInfo(missions[missions.Count - 1]).m_sceneFilename);
        }
        GameManager.CurrentLevel = missions[missions.Count - 2];
        Assert.True(UtilsGame.IsAtLastLevel());
        Assert.Equal(10, missions.Count);
    }

    /// <summary>
    /// All scores are reset first so each grade stands alone. Ending the section moves the arrests
    /// into the level total that the grade reads.
    /// </summary>
    private static Enums.ScoreGrade GradeAfterArrests(int arrests)
    {
        ScoreManager.ResetAllScore();
        for (int i = 0; i < arrests; i++)
        {
            StatsManager.OnEnemyArrested();
        }
        ScoreManager.OnPartLevelEnded();
        return ScoreManager.GetGradeForLevel("Bauhaus");
    }

    /// <summary>
    /// This sets the level state without loading any scene. ResetAllScore clears both the section
    /// score and the level totals.
    /// </summary>
    private static void Play(string level, string playing, string subPart = "")
    {
        GameManager.CurrentLevel = level;
        GameManager.CurrentlyPlayingLevel = playing;
        GameManager.SubPart = subPart;
        ScoreManager.ResetAllScore();
    }

    private static void CompleteSection()
    {
        Object.FindObjectOfType<EndOfLevel>().OnLevelCompleted();
    }

    /// <summary>
    /// A load counts as finished only once the scene name matches and the loading screen has
    /// finished.
    /// </summary>
    private static bool StepUntilLoaded(string scene)
    {
        return StepUntil(() => Application.loadedLevelName == scene && !LoadingScreen.IsCurrentlyLoading);
    }

    /// <summary>
    /// A section scene's end-of-level trigger with its audio fade.
    /// </summary>
    private static void BuildSection()
    {
        GameObject end = new GameObject("EndOfLevel");
        FadeClips fade = end.AddComponent<FadeClips>();
        fade.m_audioSources = new List<AudioSource> { end.AddComponent<AudioSource>() };
        end.AddComponent<EndOfLevel>().m_fadeClips = fade;
    }

    /// <summary>
    /// Every field is filled in before the object is activated, so the loading screen finds them
    /// set when it wakes.
    /// </summary>
    private static LoadingScreen MakeLoadingScreen()
    {
        GameObject go = Inactive("LoadingScreen");
        LoadingScreen screen = go.AddComponent<LoadingScreen>();
        screen.m_loadingScene = new GameObject("Blackout");
        screen.m_loadingScene.transform.parent = go.transform;
        screen.m_hintText = Text("Hint", go.transform);
        screen.m_hintIcon = new GameObject("HintIcon").AddComponent<MeshRenderer>();
        screen.m_hintIcon.transform.parent = go.transform;
        screen.m_hudActionInput = Inactive("HudInput", go.transform).AddComponent<HudActionInput>();
        go.SetActive(true);
        return screen;
    }
}
