using UnityEngine;

/// <summary>
/// Action that takes control away from the players, optionally hiding them and showing the
/// overwatch plane.
/// </summary>
public class ActionRemovePlayerControl : ActionBase 
{
	public PlayerManager	m_playerManager;
	public bool				m_invisiblePlayers		= true;
	public bool				m_showOverwatchPlane	= true;

	public override void Execute()
	{
		// -- If the player manager is null return.
		if(null == m_playerManager)
		{
			return;
		}

		// -- Remove control and camera bindings.
		m_playerManager.RemovePlayerControl(m_invisiblePlayers, m_showOverwatchPlane);
	}

	private void Awake()
	{
		if(null == m_playerManager)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
		}
	}
}
