using UnityEngine;

/// <summary>
/// Vertical menu controller.
/// This will fill items vertically.
/// </summary>
public class MenuControllerVertical : MenuController
{
    /// <summary>
    /// Called by the MenuController once its state is validated
    /// </summary>
	protected override void OnMenuUpdate()
    {
        // Down advances the highlight and up moves it back. Only one input is handled per frame.
        if (GetInputMenuDown())
        {
            HighlightNextItem();
        }
        else if (GetInputMenuUp())
        {
            HighlightPreviousItem();
        }
        else if (GetInputMenuNext())
        {
            SelectItem();
        }
    }

    /// <summary>
    /// Moves the marker to the highlighted index (specified by m_highlightedIndex).
    /// </summary>
    protected override void MoveMarker(GameObject marker)
    {
        Vector3 position = marker.transform.localPosition;

        // The y value comes from the parent when there is one, matching the horizontal
        // controller's use of the parent for x.
        if (m_menuItems[m_highlightedIndex].transform.parent == null)
        {
            position.y = m_menuItems[m_highlightedIndex].transform.localPosition.y;
        }
        else
        {
            position.y = m_menuItems[m_highlightedIndex].transform.parent.transform.localPosition.y;
        }

        marker.transform.localPosition = position;
    }

    void Awake()
    {
        InitialiseOnAwake();
    }

    void Start()
    {
        Initialise();
    }

    void Update()
    {
        MenuUpdate();
    }
}
