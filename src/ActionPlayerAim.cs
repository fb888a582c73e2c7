using UnityEngine;

public class ActionPlayerAim:ActionBase
{
	public string m_joystickName = "PlayerAim";
	public bool m_fireButton = false;

	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{

	}
}
