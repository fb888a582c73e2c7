/*
 * Drives a 3D menu button that starts Locked and then moves between Unselected and Selected,
 * firing Animator triggers, swapping locked and unlocked meshes and showing its localised text.
 * Mouse release and OnSelectInput both lead to RunActions, which toggles or sets the selection and
 * then executes every ActionBase on the same object, collected in Awake. Sounds play only when
 * sound effects are on and the button is not locked. A button is unlocked by calling SetState with
 * Unselected, which plays the Unlock trigger.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Collider))]
public class ButtonLockable : MonoBehaviour
{
    public enum State
    {
        Unselected,
        Selected,
        Locked,
        
    }

    public int m_index;
    /// <summary>
    /// When true a second selection returns the button to Unselected; when false, selecting an
    /// already Selected button does nothing.
    /// </summary>
    public bool m_toggleSelect;
    public Renderer m_lockedMesh;
    public List<Renderer> m_unlockedMeshes = new List<Renderer>();
    public List<LocalisedText> m_localisedText = new List<LocalisedText>();
    public Animator m_otherAnimator;
    /// <summary>
    /// Separate from the required AudioSource: this one plays the press sound, the other plays
    /// hover and select clips.
    /// </summary>
    public AudioSource m_buttonAudio;

    /// <summary>
    /// Trigger hashes are worked out once and shared by all buttons.
    /// </summary>
    static readonly int m_pressVar = Animator.StringToHash("Press");
    static readonly int m_unselectVar = Animator.StringToHash("UnSelect");
    static readonly int m_unlockVar = Animator.StringToHash("Unlock");
    /// <summary>
    /// Starting as Locked means Awake shows only the locked mesh until SetState changes it.
    /// </summary>
    State m_state = State.Locked;
    string m_tag;
    Animator m_animator;
    AudioSource m_audioSource;
    Collider m_collider;
    List<ActionBase> m_actions;

    public State GetCurrentState()
    {
        return m_state;
    }

    public void SetText(string text)
    {
        foreach (var ltext in m_localisedText)
        {
            if (ltext == null)
                continue;

            ltext.FormatText(text);
        }
    }

    public void SetState(State state)
    {
        // Asking for the current state returns at once, so triggers and sounds never replay.
        if (m_state == state)
            return;

        switch(state)
        {
            // Going to Locked fires no animation and leaves the text as it is; only the stored
            // state and the meshes change below.
            case State.Locked:
                break;

            case State.Selected:
                SetTextVisibility(true);

                m_animator.SetTrigger(m_pressVar);
                if (UtilsAudio.EnabledSoundFX)
                {
                    if (m_buttonAudio != null)
                        m_buttonAudio.Play();
                }

                if (m_otherAnimator != null)
                    m_otherAnimator.SetTrigger(m_pressVar);

                break;

            case State.Unselected:
                // Returning here skips both storing the state and updating the meshes.
                if (m_animator == null)
                    return;

                // Leaving Locked plays Unlock on this animator only; leaving Selected plays
                // UnSelect on both animators.
                if (m_state == State.Locked)
                {
                    m_animator.SetTrigger(m_unlockVar);
                }
                else
                {
                    m_animator.SetTrigger(m_unselectVar);

                    if (m_otherAnimator != null)
                        m_otherAnimator.SetTrigger(m_unselectVar);
                }

                SetTextVisibility(true);
                break;

            default:
                Debug.LogError("Invalid button state " + state);
                break;
        }

        // The state is stored first because SetRendererState reads it to choose which meshes to
        // show.
        m_state = state;
        SetRendererState();
    }

    public void SetTextVisibility(bool visible)
    {
        foreach (var ltext in m_localisedText)
        {
            if (ltext == null)
                continue;

            ltext.gameObject.SetActive(visible);
        }
    }

    public string GetTag()
    {
        return m_tag;
    }

    public void SetTag(string tag)
    {
        m_tag = tag;
    }

    public void OnSelection()
    {
        RunActions();
    }

    public void OnHover()
    {
        PlayAudio(Enums.MenuItemAudioType.Hover);                
    }

    /// <summary>
    /// Unlike the mouse path, this one ignores input while the collider is disabled; the Locked
    /// check is repeated inside RunActions.
    /// </summary>
    public void OnSelectInput()
    {
        //check if the button is enabled
        if (m_collider != null && !m_collider.enabled)
            return;

        if (m_state == State.Locked)
            return;

        RunActions();
    }

    void Awake()
    {
        // Every ActionBase on this object runs on selection, in the order GetComponents returns
        // them.
        m_actions = new List<ActionBase>(GetComponents<ActionBase>());

        //get the collider
        m_collider = GetComponent<Collider>();
        if (m_collider == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Collider", name);
        else
            m_collider.isTrigger = true;

        m_animator = GetComponent<Animator>();
        if (m_animator == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Animator", name);      

        m_audioSource = GetComponent<AudioSource>();
        if (m_audioSource == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Audio Source", name);

        // Shows the meshes for the starting Locked state, and the next call hides the text until
        // SetState reveals it.
        SetRendererState();

        SetTextVisibility(false);
    }

    void OnDestroy()
    {        
    }

    /// <summary>
    /// With toggling on, a Selected button goes to Unselected and the actions still run; with
    /// toggling off, a Selected button returns before any action runs.
    /// </summary>
    void RunActions()
    {
        if (m_state == State.Locked)
            return;

        // The select sound plays before the state changes, so it also plays when a toggle turns
        // the button off.
        PlayAudio(Enums.MenuItemAudioType.Selected);

        if (m_toggleSelect)
        {
            if (m_state == State.Selected)
                SetState(State.Unselected);
            else
                SetState(State.Selected);
        }
        else
        {
            if (m_state == State.Selected)
                return;

            SetState(State.Selected);
        }

        if (m_actions == null || m_actions.Count == 0)
            return;

        foreach (var action in m_actions)
           action.Execute();
    }

    /// <summary>
    /// Locked shows only the locked mesh; any other state shows only the unlocked meshes, skipping
    /// null entries.
    /// </summary>
    void SetRendererState()
    {
        bool locked = m_state == State.Locked;

        //lock enabled then the hide the unlocked one
        if (m_lockedMesh != null)        
            m_lockedMesh.enabled = locked;

        foreach (var unlock in m_unlockedMeshes)
        {
            if (unlock != null)
                unlock.enabled = !locked;
        }
    }

    /// <summary>
    /// The audio type enum is cast to an int to choose which Menu clip group a random clip comes
    /// from; a missing clip or source plays nothing.
    /// </summary>
    void PlayAudio(Enums.MenuItemAudioType state)
    {
        if (!UtilsAudio.EnabledSoundFX)
            return;

        if (m_state == State.Locked)
            return;

        if (m_audioSource == null)
            return;

        AudioClip clip = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Menu, (int)state);
        if (clip == null)
            return;

        m_audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Mouse release selects the button and mouse enter plays the hover sound.
    /// </summary>
    void OnMouseUp()
    {
        OnSelection();
    }

    void OnMouseEnter()
    {
        OnHover();
    }
}
