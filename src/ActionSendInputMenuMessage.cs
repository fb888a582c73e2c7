using UnityEngine;


/// <summary>
/// Action that sends a menu message with no payload; None means unset and sends nothing.
/// </summary>
public class ActionSendInputMenuMessage : ActionBase 
{
	// -- Member Variables.
	public  Enums.InputMenuMessageID	m_messageID		= Enums.InputMenuMessageID.None;

	// -- IAction.
	public override void Execute()
	{
		// -- If no ID has been set return.
		if(Enums.InputMenuMessageID.None == m_messageID)
		{
			return;
		}

		GameInput.SendMenuMessage(m_messageID, null);
	}
}
