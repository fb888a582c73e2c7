/*
 * Action that sends the Show_CreditsFromLevels menu message with no payload.
 */
using UnityEngine;

public class ActionShowCredits : ActionBase 
{
	// -- IAction.
	public override void Execute()
	{
		// -- Priority queue message.
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_CreditsFromLevels, null);
	}
}
