using UnityEngine;

public class ActionExecuteMultipleActions : ActionBase
{
	public ActionBase[] m_aActions;

	public override void Execute()
	{
		// Execute each action in sequence.
		foreach(ActionBase a in m_aActions)
		{
			a.Execute();
		}
	}
}
