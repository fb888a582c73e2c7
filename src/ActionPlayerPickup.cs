/*
 * A tap-button action whose Execute does nothing when it is invoked.
 */
using UnityEngine;

public class ActionPlayerPickup : ActionTapButtonBase 
{
	public override void Execute()
	{
	}
}
