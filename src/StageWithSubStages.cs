/*
 * Groups child stages and completes once each of them has reported completion. With
 * m_activateStages set, the sub-stages run in sequence: Awake activates only the first, and each
 * completion deactivates that sub-stage and activates the next. Otherwise, activating or
 * deactivating this stage is passed on to every sub-stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageWithSubStages : StageBase
{
    public bool m_activateStages = false;
    public List<StageBase> m_subStages = new List<StageBase>();
	
	private int m_noofCompletedSubStages = 0;

    protected override void ActivateStage(bool active)
    {
        if (m_activateStages) { return; }
        foreach (StageBase subStage in m_subStages)
        {
            if (subStage == null) { continue; }
            subStage.SetStageActive(active);
        }
    }

    void OnDestroy()
    {
        if (m_subStages != null) {
            foreach (StageBase subStage in m_subStages)
            {
                if (subStage == null) { continue; }
                subStage.m_onCompleted -= HandleOnStageCompleted;
            }
        }
    }
    void Awake()
    {
        InitialiseOnAwake();
        if (m_subStages.Count == 0) { UtilsErrors.ThrowError(this.GetType().Name, "No sub-stages have been added to the list.", name); return; }
        int index = -1;
        foreach (StageBase subStage in m_subStages)
        {
            index++;
            if (subStage == null)
            {
                UtilsErrors.ThrowError(this.GetType().Name, "Invalid sub-stage at index " + index, name);
                continue;
            }
            // The completion handler looks up the list by the reported index, so each sub-stage is
            // given its list position here.
            subStage.Index = index;
            subStage.m_onCompleted += HandleOnStageCompleted;
            if (m_activateStages)
            {
                subStage.SetStageActive(index == 0);
            }
        }
    }

    void Start()
    {
        SetHudActive();
    }

    void HandleOnStageCompleted(int index)
    {
        m_noofCompletedSubStages++;
        m_subStages[index].SetStageActive(false);
        // With three sub-stages, completing index 0 raises the count to 1 and activates index 1;
        // the third completion completes this stage.
        if (m_noofCompletedSubStages == m_subStages.Count)
        {
            TriggerCompleted();
            return;
        }

        int next = index + 1;
        if (m_activateStages && next < m_subStages.Count) {
            m_subStages[next].SetStageActive(true);
        }
    }
}
