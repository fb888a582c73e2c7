using UnityEngine;

/// <summary>
/// Action that shows or hides the player meshes through the scene's PlayerManager.
/// </summary>
public class ActionShowHidePlayerMeshes : ActionBase 
{
	private PlayerManager	m_playerManager;
	public bool				m_showPlayers	= true;

	public override void Execute()
	{
		// -- If the player manager is null return.
		if(null == m_playerManager)
		{
			return;
		}
		
		// -- Show / Hide the player meshes.
		m_playerManager.SetPlayersVisibility(m_showPlayers);
	}

	private void Awake()
	{
		// Found at runtime, so a PlayerManager must exist when this awakes.
		m_playerManager = GameObject.FindObjectOfType<PlayerManager>();
		
		if(null == m_playerManager)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
		}
	}
}
