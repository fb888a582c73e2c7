using UnityEngine;

/// <summary>
/// Gain player control action.
/// This gives control back to the player.
/// </summary>
public class ActionGainPlayerControl : ActionBase
{

	/// <summary>
	/// Player manager reference.
	/// This allows us to access and manipulate the player.
	/// </summary>
	public PlayerManager m_playerManager;
	
	/// <summary>
	/// Execute this instance. Do the action. Give control back to the player.
	/// </summary>
	public override void Execute()
	{
		if(m_playerManager == null)
		{
			return;
		}
		
		// Skipped silently when no player manager is assigned; Awake reports it.
		m_playerManager.GainPlayerControl();
	}
	
	/// <summary>
	/// Awake this instance. Used to initialise the action.
	/// Used to check dependencies are available.
	/// </summary>
	void Awake()
	{
		if(m_playerManager == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
		}
	}
}
