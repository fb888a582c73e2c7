using UnityEngine;

public class ActionCameraRotationZoom:ActionBase
{
	public float m_zoomRate = 0.1f;
	
	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{

	}
}
