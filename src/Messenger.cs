/*
 * Maps event names to multicast delegates. AddDelegate combines each new callback into the chain
 * for that name, and subclasses call SendEvent to invoke it, which returns false when nothing is
 * registered for that name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Messenger : MonoBehaviour
{
	Dictionary<string, OnEvent> m_events = new Dictionary<string, OnEvent>();
	public delegate void OnEvent(object parameter);
	
	public void AddDelegate(string eventName, OnEvent callback)
	{
		if (m_events.ContainsKey(eventName)) {
			m_events[eventName] = (OnEvent)Delegate.Combine(m_events[eventName], callback);
		} else {
			m_events.Add(eventName, callback);
		}
	}
	
	protected bool SendEvent(string eventName, object parameter)
	{
		if (m_events.ContainsKey(eventName) == false) {
			return false;
		}
		
		if (m_events[eventName] == null) {
			return false;
		}
		
		m_events[eventName](parameter);
		
		return true;
	}
}
