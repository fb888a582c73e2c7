using UnityEngine;

public class ActionFireGun:ActionTapButtonBase
{
	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{

	}
}
