using UnityEngine;

public class ActionPlayerMeleeAttack:ActionTapButtonBase 
{
	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{

	}
}
