/*
 * Drives one clickable menu item through the Hovered, Selected, Unselected, Disabled and Locked
 * states held in m_currentState. Both the Unity mouse callbacks on the required collider and the
 * public SetState calls lead into the private Set...State methods. Those methods swap materials,
 * meshes and text colours for the state, move m_objectToOffset, play audio, run the ActionBase
 * lists and raise the events menu code subscribes to. Awake gathers action components and applies
 * visibility, Start captures the rest position, and toggle items flip m_toggleOn on each selection
 * with a short lock against repeats. Turning the collider off, directly or through SetVisible,
 * stops all mouse input to the item.
 */
using System.Collections.Generic;

using UnityEngine;

// Main base for menu item.
[RequireComponent(typeof(Collider))]

public class GameMenuItem : MonoBehaviour
{
    // MENU-ITEM TYPES
    public enum MenuItemTypes
    {
        Normal,
        Toggle,
        Gameplay,
        Action
    };

    // EVENT DELEGATES
    public delegate void OnSelected(GameMenuItem menuItem);
    public delegate void OnHovered(GameMenuItem menuItem, bool hovered);
    public delegate void OnDisabled(GameMenuItem menuItem);
    public delegate void OnSelectionOff(GameMenuItem menuItem);
    // EVENTS
    public event OnSelected m_onSelected;
    public event OnHovered m_onHovered;
    public event OnDisabled m_onDisabled;
    public event OnSelectionOff m_onSelectionOff;
    // MEMBERS
    public Vector3 m_selectedOffset = new Vector3();
    public Transform m_objectToOffset;
    public TextColourSwapHelper[] m_mainTextColourSwap;
    public TextColourSwapHelper[] m_textColourSwap;
    public float m_textBoundsSize = 5f;
    public bool m_addAudio = false;
    public AudioSource m_audioSource;
    public bool m_visibleOnAwake = true;
    public bool m_visibleOnSelect = true;
    /// <summary>
    /// When set, a selection that leaves the item in Selected sends it straight back to Unselected,
    /// which also runs its unselected actions.
    /// </summary>
    public bool m_resetOnSelect = true;
    /// <summary>
    /// Turns selection into an on/off switch tracked in m_toggleOn; see SetSelectedState.
    /// </summary>
    public bool m_toggleSelection = false;
    /// <summary>
    /// While set, SetTextColour gives every helper its override colour instead of the colour for
    /// the state.
    /// </summary>
    public bool m_bUseOverrideTextColour = false;
    public bool m_isMenuItem;
    public MenuItemInfo m_info;
    /// <summary>
    /// Listing the running platform here hides the item there, whatever visibility is asked for.
    /// </summary>
    public RuntimePlatform[] m_invisibleForPlatforms;
    public List<ActionBase> m_onSelectActions = new List<ActionBase>();
    public List<ActionBase> m_onHoveredActions = new List<ActionBase>();
    public List<ActionBase> m_onUnselectedActions = new List<ActionBase>();
    public MaterialSwapHelper[] m_materialSwaps;
    /// <summary>
    /// Indexed by the integer value of a UtilsMenu.States: the object at a state's index is the one
    /// active in that state.
    /// </summary>
    public GameObject[] m_meshSwaps;
    /// <summary>
    /// Every ActionBase component on this object and on the next one is added in Awake to the
    /// hovered or the unselected action list.
    /// </summary>
    public GameObject m_hoveredActionsObject;
    public GameObject m_unselectedActionsObject;
    protected bool m_selected = false;
    protected bool m_hovered = false;
    /// <summary>
    /// Starts at Noof rather than Unselected, so the first SetNormalState call does not return
    /// early and applies the full unselected setup.
    /// </summary>
    protected UtilsMenu.States m_currentState = UtilsMenu.States.Noof;
    /// <summary>
    /// Rest and hovered positions of m_objectToOffset, recaptured on every hover.
    /// </summary>
    protected Vector3 m_initialPosition;
    protected Vector3 m_selectedPosition;
    protected bool m_visible = true;
    /// <summary>
    /// Set in InitialiseOnAwake; false makes SetVisible hide the item.
    /// </summary>
    protected bool m_visibleForCurrentPlatform = true;
    /// <summary>
    /// Lock that stops a toggle from flipping again until ResetToggle runs 0.4 s later or the
    /// object is disabled.
    /// </summary>
    private bool m_hasToggled;
    private bool m_toggleOn;
    private Renderer m_renderer;
    private Collider m_collider;
    /// <summary>
    /// Set in OnMouseEnter and cleared in OnMouseExit even when those callbacks return early, so
    /// OnMouseUp can tell a release over this item from any other click.
    /// </summary>
    private bool m_mouseOver = false;

    /// <summary>
    /// Returns to Unselected without running unselected actions or raising m_onHovered. The visual
    /// reset, collider enable and position restore still happen.
    /// </summary>
    public void SetUnselectedWithoutTriggeringMenuSideEffects()
    {
      this.SetNormalState(false, false);
    }

    /// <summary>
    /// Same visuals and collider disable as SetState(Disabled), but m_onDisabled is not raised.
    /// </summary>
    public void SetDisabledWithoutTriggeringMenuSideEffects()
    {
      this.SetDisabledState(false);
    }

    /// <summary>
    /// Changes only for items with m_toggleSelection set, and is not cleared when the item returns
    /// to Unselected.
    /// </summary>
    public bool IsToggled
    {
        get
        {
            return m_toggleOn;
        }
    }

    /// <summary>
    /// Picks which renderer decides visibility. With no swaps it uses the main renderer, or returns
    /// true when there is none. If the current state's index falls inside the mesh array it uses
    /// that mesh's renderer; otherwise it reports visible when any material swap renderer is seen
    /// by a camera.
    /// </summary>
    public bool IsRendered()
    {
        // Has no meshes nor materials to swap, just check the main renderer.
        if (m_meshSwaps.Length == 0 && m_materialSwaps.Length == 0)
        {
            if (m_renderer != null)
            {
                return m_renderer.isVisible;
            }

            // By default we return true, as we don't have a renderer.
            return true;
        }

        // Do we have a mesh swap that matches our state, if so, check using that.
        int meshIndex = (int)m_currentState;
        // A state whose integer value is past the mesh array falls through to the material swaps.
        // For example, with one mesh swap and a state of value 2, the material swaps decide.
        if (meshIndex < m_meshSwaps.Length)
        {
            if (m_meshSwaps[meshIndex] == null)
            {
                return false;
            }

            Renderer renderer = m_meshSwaps[meshIndex].GetComponent<Renderer>();
            if (renderer == null)
            {
                return false;
            }

            return renderer.isVisible;
        }

        // We have material swaps, so check each one to see if its visible.
        foreach (MaterialSwapHelper materialHelper in m_materialSwaps)
        {
            if (materialHelper == null)
            {
                continue;
            }

            Renderer renderer = materialHelper.GetComponent<Renderer>();
            if (renderer == null)
            {
                continue;
            }

            if (renderer.isVisible == true)
            {
                // One visible material swap, so consider it visible.
                return true;
            }
        }

        // Also reached when there are mesh swaps but none for this state, and no material swaps.
        return false;
    }

    /// <summary>
    /// Returns the parent's local position, not this item's, and zero when the item has no parent.
    /// </summary>
    public Vector3 GetParentTransformPosition()
    {
        if (transform.parent == null)
        {
            return Vector3.zero;
        }

        return transform.parent.localPosition;
    }

    /// <summary>
    /// Every material swap object follows the flag, but only the mesh for the current state is
    /// touched. The other meshes keep whatever SetMesh last gave them.
    /// </summary>
    public void SetIconVisible(bool visible)
    {
        // Material swaps.
        foreach (MaterialSwapHelper materialHelper in m_materialSwaps)
        {
            if (materialHelper == null)
            {
                continue;
            }

            materialHelper.gameObject.SetActive(visible);
        }

        // Mesh swaps.
        if (m_meshSwaps != null && m_meshSwaps.Length > 0)
        {
            int index = (int)m_currentState;

            if (index < m_meshSwaps.Length && m_meshSwaps[(int)m_currentState] != null)
            {
                m_meshSwaps[(int)m_currentState].SetActive(visible == true);
            }
        }
    }

    /// <summary>
    /// Text, icons and the main renderer are shown or hidden together, and the collider follows
    /// them, so a hidden item gets no mouse events.
    /// </summary>
    public void SetVisible(bool visible)
    {
        // The platform exclusion wins, so asking for visible on a listed platform still hides the
        // item.
        if (visible == true && m_visibleForCurrentPlatform == false)
        {
            visible = false;
        }

        m_visible = visible;

        // Hide any text.
        SetTextVisibility(m_visible);

        // Hide any visual elements.
        SetIconVisible(m_visible);

        // Disable our main renderer.
        if (m_renderer != null)
        {
            m_renderer.enabled = visible;
        }

        SetEnabled(visible);
    }

    /// <summary>
    /// Toggles the optional hover highlight in m_info; with no info or no highlight this does
    /// nothing.
    /// </summary>
    public void ShowGlow(bool show)
    {
        if (m_info == null)
        {
            return;
        }

        if (m_info.m_hoverHighlight == null)
        {
            return;
        }

        m_info.m_hoverHighlight.SetActive(show);
    }

    /// <summary>
    /// Main and secondary text helpers get the same treatment, and while the override flag is set
    /// the state argument is ignored.
    /// </summary>
    public void SetTextColour(UtilsMenu.States state)
    {
        if (m_mainTextColourSwap != null)
        {
            foreach (TextColourSwapHelper textHelper in m_mainTextColourSwap)
            {
                if (textHelper == null)
                {
                    continue;
                }

                if (m_bUseOverrideTextColour)
                {
                    textHelper.SetOverrideColour();
                }
                else
                {
                    textHelper.SetState(state);
                }
            }
        }

        if (m_textColourSwap != null)
        {
            foreach (TextColourSwapHelper textHelper in m_textColourSwap)
            {
                if (textHelper == null)
                {
                    continue;
                }

                if (m_bUseOverrideTextColour)
                {
                    textHelper.SetOverrideColour();
                }
                else
                {
                    textHelper.SetState(state);
                }
            }
        }
    }

    /// <summary>
    /// The flag is set first so that later SetTextColour calls keep the override. The colour is
    /// then pushed to both helper arrays straight away.
    /// </summary>
    public void StartOverrideTextColour(Color colColourToOverrideWith)
    {
        m_bUseOverrideTextColour = true;

        // Override the text colour to the members of this class that can change it.
        foreach (TextColourSwapHelper textHelper in m_mainTextColourSwap)
        {
            if (textHelper == null)
            {
                continue;
            }

            textHelper.m_manualOverrideColour = colColourToOverrideWith;
            textHelper.SetOverrideColour();
        }

        foreach (TextColourSwapHelper textHelper in m_textColourSwap)
        {
            if (textHelper == null)
            {
                continue;
            }

            textHelper.m_manualOverrideColour = colColourToOverrideWith;
            textHelper.SetOverrideColour();
        }
    }

    /// <summary>
    /// Only clears the flag. The text keeps the override colour until the next SetTextColour call,
    /// such as the next hover or unselect.
    /// </summary>
    public void EndOverrideTextColour()
    {
        m_bUseOverrideTextColour = false;
    }

    /// <summary>
    /// Returns the material for the state from the first swap helper marked as main, or null when
    /// none is marked or the array is null.
    /// </summary>
    public Material GetMainMaterial(UtilsMenu.States state)
    {
        if (m_materialSwaps == null)
        {
            return null;
        }

        foreach (MaterialSwapHelper matHelper in m_materialSwaps)
        {
            if (matHelper == null)
            {
                continue;
            }

            if (matHelper.m_isMainMaterial)
            {
                return matHelper.GetMaterial(state);
            }
        }

        return null;
    }

    /// <summary>
    /// Applies the same text key to every main text helper.
    /// </summary>
    public void SetText(string textKey)
    {
        if (m_mainTextColourSwap == null)
        {
            return;
        }

        foreach (TextColourSwapHelper textHelper in m_mainTextColourSwap)
        {
            if (textHelper == null)
            {
                continue;
            }

            textHelper.SetText(textKey);
        }
    }

    /// <summary>
    /// Returns the text of the first main helper flagged m_isMenuItemText, or empty when none is
    /// flagged.
    /// </summary>
    public string GetMainText()
    {
        if (m_mainTextColourSwap == null)
        {
            return string.Empty;
        }

        foreach (TextColourSwapHelper textHelper in m_mainTextColourSwap)
        {
            if (textHelper == null)
            {
                continue;
            }

            if (textHelper.m_isMenuItemText)
            {
                return textHelper.GetText();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Public entry for state changes. Selected is refused while the item is Disabled or Locked.
    /// executeActions matters only for Unselected, where it decides whether the unselected actions
    /// run. Noof and any other value do nothing.
    /// </summary>
    public void SetState(UtilsMenu.States state, bool executeActions)
    {
        switch (state)
        {
            case UtilsMenu.States.Hovered:
                SetHoveredState();
                break;

            case UtilsMenu.States.Selected:
                if (m_currentState == UtilsMenu.States.Disabled || m_currentState == UtilsMenu.States.Locked)
                {
                    return;
                }
                Select();
                break;

            case UtilsMenu.States.Unselected:
                SetNormalState(executeActions);
                break;

            case UtilsMenu.States.Disabled:
                SetDisabledState();
                break;

            case UtilsMenu.States.Locked:
                SetLockedState();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shortcut that always runs the unselected actions.
    /// </summary>
    public void SetState(UtilsMenu.States state)
    {
        SetState(state, true);
    }

    /// <summary>
    /// Enabled means the collider is enabled, and an item without a collider counts as disabled.
    /// </summary>
    public bool IsEnabled()
    {
        if (m_collider == null)
        {
            return false;
        }

        return m_collider.enabled;
    }

    public bool IsVisible()
    {
        return m_visible;
    }

    /// <summary>
    /// Runs the select actions in list order unless the item is Disabled or Locked. When called
    /// from SetSelectedState, the state is already Selected, so the guard passes.
    /// </summary>
    public void ExecuteSelectedActions()
    {
        if (m_currentState == UtilsMenu.States.Disabled || m_currentState == UtilsMenu.States.Locked)
        {
            return;
        }

        foreach (ActionBase item in m_onSelectActions)
        {
            if (item == null)
            {
                continue;
            }

            item.Execute();
        }
    }

    /// <summary>
    /// The collider is the item's only notion of enabled; without one this does nothing.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        if (m_collider == null)
        {
            return;
        }

        m_collider.enabled = enabled;
    }

    public string ItemTag
    {
        get;
        set;
    }
    
    public UtilsMenu.States CurrentState
    {
        get
        {
            return m_currentState;
        }
    }

    /// <summary>
    /// Lets outside code raise m_onSelectionOff without a toggle being switched off.
    /// </summary>
    public void SendSelectOffEvent()
    {
        if (m_onSelectionOff != null)
        {
            m_onSelectionOff(this);
        }
    }

    // VIRTUALS
    protected virtual void InitialiseOnAwake()
    {
        // If the item has audio, check that is has an audio source.
        if (m_addAudio && m_audioSource == null)
        {
            UtilsErrors.ThrowNullRefException("MenuItem", "an Audio Source", name);
        }

        // The array is copied into a list to use Contains. The item counts as visible here unless
        // Application.platform appears in it.
        List<RuntimePlatform> invisibleOnPlatform = new List<RuntimePlatform>(m_invisibleForPlatforms);
        m_visibleForCurrentPlatform = invisibleOnPlatform.Contains(Application.platform) == false;

        // Initially set this item visibility.
        SetVisible(m_visibleOnAwake);
    }

    /// <summary>
    /// Captures the rest and hovered positions once at Start; SetHoveredState recaptures them on
    /// every hover.
    /// </summary>
    protected virtual void Initialise()
    {
        // Setup positions.
        if (m_objectToOffset != null)
        {
            m_initialPosition = m_objectToOffset.position;
            m_selectedPosition = m_objectToOffset.position + m_selectedOffset;
        }
    }

    /// <summary>
    /// Overridable selection step. Its own Disabled/Locked check also guards callers such as
    /// OnMouseUp that reach it without going through SetState.
    /// </summary>
    protected virtual void Select()
    {
        if (m_currentState == UtilsMenu.States.Disabled || m_currentState == UtilsMenu.States.Locked)
        {
            return;
        }

        // Start off in selected state.
        SetSelectedState(true);
    }

    /// <summary>
    /// Plays a random menu clip with index 1 (hover uses index 0). Sound plays only when audio is
    /// on for the item, a source is set and sound effects are enabled; a missing source is logged.
    /// </summary>
    protected void PlaySelectedAudio()
    {
        if (m_addAudio == false)
        {
            return;
        }

        if (m_audioSource == null)
        {
            Debug.LogError(string.Format("MenuItem [ID:{0}] has invalid selected audio setup.", name));
            return;
        }

        if (UtilsAudio.EnabledSoundFX == false)
        {
            return;
        }

        // Do we have any audio that links to the selected state?
        AudioClip clip = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Menu, 1);
        if (clip == null)
        {
            return;
        }

        // Play our audio.
        m_audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Cancels pending Invoke calls such as ResetToggle. It is protected so subclasses can run the
    /// same cleanup.
    /// </summary>
    protected void CallOnDestroy()
    {
        CancelInvoke();
    }

    // UNITY CALLBACKS
    void OnDestroy()
    {
        CallOnDestroy();
    }

    /// <summary>
    /// Cancels a pending ResetToggle and clears the lock directly, so a re-enabled toggle responds
    /// at once.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke();
        m_hasToggled = false;
    }

    /// <summary>
    /// Caches the renderer and collider, then fills the three action lists from components,
    /// skipping any already listed in the inspector.
    /// </summary>
    void Awake()
    {
        m_renderer = GetComponent<Renderer>();
        m_collider = GetComponent<Collider>();

        ActionBase[] actionList = GetComponents<ActionBase>();
        // Snapshot of the inspector list taken before anything is added; components on this object
        // are compared only against it.
        List<ActionBase> origActions = new List<ActionBase>(m_onSelectActions);
        foreach (ActionBase item in actionList)
        {
            if (origActions.Contains(item) == false)
            {
                m_onSelectActions.Add(item);
            }
        }

        if (m_hoveredActionsObject != null)
        {
            actionList = m_hoveredActionsObject.GetComponents<ActionBase>();
            foreach (ActionBase item in actionList)
            {
                if (m_onHoveredActions.Contains(item) == false)
                {
                    m_onHoveredActions.Add(item);
                }
            }
        }

        if (m_unselectedActionsObject != null)
        {
            actionList = m_unselectedActionsObject.GetComponents<ActionBase>();
            foreach (ActionBase item in actionList)
            {
                if (m_onUnselectedActions.Contains(item) == false)
                {
                    m_onUnselectedActions.Add(item);
                }
            }
        }

        // Called last so that SetVisible inside it sees the cached renderer and collider and the
        // finished action lists.
        InitialiseOnAwake();
    }

    void Start()
    {
        Initialise();
    }

    void Update()
    {
        
    }

    void ResetToggle()
    {
        m_hasToggled = false;
    }

    /// <summary>
    /// For toggles, each accepted selection flips m_toggleOn. Turning on, and every non-toggle
    /// selection, continues below to the Selected visuals, audio, event and actions.
    /// </summary>
    void SetSelectedState(bool playAudio)
    {
        if (m_toggleSelection)
        {
            if (m_hasToggled)
            {
                return;
            }

            // A second selection within 0.4 s is dropped.
            m_hasToggled = true;
            Invoke("ResetToggle", 0.4f);

            // TOGGLES
            m_toggleOn = !m_toggleOn;

            // Turning off runs the unselected actions, raises m_onSelectionOff and keeps the glow.
            // It leaves m_currentState, materials and meshes as they were.
            if (m_toggleOn == false)
            {
                ExecuteUnselectedActions();

                if (m_onSelectionOff != null)
                {
                    m_onSelectionOff(this);
                }

                ShowGlow(true);

                // Back to non-active state.
                return;
            }
        }

        // NON-TOGGLES / TOGGLES SELECTED
        m_currentState = UtilsMenu.States.Selected;

        // Change the material.
        SetMaterials(m_currentState);

        // Change the mesh.
        SetMesh(m_currentState);

        if (playAudio)
        {
            // Play our selected audio.
            PlaySelectedAudio();
        }

        // Callback to any listeners.
        if (m_onSelected != null)
        {
            // Listeners run before the select actions, and both run with the state already
            // Selected.
            m_onSelected(this);
        }

        // Execute any actions linked to the selected state.
        ExecuteSelectedActions();

        // Hide our visuals.
        if (m_visibleOnSelect == false)
        {
            SetVisible(false);
        }

        // Reset back to our normal state if indicated to do so.
        if (m_resetOnSelect)
        {
            // Checked again because a listener or action above may have changed the state, for
            // example by disabling the item. Only a still-Selected item goes back through
            // SetState(Unselected), which also runs the unselected actions.
            if (m_currentState == UtilsMenu.States.Selected)
            {
                SetState(UtilsMenu.States.Unselected);
            }
        }
    }

    void OnMouseEnter()
    {
        // Set our mouse over state.
        m_mouseOver = true;

        // A cursor that is not moving does not hover the item, for example when the item appears
        // under a still cursor; m_mouseOver is still recorded above.
        if (GameInput.MouseIsBeingMoved() == false)
        {
            return;
        }

        if (m_currentState == UtilsMenu.States.Disabled || m_currentState == UtilsMenu.States.Locked)
        {
            return;
        }

        // A selected item keeps its state, and only listeners hear about the hover.
        if (m_currentState == UtilsMenu.States.Selected)
        {
            if (m_onHovered != null)
            {
                m_onHovered(this, true);
            }

            return;
        }

        // Used to reset hovered states.
        if (m_currentState == UtilsMenu.States.Hovered)
        {
            // SetHoveredState returns early when the item is already Hovered. So the state is
            // first dropped to Unselected and the position restored; the hover then replays in
            // full and recaptures the rest position from the restored spot.
            m_currentState = UtilsMenu.States.Unselected;

            if (m_objectToOffset != null)
            {
                m_objectToOffset.position = m_initialPosition;
            }
        }

        SetHoveredState();
        TargetOver(true);
    }

    /// <summary>
    /// Any state other than Selected, Disabled or Locked returns to Unselected with its actions
    /// run, and then the cursor is restored.
    /// </summary>
    void OnMouseExit()
    {
        // Set our mouse over state.
        m_mouseOver = false;

        if (m_currentState == UtilsMenu.States.Disabled || m_currentState == UtilsMenu.States.Locked)
        {
            return;
        }

        // Don't reset a toggle item.
        if (m_currentState == UtilsMenu.States.Selected)
        {
            if (m_onHovered != null)
            {
                m_onHovered(this, false);
            }

            return;
        }

        SetNormalState(true);
        TargetOver(false);
    }

    void OnMouseUp()
    {
        // Check that the mouse is over this menu item - fixes problem with Menu Items getting non-mouse clicks.
        if (m_mouseOver == false)
        {
            return;
        }

        if (m_currentState == UtilsMenu.States.Disabled || m_currentState == UtilsMenu.States.Locked)
        {
            return;
        }

        // A selected non-toggle ignores further releases. Toggles pass here so the next click can
        // switch them off.
        if (m_toggleSelection == false && m_currentState == UtilsMenu.States.Selected)
        {
            return;
        }

        // A turned-off collider, from SetVisible(false) or SetEnabled(false), blocks selection
        // even in an otherwise selectable state.
        if (IsEnabled() == false)
        {
            return;
        }

        Select();
    }

    // LOCAL
    void TargetOver(bool isOver)
    {
        // Ignore if set for the paused state.
        if (UtilsMenu.IsGamePaused())
        {
            return;
        }

        // Only a cursor already switched away from Normal is changed: entering sets HUD, and
        // leaving restores the target cursor.
        if (GameCursor.GetCursorType() != Enums.CursorType.Normal)
        {
            if (isOver)
            {
                GameCursor.SetCursorType(Enums.CursorType.HUD);
            }
            else
            {
                GameCursor.RestoreTargetCursor();
            }
        }
    }

    /// <summary>
    /// Hidden, already hovered and selected items are left alone. Otherwise the glow, visuals,
    /// offset, actions and m_onHovered event follow in that order.
    /// </summary>
    void SetHoveredState()
    {
        if (m_visible == false)
        {
            return;
        }

        // Only show an action if we're not already hovered.
        if (m_currentState == UtilsMenu.States.Hovered)
        {
            return;
        }

        if (m_currentState == UtilsMenu.States.Selected)
        {
            return;
        }

        m_currentState = UtilsMenu.States.Hovered;

        // Play audio.
        if (m_addAudio)
        {
            // The hover sound needs sound effects on, a source set and that source enabled; a
            // missing clip just skips the sound.
            if (UtilsAudio.EnabledSoundFX && m_audioSource != null && m_audioSource.enabled)
            {
                AudioClip clip = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Menu, 0);
                if (clip != null)
                {
                    m_audioSource.PlayOneShot(clip);
                }
            }
        }

        ShowGlow(true);
        SetMaterials(m_currentState);
        SetMesh(m_currentState);

        // Set Text Colour.
        SetTextColour(m_currentState);

        // The rest position is taken fresh on every hover, so the hovered position is always rest
        // plus m_selectedOffset. For example, rest (0, 1, 0) with offset (0, 0.2, 0) moves the
        // object to (0, 1.2, 0), and SetNormalState puts it back at (0, 1, 0).
        if (m_objectToOffset != null)
        {
            // Setup positions.
            m_initialPosition = m_objectToOffset.position;
            m_selectedPosition = m_objectToOffset.position + m_selectedOffset;
            m_objectToOffset.position = m_selectedPosition;
        }

        ExecuteHoveredActions();

        if (m_onHovered != null)
        {
            m_onHovered(this, true);
        }
    }

    void ExecuteHoveredActions()
    {
        foreach (ActionBase action in m_onHoveredActions)
        {
            if (action == null)
            {
                continue;
            }

            action.Execute();
        }
    }

    /// <summary>
    /// Repeat calls do nothing. Unlike Disabled, the collider stays on and no event is raised, but
    /// the mouse handlers and selection still ignore Locked items.
    /// </summary>
    void SetLockedState()
    {
        if (m_currentState == UtilsMenu.States.Locked)
        {
            return;
        }

        m_currentState = UtilsMenu.States.Locked;

        SetTextColour(m_currentState);
        SetMaterials(m_currentState);
        SetMesh(m_currentState);
    }
    
    void SetDisabledState()
    {
      this.SetDisabledState(true);
    }
    
    /// <summary>
    /// Always reapplies the visuals, even when already Disabled, and turns the collider off.
    /// bTriggerEvents decides whether m_onDisabled is raised.
    /// </summary>
    void SetDisabledState(bool bTriggerEvents)
    {
        m_currentState = UtilsMenu.States.Disabled;

        SetTextColour(m_currentState);
        SetMaterials(m_currentState);
        SetMesh(m_currentState);

        SetEnabled(false);
    
        if (m_onDisabled != null && bTriggerEvents)
        {
            m_onDisabled(this);
        }
    }

    void ExecuteUnselectedActions()
    {
        foreach (ActionBase action in m_onUnselectedActions)
        {
            if (action == null)
            {
                continue;
            }

            action.Execute();
        }
    }

    void SetNormalState(bool executeActions)
    {
      this.SetNormalState(executeActions, true);
    }
    
    /// <summary>
    /// Returns early when already Unselected, so repeated calls run no actions. Otherwise it turns
    /// the collider back on, which is how a Disabled or hidden item becomes clickable again, and
    /// runs the unselected actions only when leaving Hovered or Selected.
    /// </summary>
    void SetNormalState(bool executeActions, bool bTriggerEvents)
    {
        if (m_currentState == UtilsMenu.States.Unselected)
        {
            return;
        }

        SetEnabled(true);

        if (m_currentState == UtilsMenu.States.Hovered || m_currentState == UtilsMenu.States.Selected)
        {
            if (executeActions)
            {
                ExecuteUnselectedActions();
            }
        }

        m_currentState = UtilsMenu.States.Unselected;

        ShowGlow(false);

        SetTextColour(m_currentState);
        SetMaterials(m_currentState);
        SetMesh(m_currentState);

        // Restores the rest position captured on the last hover or at Start.
        if (m_objectToOffset != null)
        {
            m_objectToOffset.position = m_initialPosition;
        }

        if (m_onHovered != null && bTriggerEvents)
        {
            m_onHovered(this, false);
        }
    }

    /// <summary>
    /// Main and secondary text both follow the flag.
    /// </summary>
    void SetTextVisibility(bool visible)
    {
        // Only apply to main text.
        if (m_mainTextColourSwap != null)
        {
            foreach (TextColourSwapHelper textHelper in m_mainTextColourSwap)
            {
                if (textHelper == null)
                {
                    continue;
                }

                textHelper.SetVisible(visible);
            }
        }

        if (m_textColourSwap != null)
        {
            foreach (TextColourSwapHelper textHelper in m_textColourSwap)
            {
                if (textHelper == null)
                {
                    continue;
                }

                textHelper.SetVisible(visible);
            }
        }
    }

    /// <summary>
    /// Each helper picks its own material for the state, and null entries are skipped.
    /// </summary>
    void SetMaterials(UtilsMenu.States state)
    {
        if (m_materialSwaps == null)
        {
            return;
        }

        foreach (MaterialSwapHelper matHelper in m_materialSwaps)
        {
            if (matHelper == null)
            {
                continue;
            }

            matHelper.SetState(state);
        }
    }

    /// <summary>
    /// Only the mesh whose index equals the state's integer value is active, and every other mesh
    /// is deactivated. With three meshes and a state of value 1, index 1 is on and 0 and 2 are off.
    /// A state beyond the array turns them all off.
    /// </summary>
    void SetMesh(UtilsMenu.States state)
    {
        if (m_meshSwaps == null)
        {
            return;
        }

        int meshState = (int)state;

        // Ensure that we are reusing any mesh from the deactive list.
        for (int meshIndex = 0; meshIndex < m_meshSwaps.Length; ++meshIndex)
        {
            if (m_meshSwaps[meshIndex] == null)
            {
                continue;
            }

            bool active = meshState == meshIndex;
            m_meshSwaps[meshIndex].SetActive(active);
        }
    }
}
