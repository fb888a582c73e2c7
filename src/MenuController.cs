/*
 * Runs a list menu that tracks one highlighted index and a list of selected indices. It shows a
 * highlight marker and a selection marker on the items and reacts to each item's selected, hovered
 * and disabled events. InitialiseOnAwake must set m_hasMenuItems before Start calls Initialise.
 * Initialise reorders the items by their declared index, subscribes to their events, hides the
 * markers, optionally highlights the first item and then applies SetEnabled. Highlight moves go
 * through GetNextIndex and are throttled for 0.1 s by ResetCanHighlight. Update forwards to the
 * OnMenuUpdate hook, skipping one frame after each enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuController : BaseMenuController
{
    /// <summary>
    /// Chooses which MarkerInfo, highlight or selection, GetMarker and SetMarkerActive work on.
    /// </summary>
    protected enum MarkerType
    {
        Selection,
        Highlight
    };
    /// <summary>
    /// Step direction for GetNextIndex: Previous adds -1 to the index, Next adds +1.
    /// </summary>
    private enum States
    {
        Previous,
        Next
    }

    /// <summary>
    /// CheckMaxSelectedItems evicts the oldest selected index only when the count equals this value
    /// exactly, so with 1 each new selection replaces the previous one.
    /// </summary>
    public int m_maxSelectedItems = 1;
    public bool m_enableOnAwake = false;
    /// <summary>
    /// When true, Initialise calls HighlightNextItem, which searches forward from -1 and so starts
    /// at index 0.
    /// </summary>
    public bool m_highlightFirstItem = true;
    /// <summary>
    /// When false, GetNextIndex keeps the current index at either end of the list and records a
    /// WrapDenied status instead of jumping to the other end.
    /// </summary>
    public bool m_wrap = true;
    public bool m_showOnMobile = true;
    public MarkerInfo m_markerSelectionInfo = new MarkerInfo();
    public MarkerInfo m_markerHighlightInfo = new MarkerInfo();
    public List<GameMenuItem> m_menuItems = new List<GameMenuItem>();
    /// <summary>
    /// When true, SetEnabled(false) leaves a highlighted item that is Selected in that state, and
    /// HighlightIndex stops resetting the other items to Unselected.
    /// </summary>
    public bool m_highlightPersistsWhenMenuDisabled = false;

    // Keeps track of the index of the currently highlighted menu item and
    // its associated glow sprite
    protected int m_highlightedIndex = -1;

    // Keeps track of the index of the currently selected menu items;
    protected List<int> m_selectedItemsIndex = new List<int>();

    /// <summary>
    /// Marker objects currently in use; SetMarkerActive hides the previous one when the chosen
    /// marker changes.
    /// </summary>
    protected GameObject m_markerSelection;
    protected GameObject m_markerHighlight;
    /// <summary>
    /// True only while the disable branch of SetEnabled runs, so HandleOnHovered ignores hover
    /// events raised by the state changes made there.
    /// </summary>
    protected bool m_ignoreHoveredEvent = false;
    /// <summary>
    /// Cleared for 0.1 s after each highlight move; HighlightNextItem and HighlightPreviousItem
    /// ignore this throttle while UtilsMenu.IsGamePaused() is true.
    /// </summary>
    private bool m_canHighlight = true;
    /// <summary>
    /// Set only by InitialiseOnAwake; while false, Initialise reports an error and MenuUpdate and
    /// the highlight moves do nothing.
    /// </summary>
    protected bool m_hasMenuItems = false;
    /// <summary>
    /// Set on every enable and consumed by MenuUpdate, so OnMenuUpdate is skipped on the first
    /// Update after the menu opens.
    /// </summary>
    bool m_bIgnoreInputFor1Frame = false;
    GameObject m_marker;

    // ------------------------------------------------------------------------------
    public override void ClearHighlight()
    {
        // Only forgets the index; the item's state, glow and marker are left as they are.
        m_highlightedIndex = -1;
    }

    // ------------------------------------------------------------------------------
    /// <summary>
    /// Disables a MenuItem by its reference.
    /// </summary>
    public override void DisableItem(GameMenuItem cItemToDisable)
    {
        // FindIndex compares references and gives -1 when the item is not in the list, which
        // IsValidIndex rejects.
        int iItemToDisableIndex = m_menuItems.FindIndex(0, (GameMenuItem cItem) => {return cItem == cItemToDisable;} );

        if (IsValidIndex(iItemToDisableIndex))
        {
            // if that item is highlighted, it needs deselecting
            if (iItemToDisableIndex == m_highlightedIndex)
            {
                // With only one available item there is nowhere to move the highlight, so only its
                // hover highlight is hidden. Otherwise, on an enabled menu the highlight moves on
                // before the item is disabled, though HighlightNextItem can return early within
                // 0.1 s of a previous move.
                if (GetNoofAvailableItems() == 1)
                {
                    cItemToDisable.m_info.m_hoverHighlight.SetActive(false);
                }
                else
                {
                    if (IsEnabled())
                    {
                        HighlightNextItem();
                    }
                }
            }

            // now actually disable that item
            m_menuItems[iItemToDisableIndex].SetDisabledWithoutTriggeringMenuSideEffects();
        }
    }

    /// <summary>
    /// Enables a MenuItem by its reference.
    /// </summary>
    public override void EnableItem(GameMenuItem cItemToEnable)
    {
        int index = m_menuItems.FindIndex(0, (GameMenuItem cItem) => {return cItem == cItemToEnable;} );

        if (IsValidIndex(index))
        {
            // The item is put into the Unselected state first, so it counts as available in the
            // check below. If it is now the only available item, it takes the highlight directly
            // through HighlightIndex, which has no throttle.
            cItemToEnable.SetUnselectedWithoutTriggeringMenuSideEffects();

            if (GetNoofAvailableItems() == 1)
            {
                if (IsEnabled())
                {
                    HighlightIndex(index);
                }
            }
        }
    }

    // ------------------------------------------------------------------------------
    /// <summary>
    /// Returns the number of items in the list.
    /// </summary>
    public override int GetNoofItems()
    {
        return m_menuItems.Count;
    }

    /// <summary>
    /// Returns the number of visible, enabled items in the list.
    /// </summary>
    public override int GetNoofAvailableItems()
    {
        // Counts every item that is neither Locked nor Disabled; unlike HasValidItems, visibility
        // and IsEnabled are not checked.
        int iAvailableCount = 0;
        for (int i = 0; i < m_menuItems.Count; i++)
        {
            if (m_menuItems[i].CurrentState != UtilsMenu.States.Locked &&
                m_menuItems[i].CurrentState != UtilsMenu.States.Disabled)
            {
                iAvailableCount++;
            }
        }

        return iAvailableCount;
    }

    /// <summary>
    /// Gets the highlighted item's index.
    /// </summary>
    public override int GetHighlightedItemIndex()
    {
        return m_highlightedIndex;
    }

    /// <summary>
    /// Gets an item from the list by its index.
    /// </summary>
    public override GameMenuItem GetItemAtIndex(int iIndex)
    {
        // Out-of-range indices return null instead of throwing.
        if (iIndex < 0 || iIndex >= m_menuItems.Count)
        {
            return null;
        }

        return m_menuItems[iIndex];
    }

    /// <summary>
    /// Returns the highlighted item.
    /// </summary>
    public override GameMenuItem GetHighlightedItem()
    {
        // Returns null when the index is -1 or out of range, or when that slot is null or
        // Disabled.
        if (!IsValidHighlightIndex())
        {
            return null;
        }

        return m_menuItems[m_highlightedIndex];
    }

    /// <summary>
    /// Is there a valid item in the menu item list?
    /// </summary>
    /// <returns></returns>
    public override bool HasValidItems()
    {
        // Returns true at the first item that is non-null, neither Disabled nor Locked, visible
        // and enabled; an empty list returns false.
        foreach (GameMenuItem cItem in m_menuItems)
        {
            if (cItem == null)
            {
                continue;
            }

            if (cItem.CurrentState == UtilsMenu.States.Disabled)
            {
                continue;
            }

            if (cItem.CurrentState == UtilsMenu.States.Locked)
            {
                continue;
            }

            if (!cItem.IsVisible() ||
                !cItem.IsEnabled())
            {
                continue;
            }
            return true;
        }

        return false;
    }

    public override void SetEnabled(bool enabled)
    {
        // Wrap status is reset so listeners do not see a wrap from before the menu was toggled.
        LastMenuActionWrapStatus = ELastMenuActionWrapStatus.NotAWrap;
        base.SetEnabled(enabled);

        // All markers are hidden, then the selection marker is shown again for the oldest selected
        // item. After ClearSelection, m_markerSelection is null, so nothing is shown until
        // SetMarkerActive assigns a marker again.
        m_markerHighlightInfo.SetAllActive(false);
        m_markerSelectionInfo.SetAllActive(false);

        if (m_markerSelection && m_selectedItemsIndex.Count > 0)
        {
            m_markerSelectionInfo.SetActive(true, m_menuItems[m_selectedItemsIndex[0]].m_info.m_marker);
        }

        // The order matters. OnMenuEnabled restores the hover state or glow,
        // HighlightMenuOnEnabled places the highlight marker or finds a first item, and
        // OnItemSelected moves the selection marker and raises the selected event again.
        if (m_enabled)
        {
            OnMenuEnabled();
            HighlightMenuOnEnabled();

            if (m_selectedItemsIndex.Count > 0)
            {
                OnItemSelected();
            }

            m_bIgnoreInputFor1Frame = true;
        }
        else
        {
            // HACK ALERT
            // m_ignoreHoveredEvent is a hack to stop the following from hovering over buttons when the menu is closed:
            //  1. MouseOverGameMenuItem
            //  2. MenuImporter
            m_ignoreHoveredEvent = true;

            OnMenuDisabled();

            // The highlight index itself is kept, so re-enabling can restore the same highlight
            // through OnMenuEnabled and HighlightMenuOnEnabled.
            if (IsValidHighlightIndex())
            {
                if (m_menuItems[m_highlightedIndex].CurrentState != UtilsMenu.States.Disabled)
                {
                    bool highlightedItemShouldPersistWhenMenuDisabled = m_highlightPersistsWhenMenuDisabled
                        && m_menuItems[m_highlightedIndex].CurrentState == UtilsMenu.States.Selected;

                    if (!highlightedItemShouldPersistWhenMenuDisabled)
                    {
                        m_menuItems[m_highlightedIndex].SetState(UtilsMenu.States.Unselected, false);
                    }
                }

                SetMenuItemGlow(m_highlightedIndex, false);
            }

            m_ignoreHoveredEvent = false;
        }
    }

    // ------------------------------------------------------------------------------
    public override void ClearSelection()
    {
        // Only the reference is dropped. The marker object is not deactivated here, but SetEnabled
        // hides all markers through MarkerInfo.SetAllActive.
        m_markerSelection = null;
        m_selectedItemsIndex.Clear();

        if (m_menuItems != null)
        {
            foreach (GameMenuItem cItem in m_menuItems)
            {
                if (null != cItem)
                {
                    if (UtilsMenu.States.Selected == cItem.CurrentState)
                    {
                        cItem.SetState(UtilsMenu.States.Unselected, false);
                    }
                }
            }
        }
    }

    // ------------------------------------------------------------------------------
    public void HighlightIndex(int index)
    {
        // Unlike HighlightNextItem, this has no throttle and no m_enabled check. Every other
        // available item loses its glow, and also its state unless
        // m_highlightPersistsWhenMenuDisabled is set. OnItemHighlighted then sets the new item to
        // Hovered, adds its glow and marker, and sends the highlighted event.
        if (!IsValidIndex(index))
        {
            return;
        }

        for (int i = 0; i < m_menuItems.Count; i++)
        {
            if (index == i)
            {
                continue;
            }

            if (m_menuItems[i].CurrentState != UtilsMenu.States.Locked &&
                m_menuItems[i].CurrentState != UtilsMenu.States.Disabled)
            {
                if (!m_highlightPersistsWhenMenuDisabled)
                {
                    m_menuItems[i].SetState(UtilsMenu.States.Unselected);
                }

                m_menuItems[i].ShowGlow(false);
            }
        }

        m_highlightedIndex = index;
        OnItemHighlighted();
    }

    // ------------------------------------------------------------------------------
    public void HighlightAndSelectIndex(int index)
    {
        // For an invalid index HighlightIndex returns without changes, so SelectItem acts on
        // whatever m_highlightedIndex already holds.
        HighlightIndex(index);
        SelectItem();
    }

    // ------------------------------------------------------------------------------
    protected virtual void OnMenuEnabled()
    {
        // A Selected item keeps its state and only gets its glow back; any other highlighted item
        // is set to Hovered.
        if (IsValidHighlightIndex())
        {
            if (UtilsMenu.States.Selected == m_menuItems[m_highlightedIndex].CurrentState)
            {
                m_menuItems[m_highlightedIndex].ShowGlow(true);
            }
            else
            {
                m_menuItems[m_highlightedIndex].SetState(UtilsMenu.States.Hovered);
            }
        }
    }

    // ------------------------------------------------------------------------------
    protected virtual void HighlightMenuOnEnabled()
    {
        // A surviving valid highlight is redrawn in place. Otherwise HighlightNextItem searches
        // forward from the stored index, which may be -1.
        if (IsValidHighlightIndex())
        {
            HighlightItem();
        }
        else
        {
            HighlightNextItem();
        }
    }

    // ------------------------------------------------------------------------------
    protected virtual void OnMenuDisabled()
    {
    }

    // ------------------------------------------------------------------------------
    protected virtual void OnMenuUpdate()
    {
    }

    // ------------------------------------------------------------------------------
    protected virtual void MoveMarker(GameObject marker)
    {
    }

    // ------------------------------------------------------------------------------
    protected void MenuUpdate()
    {
        // Nothing runs until the menu is enabled and has items.
        if (!m_enabled || !m_hasMenuItems)
        {
            return;
        }

        if (m_bIgnoreInputFor1Frame)
        {
            m_bIgnoreInputFor1Frame = false;
            return;
        }

        OnMenuUpdate();
    }

    // ------------------------------------------------------------------------------
    protected void InitialiseOnAwake()
    {
        // Must run before Initialise, which relies on this flag.
        m_hasMenuItems = m_menuItems.Count > 0;
    }

    // ------------------------------------------------------------------------------
    protected void Initialise()
    {
        LastMenuActionWrapStatus = ELastMenuActionWrapStatus.NotAWrap;

        // Set up a list which ensures that the item at index 0 is a reference
        // to the item which is also declared to be in slot 0 and so on.
        //
        // This is to ensure that the item at a given index really is that item

        if (!m_hasMenuItems)
        {
            UtilsErrors.ThrowError(this.GetType().Name, "No menu items have been added to the list", this.name);
        }
        else
        {
            // Each item is placed in the slot given by its m_info.m_index, whatever its position
            // in the serialized list. For example, items declaring 2, 0, 1 at positions 0, 1, 2
            // end up as [item1, item2, item0]. Skipped items and duplicate indices leave null
            // slots, and with duplicates the later item wins.
            var menuItemsList = new GameMenuItem[m_menuItems.Count];

            bool bHasAlternativeSelectorMarker = false;
            bool bHasDefaultSelectorMarker = false;

            for (int i = 0; i < m_menuItems.Count; i++)
            {
                if (m_menuItems[i] == null || m_menuItems[i].m_info == null)
                {
                    Debug.LogWarning(name + ": Invalid menu item info at index " + i);
                    continue;
                }

                int index = m_menuItems[i].m_info.m_index;

                // Bounds checking
                if (index < 0 || index >= m_menuItems.Count)
                {
                    Debug.LogError("Menu item info index is out of range: " + i);
                    continue;
                }

                if (!bHasAlternativeSelectorMarker)
                {
                    if (Enums.MenuSelectMarkerType.Alternative == m_menuItems[i].m_info.m_marker)
                    {
                        bHasAlternativeSelectorMarker = true;
                    }
                }

                if (!bHasDefaultSelectorMarker)
                {
                    if (Enums.MenuSelectMarkerType.Default == m_menuItems[i].m_info.m_marker)
                    {
                        bHasDefaultSelectorMarker = true;
                    }
                }

                menuItemsList[index] = m_menuItems[i];
                
                // Only items that reach their slot are subscribed; items skipped above never
                // report selection, hover or disable.
                m_menuItems[i].m_onSelected += HandleOnSelected;
                m_menuItems[i].m_onHovered += HandleOnHovered;
                m_menuItems[i].m_onDisabled += HandleOnDisabled;
            }

            m_menuItems.Clear();
            m_menuItems.AddRange(menuItemsList);

            // Markers are checked only when some item uses a Default or Alternative marker. The
            // alternative marker is required only if at least one item uses it.
            if (bHasDefaultSelectorMarker || bHasAlternativeSelectorMarker)
            {
                ValidateMarker(m_markerSelectionInfo, bHasAlternativeSelectorMarker);
                ValidateMarker(m_markerHighlightInfo, bHasAlternativeSelectorMarker);
            }
        }

        if (m_highlightFirstItem)
        {
            HighlightNextItem();
        }

        // The final enabled state comes from m_enableOnAwake, whatever the highlight step above
        // did.
        SetEnabled(m_enableOnAwake);
    }

    // ------------------------------------------------------------------------------
    protected void SelectItem()
    {
        // Only -1 is rejected here; any other index is used without a range check.
        if (m_highlightedIndex == -1)
        {
            return;
        }

        if (!m_menuItems[m_highlightedIndex].IsEnabled())
        {
            return;
        }

        // A toggle item that is already recorded is set to Selected again and dropped from
        // m_selectedItemsIndex without OnItemSelected, so no selected event is sent.
        if (m_menuItems[m_highlightedIndex].m_toggleSelection &&
            m_selectedItemsIndex.Contains(m_highlightedIndex))
        {
            m_menuItems[m_highlightedIndex].SetState(UtilsMenu.States.Selected);
            m_selectedItemsIndex.Remove(m_highlightedIndex);
            return;
        }

        // A non-toggle item that is already selected is refreshed in place with its state and
        // glow, and no event is sent.
        if (m_selectedItemsIndex.Contains(m_highlightedIndex))
        {
            if (m_menuItems[m_highlightedIndex].CurrentState != UtilsMenu.States.Disabled)
            {
                m_menuItems[m_highlightedIndex].SetState(UtilsMenu.States.Selected);
            }

            if (m_menuItems[m_highlightedIndex].CurrentState != UtilsMenu.States.Disabled)
            {
                SetMenuItemGlow(m_highlightedIndex, true);
            }

            return;
        }

        // The oldest entry is evicted first when the list is full, then the item is recorded and
        // the marker moved and event sent by OnItemSelected.
        CheckMaxSelectedItems(m_highlightedIndex);

        m_menuItems[m_highlightedIndex].SetState(UtilsMenu.States.Selected);

        if (!m_selectedItemsIndex.Contains(m_highlightedIndex))
        {
            m_selectedItemsIndex.Add(m_highlightedIndex);
        }

        OnItemSelected();
    }

    // ------------------------------------------------------------------------------
    protected void HighlightNextItem()
    {
        if (!m_canHighlight && !UtilsMenu.IsGamePaused())
        {
            return;
        }

        if (!m_enabled)
        {
            return;
        }

        if (!m_hasMenuItems)
        {
            return;
        }

        // If GetNextIndex returns the same index (wrap denied or no other usable item), nothing
        // changes and the throttle is not armed.
        int oldHighlightedIndex = m_highlightedIndex;
        int newHighlightedIndex = GetNextIndex(States.Next);

        if (oldHighlightedIndex == newHighlightedIndex)
        {
            return;
        }

        if (IsValidHighlightIndex())
        {
            // Disabled and Selected items keep their state, so moving away does not undo a
            // selection. Any other state, including Locked, is reset to Unselected along with the
            // text colour.
            if (m_menuItems[oldHighlightedIndex].CurrentState != UtilsMenu.States.Disabled &&
                m_menuItems[oldHighlightedIndex].CurrentState != UtilsMenu.States.Selected)
            {
                m_menuItems[oldHighlightedIndex].SetState(UtilsMenu.States.Unselected);
                m_menuItems[oldHighlightedIndex].SetTextColour(UtilsMenu.States.Unselected);
            }

            SetMenuItemGlow(m_highlightedIndex, false);
        }

        m_highlightedIndex = newHighlightedIndex;

        OnItemHighlighted();

        // Blocks further moves until ResetCanHighlight runs 0.1 s later; OnDisable and OnDestroy
        // cancel that pending call.
        m_canHighlight = false;
        Invoke(nameof(ResetCanHighlight), 0.1f);
    }

    // ------------------------------------------------------------------------------
    protected void HighlightPreviousItem()
    {
        if (!m_canHighlight && !UtilsMenu.IsGamePaused())
        {
            return;
        }

        if (!m_enabled)
        {
            return;
        }

        if (!m_hasMenuItems)
        {
            return;
        }

        int oldHighlightedIndex = m_highlightedIndex;
        int newHighlightedIndex = GetNextIndex(States.Previous);

        if (oldHighlightedIndex == newHighlightedIndex)
        {
            return;
        }

        if (IsValidHighlightIndex())
        {
            // Unlike HighlightNextItem, only an item in the Hovered state is reset here, and its
            // text colour is left alone.
            if (m_menuItems[oldHighlightedIndex].CurrentState == UtilsMenu.States.Hovered)
            {
                m_menuItems[oldHighlightedIndex].SetState(UtilsMenu.States.Unselected);
            }

            SetMenuItemGlow(m_highlightedIndex, false);
        }

        m_highlightedIndex = newHighlightedIndex;

        OnItemHighlighted();

        m_canHighlight = false;
        Invoke(nameof(ResetCanHighlight), 0.1f);
    }

    // ------------------------------------------------------------------------------
    protected bool IsValidHighlightIndex()
    {
        // Stricter than IsValidIndex: the slot must also be non-null and not Disabled.
        if (m_highlightedIndex < 0)
        {
            return false;
        }

        if (m_highlightedIndex >= m_menuItems.Count)
        {
            return false;
        }

        if (m_menuItems[m_highlightedIndex] == null)
        {
            return false;
        }

        if (m_menuItems[m_highlightedIndex].CurrentState == UtilsMenu.States.Disabled)
        {
            return false;
        }

        return true;
    }

    // ------------------------------------------------------------------------------
    protected void SetMenuItemGlow(int index, bool glow)
    {
        // Checks only the range, so a null slot inside the range is still dereferenced.
        if (!IsValidIndex(index))
        {
            return;
        }

        m_menuItems[index].ShowGlow(glow);
    }

    // ------------------------------------------------------------------------------
    void OnDestroy()
    {
        // Stops a pending ResetCanHighlight from running on a destroyed object.
        CancelInvoke();
    }

    /// <summary>
    /// Cancelling here stops ResetCanHighlight from running, so m_canHighlight is reset directly.
    /// </summary>
    void OnDisable()
    {
        LastMenuActionWrapStatus = ELastMenuActionWrapStatus.NotAWrap;
        CancelInvoke();
        m_canHighlight = true;
    }

    // ------------------------------------
    void Start()
    {
        // Runs Initialise in Start, after every component's Awake.
        Initialise();
    }

    void ResetCanHighlight()
    {
        m_canHighlight = true;
    }

    // ------------------------------------------------------------------------------
    void ValidateMarker(MarkerInfo markerInfo, bool checkAlternativeMarker)
    {
        // The marker objects start hidden. A missing default marker is always reported, while a
        // missing alternative marker is reported only when checkAlternativeMarker is true.
        if (markerInfo.m_default == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Default Selected Marker", name);
        }
        else
        {
            markerInfo.m_default.SetActive(false);
        }

        if (markerInfo.m_alternative == null)
        {
            if (checkAlternativeMarker)
            {
                UtilsErrors.ThrowNullRefException(GetType().Name, "Default Selected Marker", name);
            }
        }
        else
        {
            markerInfo.m_alternative.SetActive(false);
        }
    }

    // ------------------------------------------------------------------------------
    void HandleOnSelected(GameMenuItem menuItem)
    {
        // Called when an item reports its own selection. Other selected items lose their glow and
        // Selected state, but their indices stay in m_selectedItemsIndex.
        if (menuItem.m_info == null)
        {
            return;
        }

        // Set other selected to deselected state
        foreach (int i in m_selectedItemsIndex)
        {
            if (i == m_highlightedIndex)
            {
                continue;
            }
            // While the highlight index is past the end of the list, every other selected item is
            // skipped and keeps its look.
            if (m_highlightedIndex >= m_menuItems.Count)
            {
                continue;
            }

            if (IsValidIndex(i))
            {
                SetMenuItemGlow(i, false);

                if (UtilsMenu.States.Selected == m_menuItems[i].CurrentState)
                {
                    m_menuItems[i].SetUnselectedWithoutTriggeringMenuSideEffects();
                }
            }
        }

        // The item's declared index is used, which matches its slot after Initialise reorders the
        // list.
        int index = menuItem.m_info.m_index;

        // The item's own index is recorded as selected. The item's index then becomes the
        // highlight.
        CheckMaxSelectedItems(index);

        if (!m_selectedItemsIndex.Contains(index))
        {
            m_selectedItemsIndex.Add(index);
        }

        // The highlight jumps to the selected item without OnItemHighlighted, so it gets no
        // Hovered state, no glow, no highlight marker and no highlighted event here.
        m_highlightedIndex = index;
        OnItemSelected();
    }

    // ------------------------------------------------------------------------------
    void CheckMaxSelectedItems(int newIndex)
    {
        // Acts only when the list holds exactly m_maxSelectedItems entries, and evicts the oldest
        // entry at position 0. With max 1, selected [2] and new index 4: item 2 is unselected and
        // removed, then the caller adds 4 to give [4]. If the oldest entry equals the new index,
        // or is out of range, nothing is removed.
        if (m_selectedItemsIndex.Count != m_maxSelectedItems)
        {
            return;
        }

        int indexToRemove = 0;
        int oldIndex = m_selectedItemsIndex[indexToRemove];

        if (oldIndex != newIndex)
        {
            if (IsValidIndex(oldIndex))
            {
                // A toggleable item that is still toggled keeps its Selected state and only loses
                // its glow when evicted.
                if (m_menuItems[oldIndex].m_toggleSelection &&
                   m_menuItems[oldIndex].IsToggled)
                {
                    m_menuItems[oldIndex].SetState(UtilsMenu.States.Selected);
                    SetMenuItemGlow(oldIndex, false);
                }
                else
                {
                    m_menuItems[oldIndex].SetState(UtilsMenu.States.Unselected);
                }

                m_selectedItemsIndex.RemoveAt(indexToRemove);
            }
        }
    }

    // ------------------------------------------------------------------------------
    void HandleOnHovered(GameMenuItem menuItem, bool hovered)
    {
        // Hover events raised while SetEnabled disables the menu are ignored.
        if (m_ignoreHoveredEvent)
        {
            return;
        }

        // On a disabled menu a hover-enter sends this event, and processing continues, so the
        // highlight still follows the pointer.
        if (!m_enabled && hovered)
        {
            SendHighlightedOnMenuDisabledEvent(menuItem);
        }

        if (menuItem.m_info == null)
        {
            return;
        }

        // When the pointer leaves the highlighted item, its glow is restored, so the highlight
        // stays visible.
        if (m_highlightedIndex == menuItem.m_info.m_index)
        {
            if (!hovered)
            {
                SetMenuItemGlow(m_highlightedIndex, true);
            }

            return;
        }

        // A hover-exit on any other item does nothing. A hover-enter takes the glow from the old
        // item, unselects it if it was only Hovered, then glows and marks the new item. It sends
        // no highlighted event.
        if (hovered)
        {
            if (IsValidHighlightIndex())
            {
                SetMenuItemGlow(m_highlightedIndex, false);

                if (m_menuItems[m_highlightedIndex].CurrentState == UtilsMenu.States.Hovered)
                {
                    m_menuItems[m_highlightedIndex].SetUnselectedWithoutTriggeringMenuSideEffects();
                }
            }

            m_highlightedIndex = menuItem.m_info.m_index;

            SetMenuItemGlow(m_highlightedIndex, true);

            MoveSelection(MarkerType.Highlight, menuItem.m_info.m_marker);
        }
    }

    // ------------------------------------------------------------------------------
    void Update()
    {
        MenuUpdate();
    }

    // ------------------------------------------------------------------------------
    bool IsValidIndex(int index)
    {
        // Checks only the range; slots may still be null, Locked or Disabled.
        if (index < 0)
        {
            return false;
        }

        if (index >= m_menuItems.Count)
        {
            return false;
        }

        return true;
    }

    // ------------------------------------------------------------------------------
    GameObject SetMarkerActive(MarkerType type, Enums.MenuSelectMarkerType markerType)
    {
        // Returns the marker only when it ended up active, so MoveSelection moves only visible
        // markers.
        GameObject marker = GetMarker(type, markerType);

        if (type == MarkerType.Highlight)
        {
            if (m_markerHighlight != marker &&
                m_markerHighlight != null)
            {
                m_markerHighlight.SetActive(false);
            }

            m_markerHighlight = marker;

            bool activate = false;

            if (m_markerHighlight != null)
            {
                // The highlight marker is shown only while IsValidHighlightIndex holds.
                activate = IsValidHighlightIndex();
                m_markerHighlight.SetActive(activate);
            }

            if (activate)
            {
                return m_markerHighlight;
            }
        }
        else if (type == MarkerType.Selection)
        {
            if (m_markerSelection != marker &&
                m_markerSelection != null)
            {
                m_markerSelection.SetActive(false);
            }

            m_markerSelection = marker;

            if (m_markerSelection != null)
            {
                bool activate = false;

                if (m_selectedItemsIndex.Count == 0)
                {
                    activate = false;
                }
                else
                {
                    // The selection marker follows the oldest selected index and is shown only if
                    // that index is in range.
                    activate = IsValidIndex(m_selectedItemsIndex[0]);
                }

                m_markerSelection.SetActive(activate);

                if (activate)
                {
                    return m_markerSelection;
                }
            }
        }

        return null;
    }

    // ------------------------------------------------------------------------------
    void MoveSelection(MarkerType type, Enums.MenuSelectMarkerType markerType)
    {
        GameObject marker = SetMarkerActive(type, markerType);

        if (marker == null)
        {
            // Marker is null or inactive so no need to move it
            return;
        }

        // MoveMarker is empty here; positioning the marker is left to subclasses.
        MoveMarker(marker);
    }

    // ------------------------------------------------------------------------------
    GameObject GetMarker(MarkerType type, Enums.MenuSelectMarkerType markerType)
    {
        // Any marker type other than Default returns the alternative object.
        if (type == MarkerType.Highlight)
        {
            if (markerType == Enums.MenuSelectMarkerType.Default)
            {
                return m_markerHighlightInfo.m_default;
            }
            else
            {
                return m_markerHighlightInfo.m_alternative;
            }
        }
        else if (type == MarkerType.Selection)
        {
            if (markerType == Enums.MenuSelectMarkerType.Default)
            {
                return m_markerSelectionInfo.m_default;
            }
            else
            {
                return m_markerSelectionInfo.m_alternative;
            }
        }

        return null;
    }

    // ------------------------------------------------------------------------------
    int GetNextIndex(States state)
    {
        // Steps one place, then skips null, Locked, Disabled and invisible items. With Count 4,
        // highlight 3, Next and wrapping on: next becomes 4, wraps to 0 with status
        // Wrap_BackToFront; if item 0 is Locked, next becomes 1 and is returned. With wrapping
        // off, the same move sets WrapDenied_BackToFront and returns 3.
        int next = m_highlightedIndex;

        next += state == States.Previous ? -1 : 1;
        if (!m_wrap)
        {
            if (state == States.Previous)
            {
                if (next < 0)
                {
                    LastMenuActionWrapStatus = ELastMenuActionWrapStatus.WrapDenied_FrontToBack;
                    return m_highlightedIndex;
                }
            }
            else if (state == States.Next)
            {
                if (next == m_menuItems.Count)
                {
                    LastMenuActionWrapStatus = ELastMenuActionWrapStatus.WrapDenied_BackToFront;
                    return m_highlightedIndex;
                }
            }
        }

        bool isValid = false;
        // Cleared before the search, so only a wrap during this search sets a wrap status.
        LastMenuActionWrapStatus = ELastMenuActionWrapStatus.NotAWrap;

        int numIterations = 0;

        // Skips null, locked, disabled and invisible items and wraps around the ends when wrapping
        // is on. It stops after Count + 1 checks, or on getting back to the start, so a menu with
        // no valid item can return an invalid index.
        while (!isValid)
        {
            if (next >= m_menuItems.Count)
            {
                if (!m_wrap)
                {
                    LastMenuActionWrapStatus = ELastMenuActionWrapStatus.WrapDenied_BackToFront;
                    return m_highlightedIndex;
                }
                LastMenuActionWrapStatus = ELastMenuActionWrapStatus.Wrap_BackToFront;
                next = 0;
            }
            if (next < 0)
            {
                if (!m_wrap)
                {
                    LastMenuActionWrapStatus = ELastMenuActionWrapStatus.WrapDenied_FrontToBack;
                    return m_highlightedIndex;
                }
                LastMenuActionWrapStatus = ELastMenuActionWrapStatus.Wrap_FrontToBack;
                next = m_menuItems.Count - 1;
            }

            if (m_menuItems[next] != null &&
                m_menuItems[next].CurrentState != UtilsMenu.States.Locked &&
                m_menuItems[next].CurrentState != UtilsMenu.States.Disabled &&
                m_menuItems[next].IsVisible())
            {
                isValid = true;
            }
            else
            {
                next += state == States.Previous ? -1 : 1;

                // Getting back to the start index means no other usable item exists, so the
                // current index is returned unchanged.
                if (next == m_highlightedIndex)
                {
                    break;
                }
            }

            numIterations++;
            if (numIterations > m_menuItems.Count)
            {
                break;
            }
        }

        return next;
    }

    // ------------------------------------------------------------------------------
    void OnItemSelected()
    {
        // Acts on the oldest selected index, which is also the one the selection marker follows.
        if (m_selectedItemsIndex.Count == 0)
        {
            return;
        }

        int index = m_selectedItemsIndex[0];

        if (!IsValidIndex(index))
        {
            return;
        }

        if (m_menuItems[index].m_info == null)
        {
            return;
        }

        MoveSelection(MarkerType.Selection, m_menuItems[index].m_info.m_marker);

        // Disabled and Locked items keep their text colour, but the selected event is still sent
        // for them.
        if (m_menuItems[index].CurrentState != UtilsMenu.States.Disabled &&
            m_menuItems[index].CurrentState != UtilsMenu.States.Locked)
        {
            m_menuItems[index].SetTextColour(UtilsMenu.States.Selected);
        }

        SendOnItemSelectedEvent(m_menuItems[index]);
    }

    // ------------------------------------------------------------------------------
    void OnItemHighlighted()
    {
        // Guards only -1 and past-the-end; the order below is marker, Hovered state unless
        // Selected, glow, then the highlighted event.
        if (m_highlightedIndex == -1 || m_highlightedIndex >= m_menuItems.Count)
        {
            return;
        }

        if (m_menuItems[m_highlightedIndex].m_info != null)
        {
            MoveSelection(MarkerType.Highlight,
                          m_menuItems[m_highlightedIndex].m_info.m_marker);
        }

        if (m_menuItems[m_highlightedIndex].CurrentState != UtilsMenu.States.Selected)
        {
            m_menuItems[m_highlightedIndex].SetState(UtilsMenu.States.Hovered);
        }

        SetMenuItemGlow(m_highlightedIndex, true);

        SendHighlightedEvent(m_highlightedIndex, m_menuItems[m_highlightedIndex]);
    }

    /// <summary>
    /// Indexes m_menuItems without checks, so it needs a valid highlight index and non-null m_info;
    /// HighlightMenuOnEnabled checks IsValidHighlightIndex first.
    /// </summary>
    void HighlightItem()
    {
        if (m_markerHighlightInfo != null)
        {
            MoveSelection(MarkerType.Highlight,
                    m_menuItems[m_highlightedIndex].m_info.m_marker);

            m_markerHighlightInfo.SetActive(true,
                    m_menuItems[m_highlightedIndex].m_info.m_marker);
        }

        SetMenuItemGlow(m_highlightedIndex, true);
    }


    /// <summary>
    /// Only an enabled menu reports that its last available item was disabled.
    /// </summary>
    void HandleOnDisabled(GameMenuItem menuItem)
    {
        if (!m_enabled)
        {
            return;
        }

        if (GetNoofAvailableItems() == 0)
        {
            SendAllItemsDisabledEvent();
        }
    }
}
