/*
 * Drives an animated briefing panel that covers the HUD until the player picks a button. Start
 * hides the title, the lines and both menus and turns off the HUD items. It then wires either the
 * difficulty row or the single button to HandleButtonSelected, depending on whether this is the
 * first level section and not the tutorial. OnShow waits 0.3 s before Show reveals everything and
 * sets the static BriefScreenIsActive flag, and a selection hides it again. OnHidden restores the
 * HUD, raises m_onBriefEnded and one second later deactivates the parent object. The delayed steps
 * use Invoke with method names as strings, so renaming Show, HighlightFirstButton or DisableBrief
 * breaks them without a compile error.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
public class BriefScreen : MonoBehaviour
{
    public delegate void OnBriefEnded();

    /// <summary>
    /// Raised from OnHidden after the HUD is restored and m_audio is stopped, one second before the
    /// parent is deactivated.
    /// </summary>
    public event OnBriefEnded m_onBriefEnded;

    public MenuControllerHorizontal m_controllerDifficultyButtons;

    public MenuControllerButton m_controllerSingleButton;

    public List<LocalisedText> m_lines = new List<LocalisedText>();

    public LocalisedText m_title;

    public AudioSource m_audio;

    public bool m_setSingleButtonInfo = true;
    
    public GameObject m_xboxSelectButtonParent;

    /// <summary>
    /// Static, so every instance shares it: SetVisible sets it true when Show runs and false once a
    /// button is selected.
    /// </summary>
    public static bool BriefScreenIsActive { get; private set; }

    private Animator m_animator;
    private AudioSource m_audioSourceSFX;
    private HudGameItems m_hudItemsToDisable;
    /// <summary>
    /// Chooses which menu SetVisible drives: true means the difficulty row, false means the single
    /// button.
    /// </summary>
    private bool m_firstSection = true;

    private void OnDestroy()
    {
        // Drops pending Invoke calls so Show, HighlightFirstButton or DisableBrief never run on a
        // destroyed object.
        CancelInvoke();
    }

    private void OnDisable()
    {
        // This also runs when DisableBrief deactivates the parent, which cancels anything still
        // queued.
        CancelInvoke();
    }

    private void Start()
    {
        GameCursor.SetEnabled(false);
        m_animator = GetComponent<Animator>();

        m_audioSourceSFX = GetComponent<AudioSource>();
        if (m_audioSourceSFX == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source - Brief SFX", name);
        }

        if (m_animator == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Animator", name);
        }

        // Check whether first level section is playing. 
        m_firstSection = GameManager.IsAtFirstLevelSection();

        // WORKAROUND - Controller cannot navigate vertically or horizontally.
        if(GameManager.CurrentLevel == UtilsGame.GetTutorialSceneName())
        {
            // Forcing false makes the tutorial use the single button even when it is the first
            // section.
            m_firstSection = false;
        }

        // Check what menu controller is going to be used for the brief.
        if (m_firstSection)
        {
            if (m_controllerDifficultyButtons == null)
            {
                UtilsErrors.ThrowNullRefException(GetType().Name, "Menu controller for difficulty buttons", name);
            }
            else
            {
                m_controllerDifficultyButtons.m_onItemSelectedEvent += HandleButtonSelected;
            }
        }
        else
        {
            if (m_controllerSingleButton == null)
            {
                UtilsErrors.ThrowNullRefException(GetType().Name, "Game Menu Item button script", name);
            }
            else
            {
                // Called before subscribing, so the button already carries the current
                // difficulty's label and materials.
                SetSingleButtonMaterials();
                
                if (m_controllerSingleButton.m_button != null)
                {
                    m_controllerSingleButton.m_button.m_onSelected += HandleButtonSelected;
                }
            }
        }

        // Disable difficulty buttons
        SetEnabledDifficultyMenu(false);

        // Disable main menu buttons.
        SetEnabledSingleButtonMenu(false);

        // Disable title
        if (m_title != null)
        {
            m_title.gameObject.SetActive(false);
        }

        // An empty list is reported through UtilsErrors; otherwise every line stays hidden until
        // Show.
        if (m_lines.Count == 0)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "No lines", name);
        }
        else
        {            
            // Hide all the lines.
            SetLinesVisible(false);
        }

        // The HUD items stay hidden from here until OnHidden. If none are found, only a warning is
        // logged and OnHidden has nothing to restore.
        m_hudItemsToDisable = FindObjectOfType<HudGameItems>();
        if (m_hudItemsToDisable == null)
        {
            Debug.LogWarning(string.Format("{0}: Hud Items GameObject to disable. - {1}", GetType().Name, name));
        }
        else
        {
            m_hudItemsToDisable.SetActiveHudItems(false);
        }

        InitialiseXboxSelectButton(m_firstSection);
    }

    /// <summary>
    /// A null controller makes this a no-op. Enabling also queues HighlightFirstButton 0.2 s later,
    /// so controller input starts on index 0.
    /// </summary>
    private void SetEnabledDifficultyMenu(bool enabled)
    {
        if (m_controllerDifficultyButtons == null)
        {
            return;
        }
        m_controllerDifficultyButtons.gameObject.SetActive(enabled);
        m_controllerDifficultyButtons.SetEnabled(enabled);
        if (enabled)
        {
            // Select button.
            Invoke("HighlightFirstButton", 0.2f);
        }
    }

    /// <summary>
    /// Runs from the Invoke in SetEnabledDifficultyMenu; it enables the controller again and
    /// highlights index 0 regardless of what happened during the delay.
    /// </summary>
    private void HighlightFirstButton()
    {
        if (m_controllerDifficultyButtons == null)
        {
            return;
        }

        // Highlight first button.
        m_controllerDifficultyButtons.SetEnabled(true);
        m_controllerDifficultyButtons.HighlightIndex(0);
    }

    private void SetEnabledSingleButtonMenu(bool enabled)
    {
        if (m_controllerSingleButton == null) 
        {
            return;
        }
        m_controllerSingleButton.gameObject.SetActive(enabled);
        m_controllerSingleButton.SetEnabled(enabled);
    }

    private void OnSpawn()
    {
        // True selects m_briefScreenStartClip.
        PlaySFXAudio(true);
    }

    /// <summary>
    /// Show runs 0.3 s later rather than straight away.
    /// </summary>
    private void OnShow()
    {

        // Invoke show of text as animation was being a bit buggy.
        Invoke("Show", 0.3f);
    }

    private void Show()
    {
        // Reveals the brief, then switches the game cursor back on, since Start turned it off.
        SetVisible(true);

        // Activate game cursor.
        GameCursor.SetCursorType(Enums.CursorType.Normal);
        GameCursor.SetEnabled(true);
    }

    private void OnHideTriggered()
    {
        PlaySFXAudio(false);
    }

    /// <summary>
    /// Returns silently when sound FX are disabled or when the AudioSource, the menu audio asset or
    /// the chosen clip is missing. Stopping first means the end clip cuts off a start clip that is
    /// still playing.
    /// </summary>
    private void PlaySFXAudio(bool start)
    {
        if (!UtilsAudio.EnabledSoundFX)
        {
            return;
        }

        if (m_audioSourceSFX == null)
        {
            return;
        }

        AudioMenu audioAsset = UtilsAudio.GetMenuAudioAsset();

        if (audioAsset == null)
        {
            return;
        }

        AudioClip clip = start ? audioAsset.m_briefScreenStartClip : audioAsset.m_briefScreenEndClip;

        if (clip == null)
        {
            return;
        }

        m_audioSourceSFX.Stop();
        m_audioSourceSFX.clip = clip;
        m_audioSourceSFX.Play();
    }

    private void SetVisible(bool visible)
    {
        BriefScreenIsActive = visible;
        
        // Show or hide difficulty buttons.
        if (m_firstSection)
        {
            // Only the menu chosen in Start is touched; the other stays off as Start left it.
            SetEnabledDifficultyMenu(visible);
        }
        else
        {
            SetEnabledSingleButtonMenu(visible);
        }

        // Show or hide title
        if (m_title != null)
        {
            m_title.gameObject.SetActive(visible);
        }


        // Show or hide lines.
        SetLinesVisible(visible);
    }

    /// <summary>
    /// Null entries are skipped rather than reported.
    /// </summary>
    private void SetLinesVisible(bool visible)
    {
        foreach(LocalisedText line in m_lines)
        {
            if (line == null)
            {
                continue;
            }

            line.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Undoes Start's HUD change and stops m_audio, which is separate from the SFX source, before
    /// telling listeners the brief ended.
    /// </summary>
    private void OnHidden()
    {
        // Reactivate hud
        if (m_hudItemsToDisable != null)
        {
            m_hudItemsToDisable.SetActiveHudItems(true);
        }

        if(m_audio != null)
        {
            m_audio.Stop();
        }

        // Call listeners
        if (m_onBriefEnded != null)
        {
            m_onBriefEnded();
        }

        // Deactivate parent
        Invoke("DisableBrief", 1.0f);
    }

    /// <summary>
    /// Deactivating the parent also disables this component, so OnDisable runs and clears any
    /// remaining Invoke calls.
    /// </summary>
    private void DisableBrief()
    {
        if (transform.parent != null)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both menus share this handler; the selected item is not inspected, and any selection hides
    /// the brief.
    /// </summary>
    private void HandleButtonSelected(GameMenuItem item)
    {
        SetVisible(false);
    }

    /// <summary>
    /// Skipped when m_setSingleButtonInfo is off or the button is missing. Otherwise it labels the
    /// button with the current difficulty's m_modeKey and gives the Selected, Hovered and
    /// Unselected states the same m_active material, so the button looks the same in every state.
    /// </summary>
    private void SetSingleButtonMaterials()
    {
        if (!m_setSingleButtonInfo)
        {
            return;
        }
        if (m_controllerSingleButton == null || m_controllerSingleButton.m_button == null)
        {
            return;
        }
        DifficultyModeAsset difficultyAsset = UtilsEffects.GetDifficultyModeAsset(GameManager.CurrentDifficultyMode);
        if (difficultyAsset == null)
        {
            return;
        }

        // Set text.
        m_controllerSingleButton.m_button.SetText(difficultyAsset.m_modeKey);

        // Go through swappers and replaces ones set to grab difficulty.
        foreach(MaterialSwapHelper swap in m_controllerSingleButton.m_button.m_materialSwaps)
        {
            if (swap == null)
            {
                continue;
            }

            swap.ReplaceMaterial(difficultyAsset.m_active, UtilsMenu.States.Selected);
            swap.ReplaceMaterial(difficultyAsset.m_active, UtilsMenu.States.Hovered);
            swap.ReplaceMaterial(difficultyAsset.m_active, UtilsMenu.States.Unselected);
        }
    }

    /// <summary>
    /// Keeps the select-button parent hidden whichever menu is in use.
    /// </summary>
    private void InitialiseXboxSelectButton(bool m_firstSection)
    {
        if (m_xboxSelectButtonParent != null)
        {
            m_xboxSelectButtonParent.SetActive(false);
        }
    }
}
