/*
 * Action that quits the application through UtilsMenu when it is executed.
 */
using UnityEngine;

public class ActionQuit : ActionBase 
{
	public override void Execute()
	{
		UtilsMenu.QuitApplication();
	}
}
