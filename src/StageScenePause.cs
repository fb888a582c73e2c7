using UnityEngine;

/// <summary>
/// <para>
/// The 'Pause' stage.
/// </para><para>
/// This class controls the GameObjects that are visible for the 'Pause' stage
/// as well as this scene transitions to other scenes. This script also controls the app state - depending upon which stage
/// is shown.
/// </para>
/// </summary>
public class StageScenePause : StageSceneBase
{
    /// <summary>
    /// The Pause Menu Controller GameObject.
    /// </summary>
    public MenuControllerVertical m_menuController;

    /// <summary>
    /// The Background game object.
    /// </summary>
    public GameObject m_background;

    /// <summary>
    /// The 'Pause' Action
    /// </summary>
    public ActionPauseGame m_pauseGameAction;

    /// <summary>
    /// The Prompt dialog camera
    /// </summary>
    public GameObject m_promptDialogCamera;

    /// <summary>
    /// The PromptDialog for confirming the selection of 'Retry'.
    /// </summary>
    public PromptDialog m_dialog;

    /// <summary>
    /// Update sets this button to Selected when Quit or Pause is pressed while the pause stage is
    /// enabled.
    /// </summary>
    public GameMenuItem m_resumeButton;

    /// <summary>
    /// True if the prompt dialog is visible.
    /// </summary>
    private bool m_dialogVisible = false;

    /// <summary>
    /// Returns true if the scene is a scrollable scene (see the classes ScrollSceneHorizontal and ScrollSceneVertical).
    /// </summary>
    public override bool ScrollSupport
    {
        get { return false; }
    }

    public override bool FadeOnStateTransition
    {
        get { return false; }
    }

    /// <summary>
    /// Gets the stage this component belongs to.
    /// </summary>
    /// <value>Type of the stage.</value>
    public override SceneStage StageType
    {
        get { return SceneStage.Pause; }
    }

    /// <summary>
    /// Determines whether the stage is enabled for this specified parameter.
    /// </summary>
    /// <param name="parameter">Parameter, typically an enum.</param>
    public override void EnableStage(object parameter)
    {
        Enabled = true;
        SetSceneItemsEnabled(true);
    }

    /// <summary>
    /// Determines whether the stage is disabled.
    /// </summary>
    public override void DisableStage()
    {
        if (!Enabled)
        {
            return;
        }

        Enabled = false;
        SetSceneItemsEnabled(false);

        if (m_dialog != null)
        {
            // The confirmation dialog and its camera are closed along with the stage, so neither
            // stays on screen after leaving pause.
            m_dialog.HideDialog();
        }

        if (m_promptDialogCamera != null)
        {
            m_promptDialogCamera.SetActive(false);
        }
    }

    /// <summary>
    /// Subclass can override this to perform any cleanup required
    /// when leaving this state.
    /// </summary>
    public override void TransitionFromState()
    {
        
    }

    /// <summary>
    /// Sets a value indicating whether this instance is enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    protected override bool Enabled { get; set; }

    /// <summary>
    /// Enable or disable the stage objects.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enable.</param>
    protected override void SetSceneItemsEnabled(bool enabled)
    {
        if (m_background != null)
        {
            m_background.SetActive(enabled);
        }

        if (m_menuController != null)
        {
            m_menuController.SetEnabled(enabled);
            m_menuController.gameObject.SetActive(enabled);
        }
    }

    void OnDestroy()
    {
        if (m_dialog != null)
        {
            m_dialog.m_onDialogShownEvent -= HandleOnDialogShownEvent;
            m_dialog.m_onDialogClosedEvent -= HandleOnDialogClosedEvent;

            if (m_dialog.m_yesButton != null)
            {
                m_dialog.m_yesButton.m_onSelected -= HandleOnDialogYesSelected;
            }
        }
    }

    void Awake()
    {
        if (m_menuController == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Pause Menu Controller", name);
        }

        if (m_background == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Background GameObject", name);
        }

        if (m_pauseGameAction == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Pause Game Action", name);
        }

        if (m_promptDialogCamera == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Prompt Dialog Camera GameObject", name);
        }

        if (m_dialog == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Prompt Dialog", name);
        }
        else
        {
            // The Yes handler disables the whole stage. The closed handler then returns early,
            // because Enabled is already false.
            m_dialog.m_onDialogShownEvent += HandleOnDialogShownEvent;
            m_dialog.m_onDialogClosedEvent += HandleOnDialogClosedEvent;

            if (m_dialog.m_yesButton != null)
            { 
                m_dialog.m_yesButton.m_onSelected += HandleOnDialogYesSelected;
            }
        }

        if (m_resumeButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Resume button", name);
        }
    }

    void Start()
    {
        // This runs in Start rather than Awake, so the dialog already exists when HideDialog is
        // called. Enabled is set first so that DisableStage does not return early.
        Enabled = true;
        DisableStage();
    }

    /// <summary>
    /// Attached to the OnDialogClosed event.
    /// </summary>
    void HandleOnDialogClosedEvent()
    {
        if (!Enabled)
        {
            return;
        }

        m_dialogVisible = false;
        SetSceneItemsEnabled(true);

        if (m_promptDialogCamera != null)
        {
            m_promptDialogCamera.SetActive(false);
        }
    }

    /// <summary>
    /// Attached to the OnDialogShown event.
    /// </summary>
    void HandleOnDialogShownEvent()
    {
        // This does not check Enabled, unlike the closed handler. It hides the menu whenever the
        // dialog appears.
        m_dialogVisible = true;
        SetSceneItemsEnabled(false);
    }

    /// <summary>
    /// Handles the on dialog yes selected event.
    /// </summary>
    /// <param name="menuItem">Menu item.</param>
    void HandleOnDialogYesSelected(GameMenuItem menuItem)
    {
        DisableStage();
    }

    void Update()
    {
        if (!Enabled)
        {
            return;
        }

        // Pressing Quit or Pause again while paused puts the Resume button into the Selected
        // state.
        if (GameInput.GetInput_Quit() || GameInput.GetInput_PauseGame())
        {
            if (m_resumeButton != null)
            {
                m_resumeButton.SetState(UtilsMenu.States.Selected);
            }
        }
    }
}
