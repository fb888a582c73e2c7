using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class simplifies creating menus by managing menu items and controllers.
/// </summary>
public class MenusManager : MonoBehaviour
{
#region Public Enums

    public enum Orientation
    {
        Vertical,
        Horizontal,
    }

#endregion

#region Public Params

    public bool m_startEnabled;                 // Do we enable this menu automatically at the start
    public Orientation m_orientation = Orientation.Horizontal;  // The orientation of the controllers managed by this menu
    public bool m_invertSelection;              // Invert menu rotation
    public bool m_wrap = true;                  // Whether to wrap when selecting menu controllers
    public bool m_rememberActiveSubMenuWhenDisabled;    // Remember which sub menu is active when this menu is set to disabled/enabled

    /// <summary>
    /// After SortListByIndex, the position of each controller in this list equals its m_menuIndex.
    /// </summary>
    public List<BaseMenuController> m_controllers = new List<BaseMenuController>();

#endregion

#region Public Members

    public bool m_enabled { get; private set; }

#endregion

#region Private Params

    // Whether this menu has been initialised
    private bool m_hasInitialised = false;

    //-----------------------------
    // Private variables

    private int m_index = -1;			// The current controller index
    /// <summary>
    /// This throttles next and previous switching. It is cleared 0.1s after each switch by
    /// ResetEnableNextPrevious.
    /// </summary>
    private bool m_canEnableNextPrevious = true;    // To track wheter the next or previous can be enabled/disabled

#endregion

#region Public Events

	//-----------------------------
	// Public events

    public event BaseMenuController.OnItemHighlightedEvent m_onItemHighlighted;

#endregion

    /// <summary>
    /// Clears all highlights on menu items and menu controllers.
    /// </summary>
    public void ClearHighlights()
    {
        foreach (BaseMenuController item in m_controllers)
        {
            item.ClearHighlight();
        }
    }

    /// <summary>
    /// Returns the currently highlighted item.
    /// </summary>
    public GameMenuItem GetHighlightedItem(int menuIndex)
    {
        if (menuIndex < 0 || menuIndex >= m_controllers.Count)
        {
            return null;
        }

        return m_controllers[menuIndex].GetHighlightedItem();
    }

    /// <summary>
    /// Sets the current menu controller active.
    /// </summary>
    public void SetEnabled()
    {
        m_enabled = true;

        if (m_rememberActiveSubMenuWhenDisabled)
        {
            // m_index is -1 only before any controller has been chosen, so in that case the first
            // controller is used.
            SelectIndex((m_index == -1) ? 0 : m_index);
        }
        else
        {
            SelectIndex(0);
        }
    }

    /// <summary>
    /// Set Menu Enabled and Select Index
    /// </summary>
    public void SetEnabledAndSelect(int indexToSelect)
    {
        m_enabled = true;
        Initialise();
        SelectIndex(indexToSelect);
    }

    /// <summary>
    /// Set Menu Enabled and Select Index, and Select sub Menu Index
    /// </summary>
    public void SetEnabledAndSelect(int indexToSelect, int controllerIndexToSelect)
    {
        SetEnabledAndSelect(indexToSelect);

        // The sub-item highlight applies only to MenuController subclasses, and other controller
        // types get just the menu switch.
        if (IsValidIndex(indexToSelect) && (typeof(MenuController).IsAssignableFrom(m_controllers[indexToSelect].GetType())))
        {
            MenuController currentControl = (MenuController)m_controllers[indexToSelect];
            if (currentControl != null)
            {
                currentControl.HighlightIndex(controllerIndexToSelect);
            }
        }
    }

    /// <summary>
    /// Set Menu Enabled, and Select Index, then Highlight 
    /// sub Menu Index
    /// </summary>
    public void SetEnabledAndHighlightAndSelect(int indexToSelect, int controllerIndexToSelect)
    {
        SetEnabledAndSelect(indexToSelect);

        if (IsValidIndex(indexToSelect))
        {
            // Unlike the overload above, this cast has no type check. A controller that is not a
            // MenuController throws InvalidCastException instead of yielding null.
            MenuController currentControl = (MenuController)m_controllers[indexToSelect];
            if (currentControl != null)
            {
                currentControl.HighlightAndSelectIndex(controllerIndexToSelect);
            }
        }
    }

    /// <summary>
    /// Set Menu Disabled
    /// </summary>
    public void SetDisabled()
    {
        m_enabled = false;

        // Set all the controllers as inactive
        foreach (BaseMenuController item in m_controllers)
        {
            if (item == null)
            {
                continue;
            }

            item.SetEnabled(false);
        }
    }

    /// <summary>
    /// Resynch index based on controller/item highlighted status
    /// </summary>
    public int GetSelectedIndex()
    {
        // This returns m_index when valid, otherwise 0, or -1 for an empty list. m_index itself is
        // left unchanged.
        if (IsValidIndex(m_index))
        {
            return m_index;
        }

        if (m_controllers.Count == 0)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Get the current menu controller index
    /// </summary>
    protected int GetCurrentMenuControllerIndex()
    {
        return m_index;
    }

    /// <summary>
    /// Get the currently selected menu controller
    /// </summary>
    protected BaseMenuController GetCurrentMenuController()
    {
        // This has no range check, so callers need m_index to be valid. Reading it before any
        // selection (-1) throws.
        return m_controllers[m_index];
    }

    /// <summary>
    /// Menu controller previous request is fired
    /// </summary>
    protected void OnPrevious()
    {
        // The throttle is bypassed while the game is paused, which is likely because Invoke timers
        // do not advance when timeScale is 0.
        if ((m_canEnableNextPrevious == false) && UtilsMenu.IsGamePaused() == false)
        {
            return;
        }

        // With m_invertSelection, the previous input moves forward and the next input moves back.
        if (m_invertSelection == true)
        {
            EnableNextMenu();
        }
        else
        {
            EnablePreviousMenu();
        }

        m_canEnableNextPrevious = false;
        Invoke("ResetEnableNextPrevious", 0.1f);
    }

    /// <summary>
    /// Menu controller next request is fired
    /// </summary>
    protected void OnNext()
    {
        if ((m_canEnableNextPrevious == false) && UtilsMenu.IsGamePaused() == false)
        {
            return;
        }

        if (m_invertSelection == true)
        {
            EnablePreviousMenu();
        }
        else
        {
            EnableNextMenu();
        }

        m_canEnableNextPrevious = false;
        Invoke("ResetEnableNextPrevious", 0.1f);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected void Update()
    {
        // Check state
        if (m_enabled == false)
        {
            return; // menu not active
        }

        // Action when left bumper presses on controller
        if (m_orientation == Orientation.Horizontal)
        {
            if (GameInput.GetInput_MenuLeft() == true)
            {
                OnPrevious();
            }

            // Action when right bumper presses on controller
            else if (GameInput.GetInput_MenuRight() == true)
            {
                OnNext();
            }
        }
        else 
        {
            if (GameInput.GetInput_MenuUp() == true)
            {
                OnPrevious();
            }

            // Action when down is pressed on controller
            else if (GameInput.GetInput_MenuDown() == true)
            {
                OnNext();
            }
        }
    }

    /// <summary>
    /// Exposes the function for switching the menu controller to all the classes that inherit from this class
    /// Needed for MultiOrientation Menus because this call is protected, and will be blocked by the c# compiler if used in another object, even if this class inherits from MenusManager
    /// </summary>
    protected void SwitchMenuController(int iSwitchToThisMenuControllerIndex)
    {
        if (IsValidIndex(iSwitchToThisMenuControllerIndex))
        {
            DeselectCurrent();
            SelectIndex(iSwitchToThisMenuControllerIndex);
        }
    }

    /// <summary>
    /// Exposes the BaseMenuController stored in m_controllers
    /// Needed for MultiOrientation Menus because this variable is protected, and will be blocked by the c# compiler if used in another object, even if this class inherits from MenusManager
    /// </summary>
    public BaseMenuController GetManagedControllerAtIndex(int iIndex)
    {
        if (iIndex >= 0 && iIndex < m_controllers.Count)
        {
            return m_controllers[iIndex];
        }
        return null;
    }

    /// <summary>
    /// Destroy this object.
    /// </summary>
    void OnDestroy()
    {
        CancelInvoke();
        AddRemoveEvents(false);
    }

    /// <summary>
    /// Initialisation on wake
    /// </summary>
	void Awake()
    {
        // m_enabled is cleared before Initialise, because SortListByIndex disables every
        // controller and the manager must start out disabled.
        m_enabled = false;
        Initialise();

        if (m_startEnabled == true)
        {
            SetEnabled();
        }
    }

    /// <summary>
    /// Initialise this object.
    /// </summary>
    private void Initialise()
    {
        if (m_hasInitialised)
        {
            return;
        }

        // Sort the list in the inspector
        SortListByIndex();
        AddRemoveEvents(true);
        m_hasInitialised = true;
    }

    /// <summary>
    /// Invoked after a next/previous request to reset EnableNextPrevious bool
    /// </summary>
    void ResetEnableNextPrevious()
    {
        m_canEnableNextPrevious = true;
    }

    /// <summary>
    /// Handle highlighted item
    /// </summary>
    private void OnMenuItemHighlighted(int menuIndex, GameMenuItem menuItem)
    {
        if (m_onItemHighlighted != null)
        {
            m_onItemHighlighted(menuIndex, menuItem);
        }
    }

    /// <summary>
    /// Add/remove events
    /// </summary>
    /// <param name="add">If set to <c>true</c> add.</param>
    private void AddRemoveEvents(bool add)
    {
		if(m_controllers == null)
		{
			return;
		}

        foreach (BaseMenuController item in m_controllers)
        {
            if (item == null)
            {
                continue;
            }

            if (add == true)
            {
                item.m_onItemHighlighted += OnMenuItemHighlighted;
                item.m_onItemHighlightedOnMenuDisabled += HandleOnItemHighlightedOnMenuDisabled;
                item.m_onAllItemsDisabledEvent += HandleOnAllItemsDisabledEvent;
            }
            else
            {
                item.m_onItemHighlighted -= OnMenuItemHighlighted;
                item.m_onItemHighlightedOnMenuDisabled -= HandleOnItemHighlightedOnMenuDisabled;
                item.m_onAllItemsDisabledEvent -= HandleOnAllItemsDisabledEvent;
            }
        }
    }

    /// <summary>
    /// Event: Menu item disabled event 
    /// </summary>
    void HandleOnAllItemsDisabledEvent(int menuIndex)
    {
        if (m_enabled == false)
        {
            return;
        }

        // Reselection is delayed 0.1s, which gives the controller that reported all items disabled
        // time to settle before the first valid one is enabled.
        Invoke("SelectFirstItem", 0.1f);
    }

    /// <summary>
    /// Find the first available menu controller
    /// </summary>
    void SelectFirstItem()
    {
        for (int i = 0; i < m_controllers.Count; i++)
        {
            if (m_controllers[i].HasValidItems() == true)
            {
                SetEnabledAndSelect(i);
                break;
            }
        }
    }

    /// <summary>
    /// HandleOnItemHighlightedOnMenuDisabled
    /// </summary>
    private void HandleOnItemHighlightedOnMenuDisabled(int menuIndex, GameMenuItem item)
    {
        if (m_enabled == false)
        {
            return;
        }

        if (menuIndex == m_index)
        {
            return;
        }

        // Focus moves to the controller whose item was hovered while disabled, and all the others
        // are disabled.
        SetControllerEnabled(menuIndex, true);
        m_index = menuIndex;
    }

    /// <summary>
    /// Determines if a particular index is valid.
    /// </summary>
    /// <returns><c>true</c> if is valid index the specified index; otherwise, <c>false</c>.</returns>
    protected bool IsValidIndex(int index)
    {
        bool isValidIndex = (index >= 0 && index < m_controllers.Count && m_controllers[index] != null);

        if (isValidIndex == false)
        {
            return false;
        }

        // This dereferences m_controllers[m_index] with no range check, so a call while m_index is
        // -1 or out of range throws ArgumentOutOfRangeException.
        if (null == m_controllers[m_index])
        {
            return true;
        }

        // Check if mirroed menu item is valid
        GameMenuItem currentMenuItem = m_controllers[m_index].GetHighlightedItem();
        if (currentMenuItem == null || currentMenuItem.m_info == null || currentMenuItem.m_info.m_index == -1)
        {
            return true;
        }

        // For a mirroring target, the current controller's highlighted m_info.m_index must also be
        // a valid item index in the target.
        if (!m_controllers[index].IsMirroring())
        {
            return true;
        }

        if (m_controllers[index].HasValidIndex(currentMenuItem.m_info.m_index))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the index enabled or disabled (all other controllers will be disabled).
    /// </summary>
    private void SetControllerEnabled(int index, bool enabled)
    {
        if (enabled == false)
        {
            m_controllers[index].SetEnabled(enabled);
            return;
        }

        // Disable everything else
        for (int i = 0; i < m_controllers.Count; i++)
        {
            // The match is by m_menuIndex, not list position. The two agree only after
            // SortListByIndex.
            bool isIndexEnabled = m_controllers[i].m_menuIndex == index;
            m_controllers[i].SetEnabled(isIndexEnabled);
        }
    }

    /// <summary>
    /// Selects the next menu controller.
    /// </summary>
    void EnableNextMenu()
    {
        int nextIndex = m_index + 1;

        // Reached the end of available menu controllers
        if (m_wrap == false && nextIndex == m_controllers.Count)
        {
            return;
        }

        // Loop untill we find the next valid menu controller
        for (; nextIndex != m_index; nextIndex++)
        {
            // Wrap
            if (nextIndex == m_controllers.Count)
            {
                if (m_wrap == false)
                {
                    return;
                }

                nextIndex = 0;
            }

            // Check if this index has any valid menu items
            if (IsValidIndex(nextIndex) == true && m_controllers[nextIndex].HasValidItems() == true)
            {
                // If the first candidate with items refuses CanEnable, the search stops instead of
                // skipping to later candidates.
                if (m_controllers[nextIndex].CanEnable() == false)
                {
                    return;
                }

                DeselectCurrent();
                SelectIndex(nextIndex);
                // The new controller is enabled again 0.3s later by EnableCurrentIndex, after the
                // old one has had time to unselect.
                Invoke("EnableCurrentIndex", 0.3f);
                break;
            }

            //ensure infinite loop doesn't occur by checking if we went back to the current index - if so abort
            if (nextIndex == m_index)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Selects the previous menu controller.
    /// </summary>
    void EnablePreviousMenu()
    {
        int prevIndex = m_index - 1;

        // Reached the end of available menu controllers
        if (m_wrap == false && prevIndex < 0)
        {
            return;
        }

        // Loop until we find the prev valid menu controller
        for (; prevIndex != m_index; prevIndex--)
        {
            // Wrap
            if (prevIndex < 0)
            {
                if (m_wrap == false)
                {
                    return;
                }

                // This wraps to the last controller. For example, with 4 controllers, prevIndex -1
                // becomes 3.
                prevIndex = (m_controllers.Count - 1);
            }

            // Check if this index has any valid menu items
            if (IsValidIndex(prevIndex) == true && m_controllers[prevIndex].HasValidItems() == true)
            {
                if (m_controllers[prevIndex].CanEnable() == false)
                {
                    return;
                }

                DeselectCurrent();
                SelectIndex(prevIndex);
                Invoke("EnableCurrentIndex", 0.3f);
                break;
            }

            //ensure infinite loop doesn't occur by checking if we went back to the current index - if so abort
            if (prevIndex == m_index)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Enable the current index - called from Invoke so that other controllers can unselect first
    /// </summary>
    void EnableCurrentIndex()
    {
		if(m_controllers == null || m_enabled == false)
		{
			return;
		}

        if (m_index < 0 || m_index >= m_controllers.Count)
        {
            return;
        }

        m_controllers[m_index].SetEnabled(true);
    }

    /// <summary>
    /// Deselects the currently selected menu controller.
    /// </summary>
    protected void DeselectCurrent()
    {
        if (IsValidIndex(m_index) == true)
        {
            m_controllers[m_index].SetEnabled(false);
        }
    }

    /// <summary>
    /// Selects the index as the current menu controller.
    /// </summary>
    void SelectIndex(int indexToSelect)
    {
        if (IsValidIndex(indexToSelect) == false)
        {
            return;
        }

        m_index = indexToSelect;
        SetControllerEnabled(m_index, true);
    }

    /// <summary>
    /// Sorts the list by index.
    /// </summary>
    void SortListByIndex()
    {
		// Check
		if(m_controllers.Count == 0)
		{
			UtilsErrors.ThrowError(GetType().Name, "Menu list is empty.", gameObject.name);
			return;
		}

        // Each controller is placed at the array slot given by its m_menuIndex. Duplicate indices
        // overwrite each other, and unfilled slots stay null.
        BaseMenuController[] array = new BaseMenuController[m_controllers.Count];

        for (int i = 0; i < m_controllers.Count; i++)
        {
            // Validate
            if(m_controllers[i] == null)
            {
                UtilsErrors.ThrowError(GetType().Name, "Invalid menu item at index " + i, gameObject.name);
                continue;
            }

            int itemIndex = m_controllers[i].m_menuIndex;

            // Validate
            if (itemIndex < 0 || itemIndex >= m_controllers.Count)
            {
                Debug.LogError("Menu item index is out of range: " + itemIndex);
                continue;
            }

            // m_index takes the list position of the first valid entry, which is a position in the
            // unsorted list, not necessarily its m_menuIndex.
            if (m_index == -1)
            {
                m_index = i;
            }

            m_controllers[i].SetEnabled(false);
            array[itemIndex] = m_controllers[i];
        }

        // Clear the list
        m_controllers.Clear();
        // The list keeps its original count, but null or out-of-range entries leave null gaps.
        m_controllers.AddRange(array);
    }
}
