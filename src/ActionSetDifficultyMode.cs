using UnityEngine;

/// <summary>
/// Action that stores the configured mode as GameManager's current difficulty mode.
/// </summary>
public class ActionSetDifficultyMode : ActionBase 
{
	public Enums.DifficultyModes	mode;

	public override void Execute()
	{
		GameManager.CurrentDifficultyMode = mode;
	}
}
