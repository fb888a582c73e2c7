/*
 * Each time the object is enabled, it sets the object's active state to m_activate after m_time
 * seconds.
 */
using UnityEngine;

public class ActivateAfterTime : MonoBehaviour 
{
	public bool m_activate = true;
	public float m_time = 1.0f;

	private void OnDestroy()
	{
		CancelInvoke ();
	}

	private void OnEnable()
	{
		Invoke ("SetObjectActive", m_time);
	}

	private void SetObjectActive()
	{
		gameObject.SetActive(m_activate);
	}
}
