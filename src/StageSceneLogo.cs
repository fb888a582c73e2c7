using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// <para>
/// The logo Scene.
/// </para><para>
/// This class controls the GameObjects that are visible for the 'Logo' scene /stage.
/// and how this scene transitions to other scenes.
/// </para>
/// </summary>
public class StageSceneLogo : StageSceneBase
{
    public enum AnimationState
    {
        Levels,
        TransitionToLevels,
        /// <summary>
        /// Each value sets the trigger of the same name in SetLogoAnimationState. Levels uses
        /// "CityMap", TransitionToLevels uses "Play" and Back uses "Back".
        /// </summary>
        Back
    }

    /// <summary>
    /// The animation state trigger variable for the 'Back' animation state.
    /// </summary>
    private static readonly int m_backVar = Animator.StringToHash("Back");

    /// <summary>
    /// The animation state trigger variable for the 'Play' animation state.
    /// </summary>
    private static readonly int m_playVar = Animator.StringToHash("Play");

    /// <summary>
    /// The animation state trigger variable for the 'Levels' animation state.
    /// </summary>
    private static readonly int m_levelsVar = Animator.StringToHash("CityMap");

    /// <summary>
    /// Hash constant for the LACopsLogoStart_loop Animator state
    /// </summary>
    private static readonly int m_logoLoopState = Animator.StringToHash("Base Layer.LACopsLogoStart_loop");

    /// <summary>
    /// The Animator for the logo.
    /// </summary>
    public Animator m_logoAnimator;

    /// <summary>
    /// If true then the logo animation is checked each update to determine
    /// whether the city map can be shown.
    /// </summary>
    private bool m_checkLogoAnimation;

    /// <summary>
    /// The stage objects.
    /// </summary>
    private List<GameObject> m_stageObjects = new List<GameObject>();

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
        get { return SceneStage.Logo; }
    }

    /// <summary>
    /// Determines whether the stage is enabled for this specified parameter.
    /// </summary>
    /// <param name="parameter">Parameter, typically an enum.</param>
    public override void EnableStage(object parameter)
    {
        Enabled = true;
        // Turns on the per-frame check in Update, which moves to the city map once.
        m_checkLogoAnimation = true;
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
    }

    /// <summary>
    /// Transition away from this state. This can be overriden to
    /// perform any state transition that's required.
    /// </summary>
    public override void TransitionFromState()
    {
        if (m_logoAnimator == null)
        {
            return;
        }

        SetLogoAnimationState(AnimationState.TransitionToLevels);
    }

    /// <summary>
    /// Sets the logo animation state.
    /// </summary>
    /// <param name="state">The animation state.</param>
    public void SetLogoAnimationState(AnimationState state)
    {
        if (m_logoAnimator == null)
        {
            return;
        }

        // All three bools are cleared before the trigger is set, so only the requested state stays
        // active.
        m_logoAnimator.SetBool(m_backVar, false);
        m_logoAnimator.SetBool(m_playVar, false);
        m_logoAnimator.SetBool(m_levelsVar, false);

        if (state == AnimationState.Levels)
        {
            m_logoAnimator.SetTrigger(m_levelsVar);
        }
        else if (state == AnimationState.TransitionToLevels)
        {
            m_logoAnimator.SetTrigger(m_playVar);
        }
        else if (state == AnimationState.Back)
        {
            m_logoAnimator.SetTrigger(m_backVar);
        }
    }

    /// <summary>
    /// Adds the stage object. This object will be enabled/disabled when the stage
    /// is enabled/disabled.
    /// </summary>
    /// <param name="stageObject">The stage object.</param>
    public override void AddStageObject(GameObject stageObject)
    {
        if (stageObject == null)
        {
            return;
        }

        if (m_stageObjects.Contains(stageObject))
        {
            return;
        }

        m_stageObjects.Add(stageObject);
        stageObject.SetActive(Enabled);
    }

    /// <summary>
    /// Sets a value indicating whether this instance is enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    protected override bool Enabled { get; set; }

    protected override void SetSceneItemsEnabled(bool enabled)
    {
        foreach (GameObject gameObject in m_stageObjects)
        {
            gameObject.SetActive(enabled);
        }
    }

    void Awake()
    {
        if (m_logoAnimator == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Logo Animator", name);
        }

        // Enabled is set to true first, so that DisableStage does not return early and the stage
        // objects are actually hidden.
        Enabled = true;
        DisableStage();
    }

    void Update()
    {
        if (m_checkLogoAnimation)
        {
            // m_logoAnimator is not null-checked here, although Awake only reports it when
            // missing.
            int stateNameHash = m_logoAnimator.GetCurrentAnimatorStateInfo(0).nameHash;

            // Moves to the city map only when three things hold: save data has loaded, the
            // auto-save icon is gone, and the logo has reached its looping state. The flag is
            // cleared first, so the message is sent only once.
            if (SaveLoadManager.ValidSaveGameDataHasBeenObtained() && 
                !SaveLoadManager.AutoSaveIconIsActive() && 
                stateNameHash == m_logoLoopState)
            {
                m_checkLogoAnimation = false;
                GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_CityMap_From_Logo, null);
            }
        }
    }
}
