/*
 * Action that enables or disables the camera of the configured type through UtilsCamera.
 */
using UnityEngine;

public class ActionSetCameraActive : ActionBase
{
	// -- Member Variables.
	public UtilsCamera.CameraType		m_cameraType;
	public bool							m_activate		= true;

	public override void Execute()
	{
		UtilsCamera.EnableCamera(m_activate, m_cameraType);
	}
}
