using UnityEngine;

public class ActionPlayerMove:ActionBase
{
	public bool m_setAimAngle;

	/// <summary>
	/// Does nothing when executed.
	/// </summary>
	public override void Execute()
	{

	}
}
