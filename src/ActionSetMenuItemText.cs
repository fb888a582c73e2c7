using UnityEngine;

/// <summary>
/// Action that replaces a menu item's text with a fixed string, empty by default.
/// </summary>
public class ActionSetMenuItemText : ActionBase
{
	//-----------------------------------------------
	// 1. Member Variables
	//-----------------------------------------------
	public GameMenuItem		m_menuItem;	
	public string			m_text						= string.Empty;

	//-----------------------------------------------
	// 2. IAction.
	//-----------------------------------------------
	public override void Execute()
	{
		// -- If the menu item has not been set return.
		if(null == m_menuItem)
		{
			return;
		}

		// -- Finally update the game item.
		m_menuItem.SetText(m_text);
	}

	private void Awake()
	{
		if(null == m_menuItem)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Menu Item", name);
		}
	}
}
