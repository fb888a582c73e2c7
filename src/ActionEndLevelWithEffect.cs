/*
 * When it is executed, this action plays the objective-completed effect and stops the player from
 * pausing. If asked, it also schedules the end of the level for after the effect has had time to
 * show. Awake looks up an optional stage manager so that manager's own objective effect can be
 * switched off first. OnDestroy cancels the timed call so it cannot fire after the object is gone.
 */
using UnityEngine;

public class ActionEndLevelWithEffect : ActionBase
{
    public ObjectiveCompletedEffect     m_completedEffect = null;
    public EndOfLevel                   m_endOfLevel = null;
    public bool                         m_loadNextLevel = false;
    public float                        m_delay = 0.0f;
    //-------------------------------------
    private LevelStages                 m_levelStagesManager = null;
    //=======================================
    public override void Execute()
    {
        // With no effect assigned, nothing happens at all, and that includes no end of level.
        if (m_completedEffect == null)
        {
            return;
        }

        if (m_levelStagesManager != null)
        {
            m_levelStagesManager.DisableObjectiveEffect();
        }

        m_completedEffect.Show();

        GameInput.UserPauseDisable();

        if (m_loadNextLevel)
        {
            // The wait is the configured delay, clamped to 0–100 seconds, plus the effect's
            // visible time. For example, m_delay 150 gives 100 + 2 = 102 seconds.
            float delay = Mathf.Clamp(m_delay, 0.0f, 100.0f) + ObjectiveCompletedEffect.m_visibleTime;
            // The method is named by string, so renaming TriggerEndOfLevel stops the level from
            // ending.
            Invoke("TriggerEndOfLevel", delay);
        }
    }
    //-------------------------------------------------------
    void OnDestroy()
    {
        CancelInvoke();
    }
    //=======================================
    void Awake()
    {
        if (m_completedEffect == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Objective Completed Effect script", name);
        }

        if (m_endOfLevel == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "End of Level script", name);
        }

        m_levelStagesManager = FindObjectOfType<LevelStages>();
    }
    //---------------------------------------
    void TriggerEndOfLevel()
    {
        if (m_endOfLevel == null)
        {
            return;
        }

        m_endOfLevel.TriggerEndOfLevel();
    }
    
}
