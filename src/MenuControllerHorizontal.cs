using UnityEngine;

/// <summary>
/// Horizontal menu controller.
/// This will fill items horizontally.
/// </summary>
public class MenuControllerHorizontal : MenuController
{
    //----------------------------------------
    // Public variables

    // Highlight the menu when enabled
    public bool m_highlightMenuOnEnabled;

    // Menu whose highlighted index is mirrored by this menu
    public MenuControllerHorizontal m_mirrorIndexFromMenu;

    // Is this menu A = OK or Yes and B = No or Cancel
    public bool m_isA2ButtonYesNoOrOkCancelMenuOnConsole;

    // Index to use for the 'Yes' or 'OK' control if this is a special menu with 'Yes' or 'No' and 'Ok' or 'Cancel'
    public int m_iIndexOfYesOrOkButton;

    // Index to use for the 'No' or 'Cancel' control if this is a special menu with 'Yes' or 'No' and 'Ok' or 'Cancel'
    public int m_iIndexOfNoOrCancelButton = 1;

    //----------------------------------------
    // Public methods

    /// <summary>
    /// Determines if a menu is mirroring another menu
    /// </summary>
    public override bool IsMirroring()
    {
        return null != m_mirrorIndexFromMenu;
    }

    /// <summary>
    /// The menu may be enabled only when it mirrors nothing, or when the source menu's highlighted
    /// item is also counted as selected by that menu.
    /// </summary>
    public override bool CanEnable()
    {
        if (m_mirrorIndexFromMenu == null)
        {
            return true;
        }
        GameMenuItem selectedItem = m_mirrorIndexFromMenu.GetHighlightedItem();

        if (selectedItem == null || selectedItem.m_info == null)
        {
            return false;
        }

        // A multi-select source records its choices in m_selectedItemsIndex, while a single-select
        // source is checked against its highlighted index.
        if (m_mirrorIndexFromMenu.m_maxSelectedItems > 1)
        {
            if (m_mirrorIndexFromMenu.m_selectedItemsIndex.Contains(selectedItem.m_info.m_index))
            {
                return true;
            }

        }
        else
        {
            if (m_mirrorIndexFromMenu.m_highlightedIndex == selectedItem.m_info.m_index)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An index counts as valid only if it is in range, not null, neither Disabled nor Locked, and
    /// both visible and enabled.
    /// </summary>
    public override bool HasValidIndex(int index)
    {
        if (index < 0 || index >= m_menuItems.Count)
        {
            return false;
        }

        if (m_menuItems[index] == null)
        {
            return false;
        }

        if (m_menuItems[index].CurrentState == UtilsMenu.States.Disabled)
        {
            return false;
        }

        if (m_menuItems[index].CurrentState == UtilsMenu.States.Locked)
        {
            return false;
        }

        if (m_menuItems[index].IsVisible() == false || m_menuItems[index].IsEnabled() == false)
        {
            return false;
        }

        return true;
    }

    //----------------------------------------
    // Protected Methods

    /// <summary>
    /// Called when the menu is enabled
    /// </summary>
    protected override void OnMenuEnabled()
    {
        // IsA2ButtonMenuOnConsole always returns false here, so this branch always runs.
        if (!IsA2ButtonMenuOnConsole())
        {
            if (m_mirrorIndexFromMenu == null)
            {
                base.OnMenuEnabled();
            }
            else
            {
                GameMenuItem selectedItem = m_mirrorIndexFromMenu.GetHighlightedItem();

                if (selectedItem != null && selectedItem.m_info != null)
                {
                    // A mirroring menu takes its highlight from the source item's m_info.m_index
                    // instead of its own remembered index, so the two menus stay in step.
                    m_highlightedIndex = selectedItem.m_info.m_index;

                    if (IsValidHighlightIndex())
                    {
                        m_menuItems[m_highlightedIndex].SetState(UtilsMenu.States.Hovered);
                    }
                }
            }
        }
    }

    protected override void HighlightMenuOnEnabled()
    {
        if (m_highlightMenuOnEnabled)
        {
            if (!IsA2ButtonMenuOnConsole())
            {
                base.HighlightMenuOnEnabled();
            }
        }
    }

    /// <summary>
    /// Called when the menu is disabled
    /// </summary>
    protected override void OnMenuDisabled()
    {
        // Only mirroring menus reset their items when disabled, and Locked and Disabled items keep
        // their state.
        if (m_mirrorIndexFromMenu != null)
        {
            // Deselect all menu items
            foreach (GameMenuItem item in m_menuItems)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.CurrentState == UtilsMenu.States.Locked || item.CurrentState == UtilsMenu.States.Disabled)
                {
                    continue;
                }

                item.SetState(UtilsMenu.States.Unselected);
            }
        }
    }

    /// <summary>
    /// Called by the MenuController once its state is validated
    /// </summary>
    protected override void OnMenuUpdate()
    {

        if (GetInputMenuRight())
        {
            // A mirroring menu ignores left and right, because its highlight is driven by the
            // source menu, but it can still select.
            if (m_mirrorIndexFromMenu == null)
            {
                HighlightNextItem();
            }
        }
        else if (GetInputMenuLeft())
        {
            if (m_mirrorIndexFromMenu == null)
            {
                HighlightPreviousItem();
            }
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

        // Items under a parent take the parent's local x, which suits items wrapped in a
        // container; items without a parent use their own x.
        if (m_menuItems[m_highlightedIndex].transform.parent == null)
        {
            position.x = m_menuItems[m_highlightedIndex].transform.localPosition.x;
        }
        else
        {
            position.x = m_menuItems[m_highlightedIndex].transform.parent.transform.localPosition.x;
        }

        marker.transform.localPosition = position;
    }

    //----------------------------------------
    // Private methods

    /// <summary>
    /// Gets whether this menu is A=OK and B = Cancel or A= Yes and B = No
    /// </summary>
    private bool IsA2ButtonMenuOnConsole()
    {
        return false;
    }

    void Awake()
    {
        InitialiseOnAwake();
    }

    void Start()
    {
        Initialise();
    }

    /// <summary>
    /// Update the menu, or handle the Yes/No or OK/Cancel inputs
    /// </summary>
    void Update()
    {
        // Because IsA2ButtonMenuOnConsole always returns false, this two-button path never runs
        // and Update always falls through to MenuUpdate.
        if (IsA2ButtonMenuOnConsole())
        {
            // No hover highlights
            if (IsValidHighlightIndex() && null != m_menuItems[m_highlightedIndex].m_info.m_hoverHighlight && m_menuItems[m_highlightedIndex].m_info.m_hoverHighlight.activeSelf)
            {
                m_menuItems[m_highlightedIndex].m_info.m_hoverHighlight.SetActive(false);
            }

            if (GetInputMenuNext())
            {
                // considered an OK or Yes
                m_menuItems[m_iIndexOfYesOrOkButton].ExecuteSelectedActions();
            }
            else if (GetInputMenuBack())
            {
                // considered a Cancel or No
                m_menuItems[m_iIndexOfNoOrCancelButton].ExecuteSelectedActions();
            }
        }
        else
        {
            MenuUpdate();
        }
    }
}
