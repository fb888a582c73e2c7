/*
 * Treats a single GameMenuItem as the whole menu. IsButtonVisible decides whether the button is
 * usable, and that result serves as the menu's item count check, index check and CanEnable.
 * SetEnabled moves an unlocked, usable button between Hovered and Unselected. Start subscribes to
 * the button's hover event. While enabled, Update selects the button when the menu-next input
 * fires and sends the selected event.
 */
using UnityEngine;

public class MenuControllerButton : BaseMenuController
{
    public bool m_enabledOnAwake = false;
    public bool m_highlightOnAwake = false;
    public GameMenuItem m_button = null;

    /// <summary>
    /// True only while SetEnabled(false) changes the button's state, so HandleOnHovered ignores the
    /// hover events this raises.
    /// </summary>
    bool m_ignoreHoveredEvent = false;

    // ------------------------------------------------------------------------------
    public override int GetNoofItems()
    {
        // Always 1, even when no button is assigned.
        return 1;
    }

    // ------------------------------------------------------------------------------
    public override bool HasValidItems()
    {
        return IsButtonVisible();
    }

    // ------------------------------------------------------------------------------
    public override bool HasValidIndex(int index)
    {
        // The index is ignored; any index is valid exactly when the button is usable.
        return IsButtonVisible();
    }
    
    // ------------------------------------------------------------------------------
    public override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);

        // A Locked or unusable button is left as it is on both enable and disable.
        if (IsButtonVisible())
        {
            if (m_button.CurrentState != UtilsMenu.States.Locked)
            {
                if (m_enabled)
                {
                    m_button.SetState(UtilsMenu.States.Hovered);
                }
                else
                {
                    // HACK ALERT
                    // m_ignoreHoveredEvent is a hack to stop the following from hovering over buttons when the menu is closed:
                    //  1. MouseOverGameMenuItem
                    //  2. MenuImporter
                    m_ignoreHoveredEvent = true;
                    m_button.SetState(UtilsMenu.States.Unselected);
                    m_ignoreHoveredEvent = false;

                    SetMenuItemGlow(false);
                }
            }
        }
    }

    // ------------------------------------------------------------------------------
    /// <summary>
    /// Returns the highlighted item.
    /// </summary>
    public override GameMenuItem GetHighlightedItem()
    {
        if (!IsButtonVisible())
        {
            return null;
        }

        // Only a Hovered button counts as highlighted; a Selected button returns null.
        if (m_button.CurrentState != UtilsMenu.States.Hovered)
        {
            return null;
        }

        return m_button;
    }

    public override bool CanEnable()
    {
        return HasValidItems();
    }

    // ------------------------------------------------------------------------------
    void OnDestroy()
    {
        // Removes the handler that Start added.
        m_button.m_onHovered -= HandleOnHovered;
    }

    // ------------------------------------------------------------------------------
    void Start()
    {
        // Without a button, the error is reported and nothing is subscribed or enabled.
        if (m_button == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "No menu items have been added to the list", name);
            return;
        }

        m_button.m_onHovered += HandleOnHovered;

        if (m_enabledOnAwake)
        {
            SetEnabled(true);
        }

        if (m_highlightOnAwake)
        {
            m_button.ShowGlow(true);
        }
    }

    // ------------------------------------------------------------------------------
    void HandleOnHovered(GameMenuItem menuItem, bool hovered)
    {
        if (m_ignoreHoveredEvent)
        {
            return;
        }

        // On a disabled menu, hovering still lights the button and sends the event. On an enabled
        // menu, leaving the button keeps its glow, and a hover-enter changes nothing here.
        if (hovered && !m_enabled)
        {
            SendHighlightedOnMenuDisabledEvent(menuItem);
            SetMenuItemGlow(true);
        }

        if (m_enabled &&
            !hovered)
        {
            SetMenuItemGlow(true);
        }

        // When hover ends on a closed menu, the glow is turned off again.
        if (!m_enabled &&
            !hovered)
        {
            SetMenuItemGlow(false);
        }
    }

    // ------------------------------------------------------------------------------
    void Update()
    {
        if (!m_enabled)
        {
            return;
        }

        if (IsButtonVisible())
        {
            // Each frame the menu-next input reads true, the button is set to Selected and the
            // event is sent again.
            if (GetInputMenuNext())
            {
                m_button.SetState(UtilsMenu.States.Selected);
                SendOnItemSelectedEvent(m_button);
            }
        }
    }

    /// <summary>
    /// Usable means assigned, neither Disabled nor Locked, visible and enabled.
    /// </summary>
    protected bool IsButtonVisible()
    {
        if (m_button == null)
        {
            return false;
        }

        if (m_button.CurrentState == UtilsMenu.States.Disabled)
        {
            return false;
        }

        if (m_button.CurrentState == UtilsMenu.States.Locked)
        {
            return false;
        }

        if (!m_button.IsVisible())
        {
            return false;
        }

        if (!m_button.IsEnabled())
        {
            return false;
        }

        return true;
    }

    private void SetMenuItemGlow(bool glow)
    {
        // Turning the glow on is skipped for an invisible button, while turning it off always goes
        // through.
        if (glow && !m_button.IsVisible())
        {
            return;
        }

        m_button.ShowGlow(glow);
    }
}
