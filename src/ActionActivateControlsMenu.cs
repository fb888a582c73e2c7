using UnityEngine;

public class ActionActivateControlsMenu : ActionBase
{
	public bool m_active = false;
	public ControlsSceneManager m_controlsSceneManager;
	
	public override void Execute()
	{
		if(m_controlsSceneManager == null)
		{
			return;
		}
		
		// Does nothing when the manager is unset; Start only reports the missing reference.
		m_controlsSceneManager.SetEnabled(m_active);
	}
	
	void Start()
	{
		if(m_controlsSceneManager == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Controls Scene Manager", name);
		}
	}
}
