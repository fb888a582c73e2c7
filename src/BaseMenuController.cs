/*
 * Base for menu controllers: it holds the enabled state, raises highlight, selection and
 * all-items-disabled events, and picks dialog or menu bindings for each input direction. Popup
 * dialogs register with GameInput's dialog mode when enabled and leave it when disabled or
 * destroyed. The query and item methods are virtual defaults that subclasses override, and the
 * base reports no items, no valid items and no highlight.
 */
using UnityEngine;

public class BaseMenuController : MonoBehaviour
{
    /// <summary>
    /// Describes whether the last move wrapped around the item list, in which direction, or whether
    /// a wrap was refused; only subclasses can set it.
    /// </summary>
    public enum ELastMenuActionWrapStatus
    {
        NotAWrap,
        Wrap_FrontToBack,
        Wrap_BackToFront,
        WrapDenied_FrontToBack,
        WrapDenied_BackToFront
    }
    public ELastMenuActionWrapStatus LastMenuActionWrapStatus { get; protected set; }

    /// <summary>
    /// When true, SetEnabled and OnDestroy manage GameInput's dialog mode, and the input getters
    /// read the dialog bindings instead of the menu ones.
    /// </summary>
    public bool m_isAPopUpDialog;
    /// <summary>
    /// Identifies this controller in the events it raises; HorizontalMenusManager also uses it as
    /// the controller's slot, so there it must lie between 0 and the controller count minus one.
    /// </summary>
    public int m_menuIndex = -1;

    public delegate void OnItemHighlightedEvent(int menuIndex, GameMenuItem item);
    public event OnItemHighlightedEvent m_onItemHighlighted;

    /// <summary>
    /// Raised with this controller's own m_menuIndex, so a listener can move focus to a disabled
    /// menu in which an item was highlighted.
    /// </summary>
    public event OnItemHighlightedEvent m_onItemHighlightedOnMenuDisabled;

    public delegate void OnAllItemsDisabled(int menuIndex);
    public event OnAllItemsDisabled m_onAllItemsDisabledEvent;

    public delegate void OnItemSelectedEvent(GameMenuItem item);
    public event OnItemSelectedEvent m_onItemSelectedEvent;

    protected bool m_enabled;

    public virtual void SetEnabled(bool enabled)
    {
        // add and remove ourself from the GameInput if we're a dialog
        if (m_isAPopUpDialog)
        {
            // Only real transitions call GameInput, so enabling an already enabled dialog does not
            // activate dialog mode twice.
            if (m_enabled && !enabled)
                GameInput.DeactivateDialogMode(this);
            else if (!m_enabled && enabled)
                GameInput.ActivateDialogMode(this);
        }
        m_enabled = enabled;
    }
    /// <summary>
    /// Defaults for a menu with no items, which subclasses replace.
    /// </summary>
    public virtual int GetNoofItems() { return 0; }
    public virtual int GetNoofAvailableItems() { return 0; }
    public virtual int GetHighlightedItemIndex() { return 0; }

    /// <summary>
    /// Subclasses that support enabling and disabling single items override these two; the base
    /// only logs a warning.
    /// </summary>
    public virtual void DisableItem(GameMenuItem cItemToDisable)
    {
        Debug.LogWarning("this function is unimplemented in this base class");
    }
    public virtual void EnableItem(GameMenuItem cItemToDisable)
    {
        Debug.LogWarning("this function is unimplemented in this base class");
    }
    public virtual bool HasValidItems() { return false; }
    public virtual void ClearHighlight() {   }
    public virtual GameMenuItem GetHighlightedItem() { return null; }
    public virtual GameMenuItem GetItemAtIndex(int iIndex) { return null; }
    public virtual bool CanEnable() { return true; }
    public virtual void ClearSelection() { }
    public virtual bool HasValidIndex(int index) { return true; }
    public virtual bool IsMirroring() { return false; }
    public virtual bool IsEnabled() { return m_enabled; }
    /// <summary>
    /// Each Send method invokes its event only when it has subscribers; the last three pass
    /// m_menuIndex rather than a caller's index.
    /// </summary>
    protected void SendHighlightedEvent(int highlightedIndex, GameMenuItem item)
    {
        if (m_onItemHighlighted!=null)
            m_onItemHighlighted(highlightedIndex, item);
    }
    protected void SendHighlightedOnMenuDisabledEvent(GameMenuItem item)
    {
        if (m_onItemHighlightedOnMenuDisabled != null)
            m_onItemHighlightedOnMenuDisabled(m_menuIndex, item);
    }

    protected void SendAllItemsDisabledEvent()
    {
        if (m_onAllItemsDisabledEvent!=null)
            m_onAllItemsDisabledEvent(m_menuIndex);
    }

    protected void SendOnItemSelectedEvent ( GameMenuItem item )
    {
        if (m_onItemSelectedEvent != null)
            m_onItemSelectedEvent(item);
    }

    /// <summary>
    /// Each input getter reads the dialog binding for popup dialogs and the menu binding otherwise.
    /// </summary>
    protected bool GetInputMenuDown()
    {
        return m_isAPopUpDialog ? GameInput.GetInput_DialogDown() : GameInput.GetInput_MenuDown();

    }
    protected bool GetInputMenuUp()
    {
        return m_isAPopUpDialog ? GameInput.GetInput_DialogUp() : GameInput.GetInput_MenuUp();
    }
    protected bool GetInputMenuRight()
    {
        return m_isAPopUpDialog ? GameInput.GetInput_DialogRight() : GameInput.GetInput_MenuRight();
    }
    protected bool GetInputMenuLeft()
    {
        return m_isAPopUpDialog ? GameInput.GetInput_DialogLeft() : GameInput.GetInput_MenuLeft();
    }
    protected bool GetInputMenuNext()
    {
        return m_isAPopUpDialog ? GameInput.GetInput_DialogNext() : GameInput.GetInput_MenuNext();
    }
    protected bool GetInputMenuBack()
    {
        return m_isAPopUpDialog ? GameInput.GetInput_DialogBack() : GameInput.GetInput_MenuBack();

    }

    /// <summary>
    /// Deactivates dialog mode for every popup, even one that was never enabled, so a destroyed
    /// dialog cannot stay registered with GameInput.
    /// </summary>
    void OnDestroy()
    {
        // make sure we remove ourself from the GameInput dialog list if we are listed
        if (m_isAPopUpDialog)
            GameInput.DeactivateDialogMode(this);
    }
}
