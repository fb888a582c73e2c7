using UnityEngine;

/// <summary>
/// Action that gives a player a weapon, waiting until the player manager knows that player's ID.
/// </summary>
public class ActionSetPlayerWeapon : ActionBase 
{
	// -- Member Variables.
	public Enums.CharacterID	m_playerID;
	public Enums.WeaponTypes	m_weaponType;

	private bool				m_pending;
	private PlayerManager		m_playerManager	= null;

	// -- IAction.
	public override void Execute()
	{
		// -- If the player manager is null return.
		if(null == m_playerManager)
		{
			return;
		}

		// -- Has the player manager set up the player?
		if(false == m_playerManager.IsValidID(m_playerID))
		{
			// -- Set the pending logic.
			m_pending	= true;
			
			return;
		}

		ExecuteAction();
	}
	
	private void Awake()
	{
		m_playerManager = FindObjectOfType<PlayerManager>();
		
		if(null == m_playerManager)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
		}
	}
	
	private void Update()
	{
		// -- If pending is false return.
		if(false == m_pending || null == m_playerManager)
		{
			return;
		}
		
		// Applies once as soon as the player exists, then clears the pending flag.
		if(m_playerManager.IsValidID(m_playerID))
		{
			ExecuteAction();
			
			// -- Turn off the pending logic.
			m_pending	= false;
		}
	}

	//-------------------------------------
	// Private Functions.
	//-------------------------------------
	private void ExecuteAction()
	{
		m_playerManager.SetPlayerWeapon(m_playerID, m_weaponType);
	}
}
