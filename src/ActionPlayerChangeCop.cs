using UnityEngine;

public class ActionPlayerChangeCop:ActionTapButtonBase 
{
	public PlayerManager m_playerManager;

	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{

	}
}
