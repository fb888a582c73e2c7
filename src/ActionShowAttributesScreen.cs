using UnityEngine;

/// <summary>
/// Action that opens the attributes screen for the named player.
/// </summary>
public class ActionShowAttributesScreen : ActionBase
{
	// -- Member Variables.
	public string			m_playerName;

	// -- IAction.
	public override void Execute()
	{
		// -- Update the player's gameplay states.
		StageScenePlayers.NotifyOfTransitionToStatsScreen();

		// -- Priority queue message.
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Attributes, m_playerName);
	}

	private void Awake()
	{
		if(string.IsNullOrEmpty(m_playerName))
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Name", name);
		}
	}
}
