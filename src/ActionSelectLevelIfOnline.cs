using UnityEngine;

/// <summary>
/// Level selection that shows a not-online dialog instead when no network connection is reported.
/// </summary>
public class ActionSelectLevelIfOnline : ActionSelectLevel 
{
	public ActionShowDialog	m_actionShowNotOnlineDialog;

	public override void Execute()
	{
		// -- Is there an active network connection?
		if(false == ThereIsAnActiveNetworkConnection())
		{
			// The dialog action is not null-checked here, so it must be assigned whenever the
			// check can fail.
			m_actionShowNotOnlineDialog.Execute();

			return;
		}

		base.Execute();
	}

	private bool ThereIsAnActiveNetworkConnection()
	{
		// -- Always reports a connection.
		return true;
	}
}
