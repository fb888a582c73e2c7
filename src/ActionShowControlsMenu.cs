/*
 * Action that sends a Show_Controls menu message with no payload through GameInput.
 */
using UnityEngine;

public class ActionShowControlsMenu : ActionBase
{
	// -- IAction.
	public override void Execute()
	{
		// -- Priority queue message.
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Controls, null);
	}
}
