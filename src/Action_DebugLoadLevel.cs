/*
 * Executing loads the scene named in the inspector field through the legacy Application.LoadLevel
 * call.
 */
using UnityEngine;

public class Action_DebugLoadLevel : ActionBase
{
	public string m_LevelFileToLoad = string.Empty;

	public override void Execute()
	{
		Application.LoadLevel(m_LevelFileToLoad);
	}
}
