/*
 * Action that enables or disables one specific camera, either at once or after m_delay seconds
 * through Invoke. Awake clamps a negative delay to zero, so it takes the immediate path. OnDestroy
 * cancels any pending delayed call.
 */
using UnityEngine;

public class ActionSetCameraActive2 : ActionBase 
{
	//---------------------------------------
	// 	Member Variables
	//---------------------------------------
	public float		m_delay;
	public Camera		m_camera;
	public bool			m_activate		= true;

	//---------------------------------------
	// 	IActions
	//---------------------------------------
	public override void Execute()
	{
		// Only exactly 0.0 runs at once; a delay of 0.5, for example, runs ExecuteAction half a
		// second later.
		if(0.0f == m_delay)
		{
			// -- Execute the contents of this method with no delay.
			ExecuteAction();
		}
		else
		{
			Invoke("ExecuteAction", m_delay);
		}
	}

	void OnDestroy()
	{		
		CancelInvoke();
	}

	//---------------------------------------
	// 	Private Functions
	//---------------------------------------
	private void Awake()
	{		
		if(null == m_camera)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Camera", name);
		}

		if(m_delay < 0.0f)
		{
			// -- For error safety.
			m_delay = 0.0f;
		}
	}

	private void ExecuteAction()
	{
		// Checked again because the delayed call runs later than Execute.
		if(null != m_camera)
		{
			m_camera.enabled = m_activate;
		}
	}
}
