using UnityEngine;

public class ActionOnlineOverlay : ActionBase
{
	public OnlineService.OverlayOptions m_dialog;
	public bool m_loadScene = true;

	public override void Execute()
	{
		if(!m_loadScene)
		{
			return;
		}
		
		// Get component.
		GameObject Online = GameObject.Find("Online");
		// Throws if no object named Online exists or it lacks the component.
		OnlineService objClass = (OnlineService)Online.GetComponent(typeof(OnlineService));
		objClass.ShowOverlay(m_dialog);
	}

}
