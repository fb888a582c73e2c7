/*
 * Action that tells the assigned PlayerManager to enable or disable the players' touch spheres
 * according to m_enabled. A missing manager is reported in Awake and makes Execute do nothing.
 */
using UnityEngine;

public class ActionSetPlayerTouchSphereEnabled : ActionBase
{
	//-------------------------------------
	// 1) Member Variables.
	//-------------------------------------
	public PlayerManager	m_playerManager;
	public bool				m_enabled			= true;

	//-------------------------------------
	// 2) IAction.
	//-------------------------------------
	public override void Execute()
	{
		// -- If the player manager is null return.
		if(null == m_playerManager)
		{
			return;
		}

		m_playerManager.SetPlayersTouchSphereEnabled(m_enabled);
	}

	private void Awake()
	{
		if(null == m_playerManager)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "PlayerManager script", name);
		}
	}
}
