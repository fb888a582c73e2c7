/*
 * Drives a two-button menu made of a next and a back button. Enabling hovers and glows the next
 * button if it is visible, otherwise the back button. Left and right input move the highlight
 * between the two, and confirm input selects whichever one is highlighted. Hover callbacks from
 * both buttons, subscribed in Start and removed in OnDestroy, keep m_highlightedItem in step with
 * pointer hovering. They also report hovers that arrive while the controller is disabled.
 */
using UnityEngine;

public class MenuControllerNextBack : BaseMenuController
{
    // Public members

    public GameMenuItem m_nextButton;               // Next button
    public GameMenuItem m_backButton;               // Back button

    // Private members

    private bool m_ignoreHoveredEvent;              // Ignore 'hovered' event
    /// <summary>
    /// Null until SetEnabled(true) finds a visible button or a hover arrives; disabling does not
    /// clear it, so GetHighlightedItem keeps returning the last highlight.
    /// </summary>
    private GameMenuItem m_highlightedItem;        // Highlighted item

    //---------------------------------------
    // Public Methods

    /// <summary>
    /// This will always return 2
    /// </summary>
    public override int GetNoofItems()
    {
        // Fixed count, whether or not either button is assigned, visible or enabled.
        return 2;
    }

    public override bool HasValidItems()
    {
        // True when at least one button is non-null, visible and enabled, as tested by
        // IsButtonVisible.
        if (IsButtonVisible(m_nextButton) == true || IsButtonVisible(m_backButton) == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the highlighted button based on the state
    /// </summary>
    public override GameMenuItem GetHighlightedItem()
    {
        return m_highlightedItem;
    }

    /// <summary>
    /// Determines if you can enable this menu controller
    /// </summary>
    public override bool CanEnable()
    {
        // Checks only that a button is assigned, not that it is visible, so this can be true while
        // HasValidItems is false.
        if ((m_nextButton != null) || (m_backButton != null))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the menu enabled or disabled
    /// </summary>
    public override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);

        // Next takes priority over back; if neither is visible, nothing is hovered and
        // m_highlightedItem keeps its previous value.
        if (m_enabled == true)
        {
            if (IsButtonVisible(m_nextButton) == true)
            {
                m_nextButton.SetState(UtilsMenu.States.Hovered);
                m_highlightedItem = m_nextButton;
                SetMenuItemGlow(true, m_nextButton);
            }
            else if (IsButtonVisible(m_backButton) == true)
            {
                m_backButton.SetState(UtilsMenu.States.Hovered);
                m_highlightedItem = m_backButton;
                SetMenuItemGlow(true, m_backButton);
            }
        }
        else
        {
            // Without this flag, an unhover raised by the Unselected state changes below could
            // reach HandleOnHovered while m_enabled may still read true, and re-hover the
            // highlighted button.
            m_ignoreHoveredEvent = true;

            if (IsButtonVisible(m_nextButton) == true)
            {
                m_nextButton.SetState(UtilsMenu.States.Unselected);
                SetMenuItemGlow(false, m_nextButton);
            }

            if (IsButtonVisible(m_backButton) == true)
            {
                m_backButton.SetState(UtilsMenu.States.Unselected);
                SetMenuItemGlow(false, m_backButton);
            }

            m_ignoreHoveredEvent = false;
        }
    }

    //---------------------------------------
    // Private methods

    private void OnDestroy()
    {
        AddRemoveEvents(false);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        if (m_nextButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Next button", gameObject.name);
        }

        if (m_backButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Back button", gameObject.name);
        }

        AddRemoveEvents(true);
    }

    /// <summary>
    /// Add/remove hovered events
    /// </summary>
    private void AddRemoveEvents(bool add)
    {
        if (m_nextButton != null)
        {
            if (add == true)
            {
                // The -= in OnDestroy builds an equal delegate from the same method and instance,
                // so it removes the handler added here.
                m_nextButton.m_onHovered += new GameMenuItem.OnHovered(HandleOnHovered);
            }
            else
            {
                m_nextButton.m_onHovered -= new GameMenuItem.OnHovered(HandleOnHovered);
            }
        }

        if (m_backButton != null)
        {
            if (add == true)
            {
                m_backButton.m_onHovered += new GameMenuItem.OnHovered(HandleOnHovered);
            }
            else
            {
                m_backButton.m_onHovered -= new GameMenuItem.OnHovered(HandleOnHovered);
            }
        }
    }

    /// <summary>
    /// Check if button is hovered/unhovered
    /// </summary>
    private void HandleOnHovered(GameMenuItem menuItem, bool hovered)
    {
        if (m_ignoreHoveredEvent == true)
        {
            return;
        }

        // Send event if button hovered and controller isn't enabled
        if ((hovered == true) && (m_enabled == false))
        {
            // The hover is still processed below after being reported, so m_highlightedItem can
            // change while the controller is disabled.
            SendHighlightedOnMenuDisabledEvent(menuItem);
        }

        // If hovered item is same as highlighted item then retain hovered state
        if (menuItem == m_highlightedItem)
        {
            if ((hovered == false) && (m_enabled == true))
            {
                // Keeps the input-driven highlight visible when the pointer leaves the highlighted
                // button while the menu is enabled.
                menuItem.SetState(UtilsMenu.States.Hovered);
            }

            return;
        }

        // a new button has highlighted
        if (hovered == true)
        {
            if (m_highlightedItem != null)
            {
                m_highlightedItem.SetUnselectedWithoutTriggeringMenuSideEffects();
            }

            // Toggle highlighted item
            m_highlightedItem = (m_highlightedItem == m_nextButton) ? m_backButton : m_nextButton;
        }
    }

    private void Update()
    {
        if (m_enabled == false)
        {
            return; // menu not active
        }

        // Gates the raw GameInput confirm and back checks below, which run in addition to the
        // controller's own GetInputMenuNext.
        bool hasConnectedController = GameInput.HasConnectedController();

        bool isNextControlAvailable = IsButtonVisible(m_nextButton);
        bool isBackControlAvailable = IsButtonVisible(m_backButton);

        // Directional checks
        if (isNextControlAvailable == true)
        {
            // LEFT - Highlight Back button
            if ((isBackControlAvailable == true) && (GetInputMenuLeft() == true))
            {
                // Left only acts when both buttons are available; each branch returns, so at most
                // one action happens per frame.
                m_nextButton.SetState(UtilsMenu.States.Unselected);
                m_backButton.SetState(UtilsMenu.States.Hovered);
                m_highlightedItem = m_backButton;
                SetMenuItemGlow(false, m_nextButton);
                SetMenuItemGlow(true, m_backButton);
                return;
            }

            // ACCEPT - Select next button
            if (hasConnectedController == true && GameInput.GetInput_MenuNext() == true && (m_nextButton == m_highlightedItem))
            {
                // Confirm selects next only when it is already highlighted; pressing confirm while
                // back is highlighted falls through to the back block.
                m_nextButton.SetState(UtilsMenu.States.Selected);
                m_highlightedItem = m_nextButton;
                return;
            }

            // NEXT - Select next button
            if (m_highlightedItem == m_nextButton)
            {
                if (GetInputMenuNext() == true)
                {
                    m_nextButton.SetState(UtilsMenu.States.Selected);
                    m_highlightedItem = m_nextButton;
                    return;
                }
            }
        }

        // Reached only when nothing above returned; with just the back button visible, left input
        // does nothing.
        if (isBackControlAvailable == true)
        {
            // RIGHT - Highlight Next button
            if ((isNextControlAvailable == true) && (GetInputMenuRight() == true))
            {
                m_backButton.SetState(UtilsMenu.States.Unselected);
                m_nextButton.SetState(UtilsMenu.States.Hovered);
                m_highlightedItem = m_nextButton;
                SetMenuItemGlow(false, m_backButton);
                SetMenuItemGlow(true, m_nextButton);
                return;
            }

            // BACK - Select back button
            if (hasConnectedController == true && GameInput.GetInput_MenuBack() == true && (m_backButton == m_highlightedItem))
            {
                // Back input selects the back button only when it is highlighted; pressing back
                // while next is highlighted has no effect.
                m_backButton.SetState(UtilsMenu.States.Selected);
                m_highlightedItem = m_backButton;
                return;
            }

            // NEXT - Select back button
            if (m_highlightedItem == m_backButton)
            {
                if (GetInputMenuNext() == true)
                {
                    m_backButton.SetState(UtilsMenu.States.Selected);
                    m_highlightedItem = m_backButton;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Shows a glow that surrounds the menu item
    /// </summary>
    private void SetMenuItemGlow(bool glow, GameMenuItem item)
    {
        // The caller must pass a non-null item; every caller checks IsButtonVisible first.
        item.ShowGlow(glow);
    }

    /// <summary>
    /// Determines if a button is visible
    /// </summary>
    private bool IsButtonVisible(GameMenuItem item)
    {
        // Shared availability test: null, hidden and disabled buttons all count as unavailable for
        // highlighting and selection.
        if (item == null)
        {
            return false;
        }

        if (item.IsVisible() == false)
        {
            return false;
        }

        if (item.IsEnabled() == false)
        {
            return false;
        }

        return true;
    }
}
