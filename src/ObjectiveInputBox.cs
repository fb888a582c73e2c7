using UnityEngine;

/// <summary>
/// Tutorial hint box that shows the input prompt (key, mouse or pad button) for one action.
/// </summary>
public class ObjectiveInputBox : MonoBehaviour
{
    public GameObject m_parentItem;         // Base of the box's object hierarchy
    public HudActionInput m_hudActionInput; // Draws the prompt for the action

    /// <summary>
    /// Shows the box with the prompt for the action; showing it again replaces the prompt.
    /// </summary>
    public void Show(UtilsInput.Action action)
    {
        // The box is turned on before the prompt is set, so a prompt under it has run its Awake
        // (which hides every icon) before SetHudInput turns the right ones on.
        SetVisible(true);

        if (m_hudActionInput != null)
        {
            m_hudActionInput.SetHudInput(action);
        }
    }

    /// <summary>
    /// Hides the box and clears its prompt.
    /// </summary>
    public void Hide()
    {
        if (m_hudActionInput != null && m_hudActionInput.gameObject.activeInHierarchy)
        {
            m_hudActionInput.SetHudInput(UtilsInput.Action.None);
        }

        SetVisible(false);
    }

    private void Awake()
    {
        if (m_parentItem == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject parent item", name);
        }
        else
        {
            // Starts hidden until a hint action shows it.
            m_parentItem.SetActive(false);
        }

        if (m_hudActionInput == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Hud Action Input", name);
        }
    }

    private void SetVisible(bool visible)
    {
        if (m_parentItem == null)
        {
            return;
        }

        m_parentItem.SetActive(visible);
    }
}
