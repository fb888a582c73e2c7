using UnityEngine;

/// <summary>
/// Action that clears the saved game data; it holds no references of its own.
/// </summary>
public class ActionResetSavedGame : ActionBase 
{
	public override void Execute()
	{
		// -- Reset the saved game data.
		SaveLoad.ResetData();
	}
}
