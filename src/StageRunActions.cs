/*
 * On activation, executes every ActionBase component on the same GameObject, in the order
 * GetComponents returns them, and completes the stage m_delayToCompletion seconds later.
 * Deactivation does nothing, and each activation runs the actions again.
 */
using UnityEngine;

public class StageRunActions : StageBase
{
    public float m_delayToCompletion = 0;
    private ActionBase[] m_actions = null;

    protected override void ActivateStage(bool active)
    {
        if (!active) { return; }
        RunActions();
    }

    void Awake()
    {
        m_actions = GetComponents<ActionBase>();
        if (m_actions == null || m_actions.Length == 0) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Failed to find actions.", name);
        }
        InitialiseOnAwake();
    }

    void Start()
    {
        SetHudActive();
    }

    void RunActions()
    {
        if (m_actions == null) { return; }
        foreach (ActionBase action in m_actions)
        {
            if (action == null) { continue; }
            action.Execute();
        }
        // A delay of zero still goes through Invoke rather than completing within this call.
        Invoke("SendStageCompleted", m_delayToCompletion);
    }

    void SendStageCompleted()
    {
        TriggerCompleted();
    }
}
