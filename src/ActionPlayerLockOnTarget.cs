using UnityEngine;

public class ActionPlayerLockOnTarget:ActionTapButtonBase
{
	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{

	}
}
