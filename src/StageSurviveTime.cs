/*
 * Runs a countdown of m_levelTimeInSeconds and completes the stage when it reaches zero, provided
 * a player is still alive. The timer is held until the brief screen ends, unless the brief was
 * already shown or no brief screen is assigned. On completion it updates the damage score, puts
 * the enemies manager into its end-of-level state with true, and shows the end effect.
 */
using UnityEngine;

public class StageSurviveTime : StageBase
{	
    public float m_levelTimeInSeconds = 120f;
    public LocalisedText m_timerText = null;
	public BriefScreen m_briefScreen = null;
	
	public ObjectiveCompletedEffect m_endLevelEffect = null;

	private bool m_stopTimer = false;
   
    /// <summary>
    /// Static, but every Awake resets it to the full level time.
    /// </summary>
    private static float m_currentTimeValue = 0;
    private PlayerManager m_playerManager = null;
	
	/// <summary>
	/// Returns false while the timer is still full; otherwise it returns true once the remaining
	/// time is at or below the given percentage of the total. With 120 seconds and 25, that means
	/// 30 seconds or less.
	/// </summary>
	public bool HasReachedPercentage(float percentageTime) {
		if (m_currentTimeValue == m_levelTimeInSeconds) { return false; }
		float percentValue = m_levelTimeInSeconds * (percentageTime / 100f);			
		if (m_currentTimeValue <= percentValue) {
			return true;
		}
		return false;
	}
	
    void OnDestroy()
    {
        CancelInvoke();
		if (m_briefScreen != null) { m_briefScreen.m_onBriefEnded -= HandleOnBriefEnded; }
	}
	
    void Awake()
    {
        InitialiseOnAwake();
        m_currentTimeValue = m_levelTimeInSeconds;
        m_playerManager = FindObjectOfType<PlayerManager>();
        bool hasBrief = false;
        if (m_playerManager == null) { UtilsErrors.ThrowNullRefException(this.GetType().Name, "Player Manager", name); }
		else { hasBrief = m_playerManager.HasShownBrief(); }
		if (m_timerText == null) {
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Timer Localised Text", name);
		}
        else {
            SetTime();
        }
		if (m_briefScreen == null) {			
			m_stopTimer = false;
            Debug.Log(string.Format("{0} - No brief screen assigned - {1}", this.GetType().Name, name));
            return;
		}

        if (hasBrief) {
            m_stopTimer = false;
        }
        else {
            m_stopTimer = true;
            m_briefScreen.m_onBriefEnded += HandleOnBriefEnded;
        }
    }

    void HandleOnBriefEnded() {
        m_stopTimer = false;
    }
	
	void Start() {
        SetHudActive();
	}

    void Update()
    {
		if (m_stopTimer) { return; }
		if (m_timerText == null) { return; }
        if (m_currentTimeValue <= 0)
        {
			m_stopTimer = true;            
            if(m_playerManager!=null) {
                // With no player alive, the timer stays stopped and the stage is never completed.
                if (m_playerManager.GetNoofPlayersAlive() == 0) { return; }
                m_playerManager.UpdateDamageScore();
                m_playerManager.m_enemiesManager.TriggerEndOfLevelState(true);
            }
			if(m_endLevelEffect!=null) { m_endLevelEffect.Show(); }
			TriggerCompleted();
            return;
        }
		m_currentTimeValue -= Time.deltaTime;
        m_currentTimeValue = Mathf.Clamp(m_currentTimeValue, 0f, m_levelTimeInSeconds);

        SetTime();
    }

    private void SetTime() {
        string timer = string.Format("{0}:{1:00}", ((int)m_currentTimeValue / 60), ((int)m_currentTimeValue % 60));
        m_timerText.FormatText(timer);
    }
}
