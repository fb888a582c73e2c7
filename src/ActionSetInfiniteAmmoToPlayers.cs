/*
 * Action that finds the scene's PlayerManager in Awake and, when executed, asks it to set infinite
 * ammo for the players. It does nothing if no manager was found.
 */
using UnityEngine;

public class ActionSetInfiniteAmmoToPlayers : ActionBase
{
	//-------------------------------------
	// 2) Member Varables.
	//-------------------------------------
	private PlayerManager m_playerManager;
	
	//-------------------------------------
	// 3) IAction.
	//-------------------------------------
	public override void Execute()
	{
		// -- If the player manager is null return.
		if(null == m_playerManager)
		{
			return;
		}
		
		m_playerManager.SetInfiniteAmmo();
	}
	
	private void Awake()
	{
		// FindObjectOfType returns a single PlayerManager, so with several in the scene only one
		// receives the call.
		m_playerManager = GameObject.FindObjectOfType<PlayerManager>();
		
		if(null == m_playerManager)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
		}
	}
}
