/// <summary>
/// The keyboard or mouse prompt shown for an action: which input the PC prompt names.
/// </summary>
[System.Serializable]
public class ObjectiveInfo
{
    /// <summary>
    /// The action the prompt is for.
    /// </summary>
    public UtilsInput.Action m_action;

    /// <summary>
    /// True when the action is a mouse input, shown by the mouse icon.
    /// </summary>
    public bool m_isMouseInput;

    /// <summary>
    /// The key shown for the action.
    /// </summary>
    public string m_inputKey;

    /// <summary>
    /// A second key for the action; empty when there is none.
    /// </summary>
    public string m_inputKeyAlternative;
}
