using UnityEngine;

/// <summary>
/// A menu manager supporting Horizontal, Horizontal Left and Right wraps, vertical menu layout with different handling for wrap left and
/// right at the end of the vertical menu
/// This Class defines a Multi Orientation menu, which will allow for links stating of non wrap controlls up down left and right
/// Note - controlls entering a menu controller will try to highlight the closest menu item in the new MC to the currently selected MC selected item position
/// The Multi Orientation Manager currently only supports Vertical and Horizontal menu controls in that a selection of a disabled or inactive menu item will not trigger a multi orientation switch
/// Due to this that MultiOrientationManager may not a good reference besides how to connect a new Menu Contorller type to the multi orientation framework
/// </summary>
public class MenusManagerMultiOrientation : MenusManager
{
    public delegate void CB_OnSwitchToMenu(int iMenuIndexSwitchedTo);

    /// <summary>
    /// There is one link entry per controller, and it is indexed by controller index, so its length
    /// must match m_controllers.
    /// </summary>
    public MenuControllerLinkInfo[] m_ControllerLinkInfo;

    public event CB_OnSwitchToMenu EventOnSwitchToMenu;

    [System.Serializable]
    public class MenuControllerLinkInfo
    {
        /// <summary>
        /// A link value of -1 means there is no link in that direction.
        /// </summary>
        public static readonly int k_iLinkToSelf = -1;

        public string Name = "MenuControllerLinkInfo";
        // A -1 means do not link - i.e. this is somewhat of a null link
        // Any other value is an index of the adjoining menu controller
        public int Up = k_iLinkToSelf;  
        public int Down = k_iLinkToSelf;
        public int Left = k_iLinkToSelf;
        public int Right = k_iLinkToSelf;
    }

    private enum ELinkDirection
    {
        None = 0,
        Up,
        Down,
        Left,
        Right
    };

    //----------------------------------------
    // Private methods

    private void Update()
    {
        // Check state
        if (m_enabled == false)
        {
            return; // menu not active
        }

        // This is a direct cast, so a controller that is not a MenuController throws here before
        // the null check below can log.
        MenuController currentMenuController = (MenuController)GetCurrentMenuController();
        MenuControllerLinkInfo currMenuContLinkInfo = m_ControllerLinkInfo[GetCurrentMenuControllerIndex()];
        if(null == currentMenuController)
        {
            Debug.LogError(GetType().Name + "this script requires all menu controllers it manages be derived from MenuController");
        }
        
        int iNewMenuController = MenuControllerLinkInfo.k_iLinkToSelf;
        ELinkDirection eLinkDirection = ELinkDirection.None;

        // The exact runtime type is compared, so subclasses of the horizontal or vertical
        // controller get no link handling.
        if(typeof(MenuControllerHorizontal) == this.GetCurrentMenuController().GetType())
        {
            if (GameInput.GetInput_MenuUp() == true)
            {
                iNewMenuController = currMenuContLinkInfo.Up;
                eLinkDirection = ELinkDirection.Up;
            }
            else if (GameInput.GetInput_MenuDown() == true)
            {
                iNewMenuController = currMenuContLinkInfo.Down;
                eLinkDirection = ELinkDirection.Down;
            }
            else
            {
                // A horizontal menu that wraps or is denied a wrap at its front hands over to the
                // Left link, and at its back to the Right link.
                switch (currentMenuController.LastMenuActionWrapStatus)
                {
                    case BaseMenuController.ELastMenuActionWrapStatus.NotAWrap:
                        {
                            break;
                        }
                    case BaseMenuController.ELastMenuActionWrapStatus.Wrap_FrontToBack:
                    case BaseMenuController.ELastMenuActionWrapStatus.WrapDenied_FrontToBack:
                        {
                            iNewMenuController = currMenuContLinkInfo.Left;
                            eLinkDirection = ELinkDirection.Left;
                            break;
                        }
                    case BaseMenuController.ELastMenuActionWrapStatus.Wrap_BackToFront:
                    case BaseMenuController.ELastMenuActionWrapStatus.WrapDenied_BackToFront:
                        {
                            iNewMenuController = currMenuContLinkInfo.Right;
                            eLinkDirection = ELinkDirection.Right;
                            break;
                        }
                }
            }
        }
        else if (typeof(MenuControllerVertical) == this.GetCurrentMenuController().GetType())
        {
            if (GameInput.GetInput_MenuLeft() == true)
            {
                iNewMenuController = currMenuContLinkInfo.Left;
                eLinkDirection = ELinkDirection.Left;
            }
            else if (GameInput.GetInput_MenuRight() == true)
            {
                iNewMenuController = currMenuContLinkInfo.Right;
                eLinkDirection = ELinkDirection.Right;
            }
            else
            {
                // For vertical menus, a wrap at the front maps to the Up link and a wrap at the
                // back maps to the Down link.
                switch (currentMenuController.LastMenuActionWrapStatus)
                {
                    case BaseMenuController.ELastMenuActionWrapStatus.NotAWrap:
                        {
                            break;
                        }
                    case BaseMenuController.ELastMenuActionWrapStatus.Wrap_FrontToBack:
                    case BaseMenuController.ELastMenuActionWrapStatus.WrapDenied_FrontToBack:
                        {
                            iNewMenuController = currMenuContLinkInfo.Up;
                            eLinkDirection = ELinkDirection.Up;
                            break;  
                        }
                    case BaseMenuController.ELastMenuActionWrapStatus.Wrap_BackToFront:
                    case BaseMenuController.ELastMenuActionWrapStatus.WrapDenied_BackToFront:
                        {
                            iNewMenuController = currMenuContLinkInfo.Down;
                            eLinkDirection = ELinkDirection.Down;
                            break;
                        }
                }
            }
        }

        // Checks to see if the link controller is not disabled
        if (MenuControllerLinkInfo.k_iLinkToSelf != iNewMenuController)
        {
            MenuController newMenuController = (MenuController)GetManagedControllerAtIndex(iNewMenuController);

            // An empty target is skipped exactly once by following its own link in the same
            // direction, with no check that the second target has items.
            if(newMenuController.GetNoofAvailableItems() == 0)
            {
                MenuControllerLinkInfo newMenuLinkInfo = m_ControllerLinkInfo[iNewMenuController];
                switch (eLinkDirection)
                {
                    case ELinkDirection.Up:
                        {
                            iNewMenuController = newMenuLinkInfo.Up;
                            break;
                        }
                    case ELinkDirection.Down:
                        {
                            iNewMenuController = newMenuLinkInfo.Down;
                            break;
                        }
                    case ELinkDirection.Left:
                        {
                            iNewMenuController = newMenuLinkInfo.Left;
                            break;
                        }
                    case ELinkDirection.Right:
                        {
                            iNewMenuController = newMenuLinkInfo.Right;
                            break;
                        }
                }

                // Deal with a dead end in the linking system
                if (MenuControllerLinkInfo.k_iLinkToSelf == iNewMenuController)
                {
                    return;
                }

                newMenuController = (MenuController)GetManagedControllerAtIndex(iNewMenuController);
            }

            // At this stage we have a valid MC so we should jigg the closest MenuItem in the new menu to where we are coming in.
            Vector3 currMenuPos = currentMenuController.GetHighlightedItem().transform.position;
            int iNoofMenuItemsInNewController = newMenuController.GetNoofItems();
            // If no item is highlightable, index 0 is used.
            int iClosestMenuItemInNewController = 0;
            float fLowestDistance = float.MaxValue;
            for (int i = 0; i < iNoofMenuItemsInNewController; ++i)
            {
                GameMenuItem itemInNewControllerBeingTested = newMenuController.GetItemAtIndex(i);
                // MenuItems in Disabled are non clickable non highligtable - anything but a disabled or locked will do
                bool bItemIsHighlightable = (itemInNewControllerBeingTested.CurrentState != UtilsMenu.States.Disabled &&
                                            (UtilsMenu.States.Locked != itemInNewControllerBeingTested.CurrentState));
                if (bItemIsHighlightable)
                {
                    Vector3 newItemPos = itemInNewControllerBeingTested.transform.position;
                    Vector3 dist = newItemPos - currMenuPos;
                    // The squared distance is enough for comparison and avoids a square root. For
                    // example, offset (3,4,0) gives 25.
                    float mag = Vector3.Dot(dist, dist);
                    if (mag < fLowestDistance)
                    {
                        fLowestDistance = mag;
                        iClosestMenuItemInNewController = i;
                    }
                }
            }

            // Now switch to the new MC and highlight the closest
            MultiOrientationSwitchMenuController(iNewMenuController, iClosestMenuItemInNewController);
        }
    }

    private void MultiOrientationSwitchMenuController(int iMenuController, int iItemInMenuToHighlight)
    {
        // SwitchMenuController validates the index and deselects the old controller before
        // selecting the new one, so the highlight below applies to the new current controller.
        SwitchMenuController(iMenuController);

        MenuController newMenuController = (MenuController)GetCurrentMenuController();
        if (null != newMenuController)
        {
            newMenuController.HighlightIndex(iItemInMenuToHighlight);
        }

        if (null != EventOnSwitchToMenu)
        {
            EventOnSwitchToMenu(iMenuController);
        }
    }
}
