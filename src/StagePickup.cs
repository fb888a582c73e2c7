/*
 * Completes the stage when the linked pickup raises its picked-up event, and shows or hides that
 * pickup as the stage is activated or deactivated.
 */
using UnityEngine;

public class StagePickup : StageBase
{
    public BasePickup m_pickup = null;

    protected override void ActivateStage(bool active)
    {
        m_pickup.SetVisible(active);
		
		// In the tutorial level, both activation and deactivation also set the tutorial player to
		// character Two.
		if (UtilsGame.IsPlayingTutorialLevel()) {
			PlayerManager.TutorialPlayerID = Enums.CharacterID.Two;
		}
    }

    void Awake()
    {
        if (m_pickup == null) {
            UtilsErrors.ThrowError(this.GetType().Name, "Pickup script", name);
            return;
        }
        m_pickup.m_onpickedupEvent += HandleOonpickedupEvent;
    }

    void Start() {
        SetHudActive();
    }

    void HandleOonpickedupEvent()
    {
        TriggerCompleted();
    }
}
