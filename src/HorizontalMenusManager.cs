/*
 * Moves focus between a list of menu controllers with up and down input, normally keeping one of
 * them enabled, and passes their highlight events on. Awake reorders the list so that each
 * controller sits at the slot its m_menuIndex names, disables them all and subscribes to their
 * events, and OnDestroy unsubscribes. Input is ignored until SetEnabledAndSelect is called, and
 * SetDisabled turns everything off. A controller reporting all items disabled causes a delayed
 * reselect of slot 0, and a highlight inside a disabled controller moves focus to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorizontalMenusManager : MonoBehaviour
{
    /// <summary>
    /// Swaps which direction up and down move through the list.
    /// </summary>
    public bool m_invertSelection;
    public List<BaseMenuController> m_controllers = new List<BaseMenuController>();
    /// <summary>
    /// When false, moves stop at either end instead of wrapping round.
    /// </summary>
    public bool m_wrap = true;

    /// <summary>
    /// Focused slot, -1 when none; SortListByIndex gives it a first value.
    /// </summary>
    int m_index = -1;
	bool m_enabled;

    public event BaseMenuController.OnItemHighlightedEvent m_onItemHighlighted;

    /// <summary>
    /// An index outside the list returns null instead of throwing.
    /// </summary>
    public GameMenuItem GetHighlightedItem(int menuIndex)
    {
        if (menuIndex < 0 || menuIndex >= m_controllers.Count)
            return null;

        return m_controllers[menuIndex].GetHighlightedItem();
    }

    /// <summary>
    /// Input handling is turned on even when the index is invalid, in which case focus and
    /// controllers stay as they were.
    /// </summary>
    public void SetEnabledAndSelect(int indexToSelect)
    {
        m_enabled = true;
        SelectIndex(indexToSelect);
    }

    /// <summary>
    /// m_index is kept, so GetSelectedIndex still reports the last focused slot.
    /// </summary>
    public void SetDisabled()
    {
        m_enabled = false;

        foreach (var item in m_controllers)
        {
            if (item == null)
                continue;

            item.SetEnabled(false);
        }
    }

    //show the one that is active
    public int GetSelectedIndex()
    {
        // Falls back to slot 0 when nothing valid is focused, or to -1 when the list is empty.
        if (IsValidIndex(m_index))
            return m_index;

        if (m_controllers.Count == 0)
            return -1;

        return 0;
    }
    
    void OnDestroy()
    {
        AddRemoveEvents(false);
    }

    void Awake()
    {
        // Sorting runs first, so subscriptions go to the reordered list, whose unfilled slots are
        // null and skipped.
        SortListByIndex();
        AddRemoveEvents(true);
    }

    void Update()
    {
        if (!m_enabled)
            return;

        // Up moves to the previous menu and down to the next, unless m_invertSelection swaps them.
        if (GameInput.GetInput_MenuUp())
        {
            if (m_invertSelection)
                EnableNextMenu();
            else
                EnablePreviousMenu();
        }
        else if (GameInput.GetInput_MenuDown())
        {
            if (m_invertSelection)
                EnablePreviousMenu();
            else
                EnableNextMenu();
        }        
    }

    /// <summary>
    /// Forwards a controller's highlight unchanged to this manager's listeners.
    /// </summary>
    void OnMenuItemHighlighted(int menuIndex, GameMenuItem menuItem)
    {
        if (m_onItemHighlighted != null)
            m_onItemHighlighted(menuIndex, menuItem);
    }

    /// <summary>
    /// Adding and removing the same three handlers keeps OnDestroy symmetric with Awake.
    /// </summary>
    void AddRemoveEvents(bool add)
    {
        if (m_controllers == null)
            return;

        foreach (var item in m_controllers)
        {
            if (item == null)
                continue;

            if (add)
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

    void HandleOnAllItemsDisabledEvent(int menuIndex)
    {
        if (!m_enabled)
            return;

        // each menu has finished with it valid items, so show 1st
        // delay call in case there were zero items in a menu at the 1st call
        Invoke("SelectFirstItem", 0.1f);
    }

    void SelectFirstItem()
    {
        SetEnabledAndSelect(0);
    }

    /// <summary>
    /// A highlight from a disabled controller moves focus there; one from the focused slot is
    /// ignored.
    /// </summary>
    void HandleOnItemHighlightedOnMenuDisabled(int menuIndex, GameMenuItem item)
    {
        if (!m_enabled)
            return;

        if (menuIndex == m_index)
            return;

        SetControllerEnabled(menuIndex, true);
        m_index = menuIndex;
    }

    bool IsValidIndex(int index)
    {
        // Also rejects null slots that SortListByIndex left behind.
        return index >= 0 && index < m_controllers.Count && m_controllers[index] != null;
    }

    /// <summary>
    /// Disabling touches only the given slot; enabling matches each controller's m_menuIndex,
    /// enabling that one and disabling all the rest.
    /// </summary>
    void SetControllerEnabled(int index, bool enabled)
    {
        if (!enabled)
        {
            m_controllers[index].SetEnabled(enabled);
            return;
        }

        //enabled one is enabled, the rest disabled
        for (int i = 0; i < m_controllers.Count; i++)
        {
            bool isCorrectIndex = m_controllers[i].m_menuIndex == index;
            m_controllers[i].SetEnabled(isCorrectIndex);
        }
    }

    void EnableNextMenu()
    {
        int index = m_index + 1;

        // With m_wrap off, stepping past the last slot returns with nothing changed.
        if (!m_wrap && index == m_controllers.Count)
            return;

        // Steps forward and wraps to 0, stopping after one full lap back at m_index. For example,
        // with 3 menus and m_index 2 it checks 0, then 1. If m_index is -1, the lap stops when
        // the index reaches the end of the list.
        for (; index != m_index; index++)
        {
            if (index == m_controllers.Count)
            {
                if (m_index == -1)
                    break;

                index = 0;
            }

            // The first valid slot with items is the target; if it refuses CanEnable the move ends
            // with focus unchanged rather than trying the next slot.
            if (IsValidIndex(index) && m_controllers[index].HasValidItems())
            {
                //check if we can enable the menu
                if (!m_controllers[index].CanEnable())
                    return;

                DeselectCurrent();
                m_index = index;
                m_controllers[m_index].SetEnabled(true);
                break;
            }
        }
    }

    void EnablePreviousMenu()
    {
        // With m_wrap off, stepping below slot 0 returns with nothing changed.
        int index = m_index - 1;

        if (!m_wrap && index < 0)
            return;

        // Steps backward and wraps from below 0 to the last slot. With 3 menus and m_index 0 it
        // checks 2, then 1; with m_index -1 it checks 2, 1 and 0, then stops when the index
        // reaches -1.
        for (; index != m_index; index--)
        {
            if (index < 0)
                index = m_controllers.Count - 1;

            if (IsValidIndex(index) && m_controllers[index].HasValidItems())
            {
                //check if we can enable the menu
                if (!m_controllers[index].CanEnable())
                    return;

                DeselectCurrent();
                m_index = index;
                m_controllers[m_index].SetEnabled(true);
                break;
            }
        }
    }

    void DeselectCurrent()
    {
        if (IsValidIndex(m_index))
            m_controllers[m_index].SetEnabled(false);
    }

    void SelectIndex(int indexToSelect)
    {
        if (!IsValidIndex(indexToSelect))
            return;

        m_index = indexToSelect;
        SetControllerEnabled(m_index, true);
    }

    /// <summary>
    /// Rebuilds the list as an array indexed by m_menuIndex: controllers with menu indices 1, 0 and
    /// 2, in that order, end up in slots 0, 1 and 2. Null or out-of-range entries are logged and
    /// leave their slot null, and when two share an index the later one takes the slot.
    /// </summary>
    void SortListByIndex()
    {
        if (m_controllers.Count == 0)
        {
            UtilsErrors.ThrowError(this.GetType().Name, "Menu list is empty.", name);
            return;
        }

        BaseMenuController[] dontDestroyItems = new BaseMenuController[m_controllers.Count];

        for (int i = 0; i < m_controllers.Count; i++)
        {
            if (m_controllers[i] == null)
            {
                UtilsErrors.ThrowError(this.GetType().Name, "Invalid menu item at index " + i, name);
                continue;
            }

            int index = m_controllers[i].m_menuIndex;

            if (index < 0 || index >= m_controllers.Count)
            {
                Debug.LogError("Menu item index is out of range: " + index);
                continue;
            }

            // m_index takes the list position of the first placed controller, counted in the order
            // before sorting.
            if (m_index == -1)
                m_index = i;

            dontDestroyItems[index] = m_controllers[i];
            //disable all the controllers
            m_controllers[i].SetEnabled(false);
        }

        // Clear followed by AddRange keeps the same list instance and the same count, with
        // unfilled slots left null.
        m_controllers.Clear();
        m_controllers.AddRange(dontDestroyItems);
    }
}
