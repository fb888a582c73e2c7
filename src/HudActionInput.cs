/*
 * Shows the on-screen prompt for one input action: a keyboard or mouse group, an optional
 * alternative key, an "or" label and, when a controller is connected, that controller's button
 * icon in the right slot. SetHudInput is the entry point; it hides every element, looks up the
 * action's objective entry, lays out the PC side through SetIconPC and then adds the controller
 * icon through SetConsoleIcon. The Vector3 fields are local positions picked per layout, so the
 * scene must supply them. Awake reports missing object references and then hides everything.
 */
using UnityEngine;

public class HudActionInput : MonoBehaviour
{
    /// <summary>
    /// Parent of the PC input icons; SetIconPC moves this one object between the left, middle and
    /// right positions instead of moving each icon.
    /// </summary>
    public GameObject m_mouseKeyboardParent;

    public GameObject m_mouseIcon;
    public GameObject m_keyIcon;

    public GameObject m_keyboardAlternative;
    public GameObject m_keyboardAlternativeIcon;

    public LocalisedText m_pcText;
    public LocalisedText m_orText;
    public LocalisedText m_keyboardAlternativeText;

    /// <summary>
    /// m_rightIcon and m_iconAlternative_RB_LB are the narrow and wide renderers used by
    /// SetRightIcon; m_singleIcon and m_iconMiddle_RB_LB are the same pair for SetMiddleIcon.
    /// </summary>
    public MeshRenderer m_singleIcon;
    public MeshRenderer m_rightIcon;
    public MeshRenderer m_iconMiddle_RB_LB;
    public MeshRenderer m_iconAlternative_RB_LB;

    /// <summary>
    /// Local positions for the PC group: left when a controller icon shares the row, the
    /// WithAlternativeKey variant when an alternative key is also shown, middle when no controller
    /// is connected, and right when no controller is connected and an alternative key is shown.
    /// </summary>
    public Vector3 m_leftPosition;
    public Vector3 m_leftPositionWithAlternativeKey;
    public Vector3 m_middlePosition;
    public Vector3 m_rightPosition;

    /// <summary>
    /// Local positions for the alternative-key box: the left variant when a controller is
    /// connected, m_positionAlternativeKey when none is.
    /// </summary>
    public Vector3 m_leftPositionAlternativeKey;
    public Vector3 m_positionAlternativeKey;

    /// <summary>
    /// Positions for the "or" label, which appears only when a controller is connected; the
    /// WithAlternativeKey variant applies when an alternative key is shown.
    /// </summary>
    public Vector3 m_orPosition;
    public Vector3 m_orPositionWithAlternativeKey;

    /// <summary>
    /// HideAll runs first so no earlier prompt lingers, which means None or an action without an
    /// objective entry leaves the prompt empty. The middle argument is true exactly when no
    /// controller is connected; that centres the PC group and suppresses the "or" label, and
    /// SetConsoleIcon returns early in the same case.
    /// </summary>
    public void SetHudInput(UtilsInput.Action action)
    {
        HideAll();

        if (action == UtilsInput.Action.None)
        {
            return;
        }

        ObjectiveInfo info = UtilsInput.GetObjectiveForAction(action);

        if (info == null)
        {
            return;
        }

        SetIconPC(info.m_isMouseInput, !GameInput.HasConnectedController(), info.m_inputKey, info.m_inputKeyAlternative);
        SetConsoleIcon(info.m_action);
    }

    /// <summary>
    /// Each required reference gets its own check so the report through UtilsErrors names the
    /// missing field and this object. m_keyboardAlternativeIcon and m_keyboardAlternativeText are
    /// not checked; SetIconPC tolerates their absence.
    /// </summary>
    private void Awake()
    {
        if (m_mouseKeyboardParent == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Mouse Keyboard Gameobject parent", name);
        }

        if (m_mouseIcon == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Mouse Icon", name);
        }

        if (m_pcText == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "PC Text", name);
        }

        if (m_orText == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "OR Text", name);
        }

        if (m_singleIcon == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Single Icon - Mesh renderer", name);
        }

        if (m_keyIcon == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Key Icon", name);
        }

        if (m_keyboardAlternative == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Keyboard alternative gameobject", name);
        }

        if (m_rightIcon == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Right Icon - Mesh renderer", name);
        }

        if (m_iconMiddle_RB_LB == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Icon Middle RB LB - Mesh renderer", name);
        }

        if (m_iconAlternative_RB_LB == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Icon Alternative RB LB - Mesh renderer", name);
        }

        // Starts with every element hidden until SetHudInput is called.
        HideAll();
    }

    /// <summary>
    /// Each element is null-checked so hiding still works after Awake has reported a missing
    /// reference. For the alternative key, only the m_keyboardAlternative object is switched off
    /// here.
    /// </summary>
    private void HideAll()
    {
        if (m_mouseIcon != null)
        {
            m_mouseIcon.SetActive(false);
        }

        if (m_pcText != null)
        {
            m_pcText.SetVisibility(false);
        }

        if (m_orText != null)
        {
            m_orText.gameObject.SetActive(false);
        }

        if (m_singleIcon != null)
        {
            m_singleIcon.gameObject.SetActive(false);
        }

        if (m_keyIcon != null)
        {
            m_keyIcon.gameObject.SetActive(false);
        }

        if (m_keyboardAlternative != null)
        {
            m_keyboardAlternative.SetActive(false);
        }

        if (m_rightIcon != null)
        {
            m_rightIcon.gameObject.SetActive(false);
        }

        if (m_iconMiddle_RB_LB != null)
        {
            m_iconMiddle_RB_LB.gameObject.SetActive(false);
        }

        if (m_iconAlternative_RB_LB != null)
        {
            m_iconAlternative_RB_LB.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the material on the wide renderer when longIcon is set, otherwise on the single one,
    /// and shows it; if the chosen renderer is missing, nothing is shown.
    /// </summary>
    private void SetMiddleIcon(Material material, bool longIcon)
    {
        if (longIcon)
        {
            if (m_iconMiddle_RB_LB == null)
            {
                return;
            }

            m_iconMiddle_RB_LB.material = material;
            m_iconMiddle_RB_LB.gameObject.SetActive(true);
        }
        else
        {
            if (m_singleIcon == null)
            {
                return;
            }

            m_singleIcon.material = material;
            m_singleIcon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as SetMiddleIcon but for the right slot, which SetConsoleIcon fills with the controller
    /// button.
    /// </summary>
    private void SetRightIcon(Material material, bool longIcon)
    {
        if (longIcon)
        {
            if (m_iconAlternative_RB_LB == null)
            {
                return;
            }

            m_iconAlternative_RB_LB.material = material;
            m_iconAlternative_RB_LB.gameObject.SetActive(true);
        }
        else
        {
            if (m_rightIcon == null)
            {
                return;
            }

            m_rightIcon.material = material;
            m_rightIcon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lays out the PC side. With a controller connected (middle false) and an alternative key, the
    /// group goes to m_leftPositionWithAlternativeKey, the alternative box to
    /// m_leftPositionAlternativeKey and the "or" label to m_orPositionWithAlternativeKey. With no
    /// controller and no alternative key, the group sits at m_middlePosition and no "or" is shown.
    /// </summary>
    private void SetIconPC(bool useMouse, bool middle, string inputKey, string alternativeKey)
    {
        bool hasAlt = !string.IsNullOrEmpty(alternativeKey);

        if (m_mouseKeyboardParent != null)
        {
            Vector3 leftPos = hasAlt ? m_leftPositionWithAlternativeKey : m_leftPosition;
            m_mouseKeyboardParent.transform.localPosition = middle ? m_middlePosition : leftPos;
        }

        if (useMouse)
        {
            if (m_mouseIcon != null)
            {
                m_mouseIcon.SetActive(true);
            }
        }
        else
        {
            if (m_keyIcon != null)
            {
                // The key frame appears only when the localised key text is exactly one character;
                // "E" gets a frame, while a longer label shows as text alone.
                string keyText = LocalisationManager.GetText(inputKey);

                if (!string.IsNullOrEmpty(keyText) && keyText.Length == 1)
                {
                    m_keyIcon.SetActive(true);
                }
            }
        }

        if (hasAlt)
        {
            // The CONTROLS_MINUS_PLUS key hides the alternative icon and shows the localised plus
            // and minus words joined by a space; any other alternative key is passed to the text
            // as it is, and its icon is shown.
            bool isMinusPlus = UtilsText.CompareStrings(alternativeKey, "CONTROLS_MINUS_PLUS");

            if (m_keyboardAlternativeIcon != null)
            {
                m_keyboardAlternativeIcon.SetActive(!isMinusPlus);
            }

            if (m_keyboardAlternativeText != null)
            {
                if (isMinusPlus)
                {
                    string text = string.Format("{0} {1}", LocalisationManager.GetText("ATTRIBUTES_PLUS"), LocalisationManager.GetText("ATTRIBUTES_MINUS"));
                    m_keyboardAlternativeText.FormatText(text);
                }
                else
                {
                    m_keyboardAlternativeText.FormatText(alternativeKey);
                }
            }

            if (m_keyboardAlternative != null)
            {
                m_keyboardAlternative.transform.localPosition = middle ? m_positionAlternativeKey : m_leftPositionAlternativeKey;
                m_keyboardAlternative.SetActive(true);
            }

            // With no controller, the alternative box takes m_positionAlternativeKey and the PC
            // group is pushed to m_rightPosition, overriding the middle position set earlier.
            if (m_mouseKeyboardParent != null && middle)
            {
                m_mouseKeyboardParent.transform.localPosition = m_rightPosition;
            }
        }

        if (m_pcText != null)
        {
            // The primary key is always written to the PC text, for mouse actions too.
            m_pcText.FormatText(inputKey);
            m_pcText.SetVisibility(true);
        }

        // The "or" label separates the PC side from the controller icon, so it shows only when a
        // controller is connected.
        if (middle == false && m_orText != null)
        {
            m_orText.transform.localPosition = hasAlt ? m_orPositionWithAlternativeKey : m_orPosition;
            m_orText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Chooses the icon set from the first controller: Xbox One and 360 use the XBox set, PS3 and
    /// PS4 use the PS4 set, and any other controller type gets no icon.
    /// </summary>
    private void SetConsoleIcon(UtilsInput.Action action)
    {
        UtilsInput.Platform platform = UtilsInput.Platform.Keyboard;

        if (GameInput.HasConnectedController() == false)
        {
            return;
        }

        if (GameInput.ControllerOne == GameInput.ControllerType.XBoxOne || GameInput.ControllerOne == GameInput.ControllerType.XBox360)
        {
            platform = UtilsInput.Platform.XBox;
        }
        else if (GameInput.ControllerOne == GameInput.ControllerType.PS3 || GameInput.ControllerOne == GameInput.ControllerType.PS4)
        {
            platform = UtilsInput.Platform.PS4;
        }
        else
        {
            return;
        }

        Material material = UtilsInput.GetMaterialForAction(platform, action);

        // A null material leaves the right slot empty.
        if (material == null)
        {
            return;
        }

        // RotateCamera takes the wide right renderer, because both icon sets answer it with their
        // bumper material; every other action uses the narrow one.
        bool longIcon = action == UtilsInput.Action.RotateCamera;

        SetRightIcon(material, longIcon);
    }
}
