using UnityEngine;

/// <summary>
/// Action that triggers scale up or scale down on a ScaleUpDown script.
/// </summary>
public class ActionSetScale : ActionBase
{
	// -- Member Variables.
	public ScaleUpDown 			m_scaleScript;
	public ScaleUpDown.ScaleState	m_scaleMode	= ScaleUpDown.ScaleState.Up;

	public override void Execute()
	{
		if (null == m_scaleScript)
		{
			return;
		}

		// -- Is the mode set to scale up?
		if (m_scaleMode == ScaleUpDown.ScaleState.Up)
		{
			// -- Scale us up!
			m_scaleScript.TriggerScaleUp();
		}
		else if (m_scaleMode == ScaleUpDown.ScaleState.Down)
		{
			// -- Scale us down!
			m_scaleScript.TriggerScaleDown();
		}
	}

	private void Awake()
	{		
		if(null == m_scaleScript)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "ScaleUpDown script", name);
		}
	}
}
