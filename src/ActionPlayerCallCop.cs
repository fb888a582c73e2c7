using UnityEngine;

public class ActionPlayerCallCop:ActionTapButtonBase
{
	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{
		
	}
}
