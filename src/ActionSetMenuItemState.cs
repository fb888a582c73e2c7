using UnityEngine;

/// <summary>
/// Action that sets a menu item to a fixed state; an unset item is ignored.
/// </summary>
public class ActionSetMenuItemState : ActionBase
{
	//-----------------------------------------------
	// 1. Member Variables
	//-----------------------------------------------
	public GameMenuItem 	m_MenuItemToSetStateOf;
	public UtilsMenu.States m_StateToSetItemTo;

	//-----------------------------------------------
	// 2. IAction.
	//-----------------------------------------------
	public override void Execute()
	{
		// -- Only update if the menu item has been set.
		if(null != m_MenuItemToSetStateOf)
		{
			// -- Finally update the game item.
			m_MenuItemToSetStateOf.SetState(m_StateToSetItemTo);
		}
	}
}
