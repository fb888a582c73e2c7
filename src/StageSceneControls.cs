/*
 * Shows and hides the controls screen by switching its scene menu, colliders and desktop control
 * menu together. While the stage is enabled, Update turns the quit input into selecting the close
 * button.
 */
using UnityEngine;

public class StageSceneControls : StageSceneBase
{
    public SceneManager m_controlsScene;
    public MenusManager m_desktopControlMenuManager;
    public GameMenuItem m_closeButton;

    public override bool ScrollSupport { get { return false; } }
    public override bool FadeOnStateTransition { get { return false; } }
    public override SceneStage StageType { get { return SceneStage.Controls; } }

    public override void EnableStage(object parameter)
    {
        Enabled = true;
        SetSceneItemsEnabled(true);
    }

    /// <summary>
    /// TriggerStage disables every non-current stage on each switch; this guard makes those
    /// repeated calls skip the menu work.
    /// </summary>
    public override void DisableStage() 
    {
        if (!Enabled)
        {
            return;
        }
        Enabled = false;
        SetSceneItemsEnabled(false);
    }

    public override void TransitionFromState()
    {
    }

    protected override bool Enabled { get; set; }

    protected override void SetSceneItemsEnabled(bool enabled)
    {
        if (m_desktopControlMenuManager != null)
        {
            if (enabled)
            {
                // The object is activated before SetEnabledAndSelect(0) selects its first item.
                m_desktopControlMenuManager.gameObject.SetActive(true);
                m_desktopControlMenuManager.SetEnabledAndSelect(0);
            }
            else
            {
                m_desktopControlMenuManager.SetDisabled();
            }
        }
        
        UtilsMenu.SetSceneMenuEnabled(m_controlsScene, enabled);
        UtilsMenu.SetSceneMenuCollidersEnabled(m_controlsScene, enabled);
    }

    private void Awake()
    {
        UtilsMenu.ValidateSceneManagerRef(m_controlsScene, "Options Scene", this.name);

        if (m_desktopControlMenuManager == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Desktop Control Menu Manager", this.name);
        }
        else
        {
            m_desktopControlMenuManager.SetDisabled();
        }

        if (m_closeButton == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Close Button", this.name);
        }

        // Starts disabled until EnableStage is called.
        Enabled = false;
    }

    private void Update()
    {
        if (!Enabled)
        {
            return;
        }
        
        // Quit acts as pressing close, and only when a close button is assigned.
        if (GameInput.GetInput_Quit()
            && m_closeButton != null)
        {
            m_closeButton.SetState(UtilsMenu.States.Selected);
        }
    }
}
