/*
 * Action that sets a list of objects, and optional HUD items, active or inactive per m_active. It
 * does this only when the configured m_platform is Standalone or PC; iOS, Android and Mobile leave
 * everything unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSetObjectsActive : ActionBase 
{
	public Enums.Platforms		m_platform;
	public bool					m_active 		= true;
	public List<GameObject>  	m_objects = new List<GameObject>();
	
	public HudGameItems			m_hudItems;
	
	public override void Execute()
	{
		// -- Check which platform the game is on.
		if(Enums.Platforms.IOS == m_platform)
		{
			// -- Nothing to change on iOS.
		}
		else if(Enums.Platforms.Android == m_platform || Enums.Platforms.Mobile == m_platform)
		{
			// -- Nothing to change on mobile.
		}    
		else if(Enums.Platforms.Standalone == m_platform)
		{
			// Standalone and PC take the same path.
			SetObjectsEnabled();
		}
		else if(Enums.Platforms.PC == m_platform)
		{
			SetObjectsEnabled();
		}
	}

	void Awake()
	{
		// Either the list or the HUD reference is enough, so Awake logs only when both are missing
		// and does not throw.
		if(0 == m_objects.Count && null == m_hudItems)
		{
			Debug.LogError(string.Format("{0}::Error: no objects have been added to the list nor there is a reference to hud menu items.- {1}", GetType().Name, name));
		}
	}

	private void SetObjectsEnabled()
	{
		if (null != m_hudItems)
		{
			m_hudItems.SetActiveHudItems(m_active);
		}
		
		foreach (GameObject item in m_objects)
		{
			// Null entries in the list are skipped.
			if(null == item)
			{
				continue;
			}
			
			item.SetActive(m_active);
		}
	}
}
