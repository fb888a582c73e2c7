/*
 * Action that enables or disables a menu controller according to m_active. Execute skips a missing
 * controller, and Awake reports one that was never assigned.
 */
using UnityEngine;

public class ActionSetMenuActive : ActionBase
{
	public bool						m_active;
	public BaseMenuController		m_controller;

	public override void Execute()
	{
		if(null == m_controller)
		{
			return;
		}

		// -- Enable / Disable the menu.
		m_controller.SetEnabled(m_active);
	}

	private void Awake()
	{
		if(null == m_controller)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Controller", name);
		}
	}
}
