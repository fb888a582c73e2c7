/*
 * Completes the stage the first time the game input system delivers the configured message while
 * the stage is enabled, then stops listening. Activation only toggles whether messages are
 * accepted, and listening starts in Awake.
 */
using UnityEngine;

public class StageListenToInputMessage : StageBase, IInputListener
{
    public Enums.InputMessageID m_messageID;
    private bool m_enabled = true;

    protected override void ActivateStage(bool active)
    {
        m_enabled = active;
    }

    void Awake()
    {
        GameInput.RegisterListener(this);
    }

    void OnDestroy()
    {
        GameInput.UnRegisterListener(this);
    }

    public void OnInputEvent(Enums.InputMessageID messageID, object parameter)
    {
        if (!m_enabled) { return; }
        if (m_messageID != messageID) { return; }
        GameInput.UnRegisterListener(this);
        TriggerCompleted();
    }

    void Start() {
        SetHudActive();
    }
}
