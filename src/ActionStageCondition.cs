/*
 * Runs every ActionBase component on this object once each listed stage has reported completion
 * and each listed enemy group has reported all its enemies killed. Awake subscribes to those
 * events and collects the actions. Each event bumps its own counter and re-checks both counters
 * against the list sizes. A flag stops the actions from running a second time.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Executes a series of actions once all stages and groups have been completed/defeated within the scene
/// </summary>
public class ActionStageCondition : MonoBehaviour
{
    /// <summary>
    /// Stages whose m_onCompleted events are counted. Their number is the count that completions
    /// must reach.
    /// </summary>
    public List<StageBase> m_stages = new List<StageBase>();
    /// <summary>
    /// Enemy groups whose m_onAllEnemiesKilled events are counted. An empty list needs no group
    /// events, so stage completions alone decide.
    /// </summary>
    public List<EnemiesGroup> m_enemyGroupsDefeated = new List<EnemiesGroup>();

    private bool m_executedActions;
    private int m_completedStages;
    private int m_defeatedEnemyGroups;

    private List<ActionBase> m_actions = new List<ActionBase>();

    private void Awake()
    {
        // An empty stage list is only reported. Awake carries on and still subscribes to the
        // groups.
        if (m_stages.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "No stages have been added to the list.", name);
        }

        for (int i = 0; i < m_stages.Count; i++)
        {
            // Null entries are reported and skipped, so they are never subscribed.
            if (m_stages[i] == null)
            {
                UtilsErrors.ThrowError(GetType().Name, "Invalid stage at index " + i, name);
                continue;
            }

            m_stages[i].m_onCompleted += HandleOnStageCompleted;
        }

        for (int i = 0; i < m_enemyGroupsDefeated.Count; i++)
        {
            if (m_enemyGroupsDefeated[i] == null)
            {
                UtilsErrors.ThrowError(GetType().Name, "Invalid enemy group at index " + i, name);
                continue;
            }

            m_enemyGroupsDefeated[i].m_onAllEnemiesKilled += HandleOnEnemiesGroupDefeated;
        }

        // This is to see if there's any additional components on this object that inherits from ActionBase.
        m_actions.AddRange(GetComponents<ActionBase>());
    }

    private void HandleOnStageCompleted(int index)
    {
        // Counts events, not distinct stages. With 2 stages and 1 group, the actions run on
        // whichever third event arrives, provided each counter then equals its list size.
        m_completedStages++;

        ExecuteActionOnAllCompleted();
    }

    private void HandleOnEnemiesGroupDefeated()
    {
        m_defeatedEnemyGroups++;

        ExecuteActionOnAllCompleted();
    }

    private void ExecuteActionOnAllCompleted()
    {
        // Both counters must match exactly. Checking after every event means the last event to
        // arrive, of either kind, triggers the actions.
        if (m_stages.Count == m_completedStages && m_enemyGroupsDefeated.Count == m_defeatedEnemyGroups)
        {
            ExecuteActions();
        }
    }

    private void Update()
    {

    }

    private void ExecuteActions()
    {
        // Guards against a later event running the actions again after they have fired.
        if (m_executedActions)
        {
            return;
        }

        foreach (var action in m_actions)
        {
            // Entries destroyed since Awake compare equal to null under Unity's object equality
            // and are skipped.
            if (action == null)
            {
                continue;
            }

            action.Execute();
        }

        m_executedActions = true;
    }
}
