using UnityEngine;

/// <summary>
/// Action that sends a select-level menu message passing this whole action, so the receiver can
/// read the name and difficulty UI.
/// </summary>
public class ActionSelectLevel : ActionBase 
{
	// -- Member Variables.
	public string				m_levelName;
	public LevelDifficultyUI	m_difficultyUI;

	// -- IAction.
	public override void Execute()
	{
		// -- Messages priority queue.
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.SelectLevel, this);
	}
}
