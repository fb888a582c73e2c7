/*
 * Drives a level's stages, either one after another or all at once, and ends the level when enough
 * completions have arrived. Awake numbers each stage, subscribes to its completion, and hides the
 * object tagged "EndOfLevel". When ordering by index it also deactivates every stage after the
 * first, and Start sets up stage 0. Each completion either advances to the next stage and shows
 * the objective effect, or, on the final completion, protects the players, clears bullets and
 * waves, and enables the end trigger at once or after m_delay. SetMissionFailed and
 * DisableObjectiveEffect are switches that other code flips to suppress the completion effects.
 */
using System.Collections.Generic;

using UnityEngine;

public class LevelStages : MonoBehaviour
{
    /// <summary>
    /// Signature for m_onSetup, which receives the stage that was just activated and set up when
    /// the level advances in index order.
    /// </summary>
    public delegate void OnSetup(StageBase stage);

    public List<StageBase> m_stages = new List<StageBase>();
    /// <summary>
    /// When true, only one stage is active at a time and each completion activates the stage at the
    /// next index.
    /// </summary>
    public bool m_orderByIndex;
    /// <summary>
    /// Chooses the final-completion path. True shows the effect and enables the trigger
    /// immediately. False disables user pause and waits m_delay seconds before TriggerAllCompleted.
    /// </summary>
    public bool m_showLastStageCompletedEffect;
    public float m_delay;
    public EndOfLevel m_endLevelScript;
    public ObjectiveCompletedEffect m_objectiveCompletedEffect;
    public ActionBase m_triggerOnComplete;
    public ObjectiveCompletedEffect m_waveClearedEffect;
    public GameObject m_actionsToRunOnEndOfLevelTriggerEnabled;

    /// <summary>
    /// Counts completion events and is compared with m_stages.Count to detect the end of the level.
    /// </summary>
    private int m_completedStages;
    private bool m_missionFailed;
    private bool m_canDisplayEffect = true;

    private GameObject m_trigger;
    private PlayerManager m_playerManager;

    /// <summary>
    /// Stays null unless the tagged trigger was found and m_actionsToRunOnEndOfLevelTriggerEnabled
    /// is set. EnableTrigger checks for that.
    /// </summary>
    private List<ActionBase> m_actions;

    public event OnSetup m_onSetup;

    public void SetMissionFailed()
    {
        m_missionFailed = true;
    }

    public void DisableObjectiveEffect()
    {
        m_canDisplayEffect = false;

        if (m_objectiveCompletedEffect != null)
        {
            m_objectiveCompletedEffect.Hide();
        }
    }

    private void OnDestroy()
    {
        // Cancels any pending TriggerAllCompleted or EnableWaveEffect calls scheduled with Invoke
        // on this behaviour.
        CancelInvoke();
    }

    private void Awake()
    {
        if (m_endLevelScript == null)
        {
            Debug.Log(GetType().Name + " - End Level script - " + name);
        }

        if (m_objectiveCompletedEffect == null)
        {
            Debug.LogWarning(GetType().Name + " - Objective Completed Effect script - " + name);
        }

        if (m_stages.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "No stages have been added to the list.", name);
        }

        m_playerManager = FindObjectOfType<PlayerManager>();
        if (m_playerManager == null)
        {
            UtilsErrors.ThrowError(GetType().Name, "Failed to find player manager.", name);
        }

        // End-of-level trigger starts hidden and is enabled only once all stages complete.
        m_trigger = GameObject.FindGameObjectWithTag("EndOfLevel");
        // With no tagged object, TriggerAllCompleted calls m_endLevelScript directly instead of
        // enabling a trigger.
        if (m_trigger != null)
        {
            m_trigger.SetActive(false);

            if (m_actionsToRunOnEndOfLevelTriggerEnabled != null)
            {
                m_actions = new List<ActionBase>(m_actionsToRunOnEndOfLevelTriggerEnabled.GetComponents<ActionBase>());
            }
        }

        for (int i = 0; i < m_stages.Count; i++)
        {
            if (m_stages[i] == null)
            {
                UtilsErrors.ThrowError(GetType().Name, "Invalid stage at index " + i, name);
                continue;
            }

            if (m_orderByIndex)
            {
                // Stage 0 stays active. It is the one Start sets up.
                if (i > 0)
                {
                    m_stages[i].SetStageActive(false);
                }
            }

            // Each stage learns its position here, and that index comes back through m_onCompleted
            // so the next stage can be found.
            m_stages[i].Index = i;
            m_stages[i].m_onCompleted += HandleOnStageCompleted;
        }
    }

    private void Start()
    {
        if (m_stages.Count > 0)
        {
            if (m_stages[0] != null)
            {
                // Only stage 0 is set up here. In ordered mode, later stages are set up as their
                // predecessor completes.
                m_stages[0].SetupStage();
            }
        }
    }

    private void HandleOnStageCompleted(int index)
    {
        m_completedStages++;

        // Driven by the count, not by which index completed. With 3 stages, the third completion
        // event ends the level whichever stage sent it.
        if (m_completedStages == m_stages.Count)
        {
            if (m_playerManager != null)
            {
                var player = m_playerManager.GetNoofPlayersAlive();
                // With no player alive the method returns here, so the level does not end. The
                // counter has already been incremented.
                if (player == 0)
                {
                    return;
                }

                m_playerManager.DisablePlayersDamageOnLevelCompleted();

                // Get all existing bullets in the scene and destroy them to prevent the camera button press bug from happening
                // where the level end cut scene would play and end with no player due to the bullet hitting the player and killing the player.
                Bullet[] bullets = FindObjectsOfType<Bullet>();
                // Bullets are removed after player damage is disabled, so none left in flight can
                // kill a player during the end sequence.
                foreach (var bullet in bullets)
                {
                    if (bullet == null)
                    {
                        continue;
                    }

                    DestroyObject(bullet);
                }
            }

            EnemyWavesManager manager = FindObjectOfType<EnemyWavesManager>();
            if (manager != null)
            {
                // Stops any remaining enemy waves so nothing new spawns after the level is done.
                manager.CancelAll();
            }

            if (m_triggerOnComplete != null)
            {
                m_triggerOnComplete.Execute();
            }

            // On this path the trigger is enabled at once, and TriggerAllCompleted is not reached,
            // so m_endLevelScript is not called from here.
            if (m_showLastStageCompletedEffect)
            {
                ShowObjectiveCompletedEffect();
                EnableTrigger();
            }
            else
            {
                GameInput.UserPauseDisable();

                // Invoke looks the method up by name, so renaming TriggerAllCompleted breaks this
                // call without a compile error.
                Invoke("TriggerAllCompleted", m_delay);
            }
        }
        else if (m_orderByIndex)
        {
            // The index comes from the stage's own Index, so an out-of-range value simply skips
            // the deactivation.
            if (index > -1 && index < m_stages.Count)
            {
                m_stages[index].SetStageActive(false);
            }

            ShowObjectiveCompletedEffect();

            // Example: with 3 stages, stage 1 completes as the first event, so the counter is 1.
            // Stage 1 is deactivated, and stage 2 is activated, set up and passed to m_onSetup.
            int nextIndex = index + 1;
            if (nextIndex >= 0 && nextIndex < m_stages.Count)
            {
                m_stages[nextIndex].SetStageActive(true);
                m_stages[nextIndex].SetupStage();

                if (m_onSetup != null)
                {
                    m_onSetup(m_stages[nextIndex]);
                }
            }
        }
        else
        {
            // Unordered stages complete independently, so the only response before the last one is
            // the effect.
            ShowObjectiveCompletedEffect();
        }
    }

    private void ShowObjectiveCompletedEffect()
    {
        // A failed mission skips the wave-effect handling as well as the objective effect.
        if (m_missionFailed)
        {
            return;
        }

        if (m_objectiveCompletedEffect == null)
        {
            return;
        }

        // While the objective effect shows, the wave-cleared effect is hidden and disabled. It is
        // re-enabled after ObjectiveCompletedEffect.m_visibleTime seconds unless every stage is
        // complete. Cancelling first restarts that timer when completions come close together.
        if(m_waveClearedEffect != null)
        {
            CancelInvoke("EnableWaveEffect");
            m_waveClearedEffect.Hide();
            m_waveClearedEffect.SetEnabled(false);

            if (m_completedStages < m_stages.Count)
            {
                Invoke("EnableWaveEffect", ObjectiveCompletedEffect.m_visibleTime);
            }
        }

        // With the effect disabled, the wave-effect handling above still runs. Only the objective
        // effect itself is suppressed.
        if (m_canDisplayEffect)
        {
            m_objectiveCompletedEffect.Show();
        }
    }

    private void EnableWaveEffect()
    {
        if (m_waveClearedEffect != null)
        {
            m_waveClearedEffect.SetEnabled(true);
        }
    }

    /// <summary>
    /// Ends the level only when no end-of-level trigger exists; otherwise enables that trigger,
    /// and completion comes from it.
    /// </summary>
    private void TriggerAllCompleted()
    {
        if (m_trigger == null)
        {
            if (m_endLevelScript != null)
            {
                m_endLevelScript.OnLevelCompleted();
            }

            return;
        }

        EnableTrigger();
    }

    private void EnableTrigger()
    {
        if (m_trigger == null)
        {
            return;
        }

        // Actions run before the trigger is activated.
        if (m_actions != null)
        {
            foreach (var action in m_actions)
            {
                if (action != null)
                {
                    action.Execute();
                }
            }
        }

        m_trigger.SetActive(true);
    }
}
