/*
 * Builds the results screen after a level. Awake resets the rescue timer, enables input and the
 * cursor, finds every ScoreTextEntry in the scene and checks references. It then decides which
 * menu buttons show: the next-mission button is hidden for optional levels or the last unlocked
 * level, and relabelled for the final level. Afterwards it shows the difficulty icon and calls
 * SetScore, which awards XP, triggers the chief's grade animation, fills in the texts and starts
 * the count-ups. Finally it checks achievements, records completion in the current difficulty,
 * requests a save and stores the last played level.
 */
using UnityEngine;

public class ScoreScreen : MonoBehaviour
{
    public LocalisedText m_textGrade;
    public LocalisedText m_textXP;
    public LocalisedText m_textDestructionPercentage;
    public LocalisedText m_textTime;
    public Animator m_chiefAnimator;
    public GameMenuItem m_nextMissionButton;
    public GameMenuItem m_mainMenuButton;
    public MeshRenderer m_difficultyModeIcon;
    public MenuController m_menuController;
    /// <summary>
    /// Duration in seconds handed to each ScoreTextEntry count-up. CountTo uses it as its timer
    /// limit.
    /// </summary>
    public float m_countSpeed = 1.0f;

    /// <summary>
    /// Animator trigger hashes, one per grade, computed once so SetScore can pass ints to
    /// SetTrigger.
    /// </summary>
    private static readonly int m_aVar = Animator.StringToHash("A");
    private static readonly int m_bVar = Animator.StringToHash("B");
    private static readonly int m_cVar = Animator.StringToHash("C");
    private static readonly int m_dVar = Animator.StringToHash("D");

    /// <summary>
    /// Set when the next-mission button is hidden. It later decides whether the main-menu button
    /// gets the highlight.
    /// </summary>
    private bool m_optionalLevel;
    private bool m_lastLevel;

    private System.Collections.Generic.List<ScoreTextEntry> m_scoreTextItems;

    private void Awake()
    {
        StageRescueUnderTime.ResetTime();

        GameInput.Enabled = true;

        GameCursor.SetCursorType(Enums.CursorType.Normal);
        GameCursor.SetEnabled(true);

        // Collected before SetScore runs further down, since SetScore iterates this list.
        m_scoreTextItems = new System.Collections.Generic.List<ScoreTextEntry>(FindObjectsOfType<ScoreTextEntry>());
		if (m_scoreTextItems.Count == 0)
		{
			UtilsErrors.ThrowError(GetType().Name, "Failed to find ScoreTextEntry items.", name);
		}

        if (m_textGrade == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Grade text mesh reference", name); }

        if (m_chiefAnimator == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Animator component for chief character", name); }

        if (m_menuController == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Menu Controller", name); }

        if (m_nextMissionButton == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Next Mission button" ,name); }
        else
        {
            LevelInfo levelInfo = UtilsGame.GetLevelInfo(GameManager.CurrentLevel);
            if (levelInfo != null)
            {
                // When a last unlocked level is set, this branch replaces the m_optional and
                // last-level checks entirely. The button is hidden only if this level is that one.
                if (EarlyAccessSteam.LastUnlockedLevel != Enums.Levels.None)
                {
                    // Have any optional levels beaten if this level matches, so don't display the Next Mission button
                    if (levelInfo.m_level == EarlyAccessSteam.LastUnlockedLevel)
                    {
                        m_optionalLevel = true;
                        HideNextMissionButton();
                    }
                }
                else if (levelInfo.m_optional)
                {
                    // hide the next mission button
                    m_optionalLevel = true;

                    HideNextMissionButton();
                }
                // Loops around at the end to leaderboards screen
                else if (UtilsGame.IsAtLastLevel())
                {
                    // On the final level the next button is relabelled to lead to the leaderboard,
                    // the main-menu button is hidden, and the next button receives the highlight.
                    m_lastLevel = true;
                    m_nextMissionButton.SetText("LEADERBOARD_CONTROLS_NEXT_LEADERBOARD");
                    HideMainMenuButton();
                    if (m_nextMissionButton.m_info != null)
                    {
                        m_menuController.HighlightIndex(m_nextMissionButton.m_info.m_index);
                    }
                }
            }
        }

        if (m_mainMenuButton == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Main Menu button", name); }
        else
        {
            // If showing optional results, highlight main menu button instead
            if (m_optionalLevel && m_menuController != null && m_mainMenuButton.m_info != null && !UtilsGame.IsAtLastLevel())
            {
                m_menuController.HighlightIndex(m_mainMenuButton.m_info.m_index);
            }
        }

        if (m_textXP == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "XP text mesh reference", name); }

        if (m_textDestructionPercentage == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Destruction Percentage text mesh reference", name);}

        if (m_textTime == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Time text mesh reference", name); }

        if (m_difficultyModeIcon == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Difficulty Mode Mesh Renderer", name);
        }
        else
        {
            DifficultyModeAsset difficultyModeAsset = UtilsEffects.GetDifficultyModeAsset(GameManager.CurrentDifficultyMode);
            // A missing asset or a missing detailed material both leave icon null, which hides the
            // icon object.
            Material icon = difficultyModeAsset == null ? null : difficultyModeAsset.m_detailed;

            if (icon == null)
            {
                m_difficultyModeIcon.gameObject.SetActive(false);
            }
            else
            {
                m_difficultyModeIcon.material = icon;
            }
        }

        SetScore();

        ScoreManager.CheckAchievementsOnLevelCompleted(GameManager.CurrentLevel);

        SetCompletedInDifficultyMode();
        UtilsGame.CheckCompletedMissionsAchievement();

        // Requested after XP, achievements and level attributes have been updated, so the save
        // includes them.
        SaveLoadManager.RequestSave();

        GameManager.LastPlayedLevel = UtilsGame.GetLevelInfo(GameManager.CurrentLevel);

    }

    private void Start()
    {
    }

    private void HideNextMissionButton()
    {
        if (m_nextMissionButton != null)
        {
            if (m_nextMissionButton.transform.parent != null)
            {
                // The button's parent object is deactivated as well as the button, so its whole
                // container disappears.
                m_nextMissionButton.transform.parent.gameObject.SetActive(false);
            }
            m_nextMissionButton.SetVisible(false);
        }
    }

    private void HideMainMenuButton()
    {
        if (m_mainMenuButton != null)
        {
            if (m_mainMenuButton.transform.parent != null)
            {
                m_mainMenuButton.transform.parent.gameObject.SetActive(false);
            }
            m_mainMenuButton.SetVisible(false);
        }
    }

    private void Update()
    {
        if (!SaveLoadManager.AutoSaveIconIsActive())
        {
        }
    }

    private void SetCompletedInDifficultyMode()
    {
        LevelInfo levelInfo = UtilsGame.GetLevelInfo(GameManager.CurrentLevel);
        if (levelInfo == null)
        {
            return;
        }

        GameLevelAttributes levelAttributes = new GameLevelAttributes();
        levelAttributes.m_levelId = levelInfo.m_level;
        // Only the level id and the current difficulty's completed flag are filled in before the
        // attributes are passed to SaveLoad.
        levelAttributes.SetCompletedInDifficulty(GameManager.CurrentDifficultyMode, true);

        SaveLoad.SetLevelAttributes(levelAttributes);
    }

    private void SetScore()
    {
        // Pass Grade back to chief
        Enums.ScoreGrade grade = ScoreManager.GetGradeForLevel(GameManager.CurrentLevel);
        // Despite the name, this holds one of the trigger hashes above, not an index.
        int animTriggerIndex = -1;
        int xpAmount = 0;
        string text = "RESULTS_GRADE_D";

        // Grade to XP: A gives 4, B gives 3, C gives 2, and D or any other value gives 1. Each
        // grade also picks its animator trigger and localisation key.
        switch (grade)
        {
            case Enums.ScoreGrade.A:
                animTriggerIndex = m_aVar;
                xpAmount = 4;
                text = "RESULTS_GRADE_A";
                break;
            case Enums.ScoreGrade.B:
                animTriggerIndex = m_bVar;
                xpAmount = 3;
                text = "RESULTS_GRADE_B";
                break;
            case Enums.ScoreGrade.C:
                animTriggerIndex = m_cVar;
                xpAmount = 2;
                text = "RESULTS_GRADE_C";
                break;
            case Enums.ScoreGrade.D:
            default:
                animTriggerIndex = m_dVar;
                xpAmount = 1;
                text = "RESULTS_GRADE_D";
                break;
        }
        SaveLoad.AddXP(xpAmount);

        if (m_chiefAnimator != null) { m_chiefAnimator.SetTrigger(animTriggerIndex); }

        if (m_textGrade != null) { m_textGrade.FormatText(text); }

        if (m_textXP != null) { m_textXP.FormatText(xpAmount); }

        if (m_textDestructionPercentage != null)
        {
            int totalPercentage = ScoreManager.GetTotalDestructionPercentage(GameManager.CurrentLevel);
            m_textDestructionPercentage.FormatText(totalPercentage);
        }

        if (m_textTime != null)
        {
            float time = ScoreManager.GetTotalTime(GameManager.CurrentLevel);

            // Minutes, then seconds padded to two digits. For example, 125.7 seconds gives
            // Floor(2.095) = 2 and Floor(5.7) = 5, shown as "2:05".
            string display_value = string.Format("{0:0}:{1:00}",
                Mathf.Floor(time / 60f),
                Mathf.Floor(time % 60));
            m_textTime.FormatText(display_value);

        }

        //--- COUNT UP SCORE STATS
        string level = GameManager.CurrentLevel;
        // With no current level, the count-ups, score reporting and stats upload below are all
        // skipped.
        if (string.IsNullOrEmpty(level))
        {
            return;
        }
        for (int i = 0; i < m_scoreTextItems.Count; ++i)
        {
            ScoreTextEntry entry = m_scoreTextItems[i];
            if (entry == null)
            {
                continue;
            }

            // Each entry's target is the level score for its own m_scoreType.
            int maxValue = ScoreManager.GetTotalLevelScore(level, entry.m_scoreType);

            entry.ShowCountUp(maxValue, m_countSpeed);

            // Only the Total entry's value is reported to StatsManager, keyed by the level's enum
            // value.
            if (entry.m_scoreType == Enums.ScoreType.Total)
            {
                LevelInfo levelInfo = UtilsGame.GetLevelInfo(level);
                StatsManager.OnSendScore(levelInfo.m_level, maxValue);
            }
        }

        //--- STEAM UPLOAD SCORE
        var steamService = OnlineService.ActiveInstance;
        // Uploads stats only when an online service instance and its stats object exist.
        if (steamService != null && steamService.Stats != null)
        {
            steamService.Stats.UploadStats();
        }
    }

#region Platform
    /// <summary>
    /// Because of the Conditional attribute, calls to this method are dropped unless UNITY_PS4 is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_PS4")]
    private void Platform_PS4_Start()
    {

    }

    /// <summary>
    /// Same as above: calls are kept only when UNITY_PS4 is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_PS4")]
    private void Platform_PS4_Update()
    {

    }
#endregion
}
