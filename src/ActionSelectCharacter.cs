/*
 * Action that sends a SelectCharacter menu message carrying the configured character name string.
 */
using UnityEngine;

public class ActionSelectCharacter : ActionBase 
{
	// -- Member Variables.
	public string				m_characterName;

	public override void Execute()
	{
		// -- Messages priority queue.
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.SelectCharacter, m_characterName);
	}
}
