/*
 * Completes the stage when the linked trigger raises its actions event, and takes player control
 * away as soon as the trigger is entered. When a civilian is assigned, its death can fail the
 * mission instead: the trigger is disabled, the HUD is hidden, a killed effect is shown, and the
 * first section of the level is reloaded three seconds later. Awake wires these event handlers and
 * looks up the scene-wide managers they use.
 */
using UnityEngine;

public class StageGoToTrigger : StageBase
{
    public Trigger_Actions m_trigger = null;
    public CivilianAI m_civilian = null;
    public ObjectiveCompletedEffect m_civilianKilledEffect = null;

    private LoadingScreen m_loadingScreen = null;
    private LevelStages m_levelStages = null;
    private HudGameItems m_hudItems = null;
    private PlayerManager m_playerManager = null;

    void OnDestroy()
    {
        if (m_trigger != null) { m_trigger.m_onTriggerActionsEvent -= HandleOnTriggerActionsEvent; }
    }

    void Awake()
    {
        InitialiseOnAwake();
        if (m_trigger == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Trigger Actions script", name);
        }
        else {
            m_trigger.m_onTriggerEntered += HandleOnTriggerEntered;
            m_trigger.m_onTriggerActionsEvent += HandleOnTriggerActionsEvent;
        }

        // The loading screen and level stages are looked up only when a civilian is assigned,
        // since only the civilian death path uses them.
        if (m_civilian != null)
        {
            if (m_civilianKilledEffect == null) {
                UtilsErrors.ThrowNullRefException(this.GetType().Name, "Civilian is dead effect", name);
            }
            m_loadingScreen = FindObjectOfType<LoadingScreen>();
            if (m_loadingScreen == null) {
                UtilsErrors.ThrowNullRefException(this.GetType().Name, "Loading Screen script", name);
            }
            m_levelStages = FindObjectOfType<LevelStages>();
            if (m_levelStages == null) {
                UtilsErrors.ThrowNullRefException(this.GetType().Name, "Level Stages script", name);
            }
            m_civilian.m_onDeath += HandleCivilianDeath;
        }

        m_hudItems = FindObjectOfType<HudGameItems>();
        m_playerManager = FindObjectOfType<PlayerManager>();
    }

    void HandleOnTriggerEntered()
    {
        if (m_playerManager == null) { return; }
        m_playerManager.RemovePlayerControl(false, false);
    }

    void HandleCivilianDeath(BaseCharacter character)
    {
        if (m_trigger != null)
        {
            m_trigger.PermanentlyDisable();
            // Once the player has entered the trigger, the death only disables it permanently and
            // the mission is not failed.
            if (m_trigger.HasEnteredTrigger) { return; }
            m_trigger.gameObject.SetActive(false);            
        }
        if (m_hudItems != null) { m_hudItems.SetActiveHudItems(false); }
        if (m_civilianKilledEffect != null) { m_civilianKilledEffect.Show(); }
		
        if (m_levelStages != null) { m_levelStages.SetMissionFailed(); }
        // LoadFirstSection runs three seconds later through Unity's Invoke, which looks the method
        // up by name.
        Invoke("LoadFirstSection", 3f);
    }

    void LoadFirstSection()
    {
        GameManager.ReturnToFirstSectionOfCurrentLevel(m_loadingScreen);
    }

    void HandleOnTriggerActionsEvent()
    {
        TriggerCompleted();                
    }

    void Start()
    {
        SetHudActive();
    }
}
