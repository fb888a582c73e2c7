/*
 * Raises m_onMouseEnter and m_onMouseExit when the mouse moves over or off this collider.
 * TriggerEnter and TriggerExit let other code raise them directly.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerEvent : MonoBehaviour 
{
	public delegate void OnMouseEvent();
	public event OnMouseEvent m_onMouseEnter = null;
	public event OnMouseEvent m_onMouseExit = null;

	
	public void TriggerEnter()
    {
		if(m_onMouseEnter != null)
		{
			m_onMouseEnter();
		}
	}
	
	public void TriggerExit()
    {
		if(m_onMouseExit != null)
		{
			m_onMouseExit();
		}
	}

	private void OnMouseEnter()
	{
		TriggerEnter ();
	}

	private void OnMouseExit()
	{
		TriggerExit ();
	}
}
