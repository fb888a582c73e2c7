/*
 * Action that flips the global minimap-on-screen flag, saves it and updates a menu item to match.
 * SetMaterials picks the label key for the flag. It also swaps the item's material list between
 * two single-element arrays built in Awake, showing one helper object and hiding the other. Awake
 * applies the visuals once so the item matches the current flag, then looks up the minimap camera,
 * which is notified after each toggle.
 */
using UnityEngine;

public class ActionSetMinimapOption : ActionBase
{
	public MaterialSwapHelper	m_materialsToggle;
	public MaterialSwapHelper	m_materialsAlwaysOn;

	private MinimapCamera		m_minimapCamera;
	private GameMenuItem		m_menuItem;
	/// <summary>
	/// Single-element wrappers around the two serialized helpers, assigned in turn to the menu
	/// item's m_materialSwaps.
	/// </summary>
	private MaterialSwapHelper[]	m_materialsListToggle;
	private MaterialSwapHelper[]	m_materialsListAlwaysOn;
	
	public override void Execute()
	{
		// -- Switch the minimap option.
		UtilsCamera.m_minimapOnScreen = !UtilsCamera.m_minimapOnScreen;

		// -- Save the option.
		SaveLoad.SaveMinimapSettings();

		// -- Set the visuals.
		SetMaterials();

		// -- Update the minimap camera.
		if(null != m_minimapCamera)
		{
			m_minimapCamera.OnMinimapFlagUpdated();
		}
	}
	
	public void SetMaterials()
	{
		if(null == m_menuItem)
		{
			return;
		}

		if(UtilsCamera.m_minimapOnScreen)
		{
			m_menuItem.SetText("SETTINGS_MINIMAP_ALWAYS_ON");

			m_menuItem.m_materialSwaps = m_materialsListAlwaysOn;
			m_materialsAlwaysOn.gameObject.SetActive(true);
			m_materialsToggle.gameObject.SetActive(false);
		}
		else
		{
			m_menuItem.SetText("SETTINGS_MINIMAP_TOGGLE");

			m_menuItem.m_materialSwaps = m_materialsListToggle;
			m_materialsAlwaysOn.gameObject.SetActive(false);
			m_materialsToggle.gameObject.SetActive(true);
		}
	}
	
	
	private void Awake()
	{
		m_menuItem = GetComponent<GameMenuItem>();

		if(null == m_menuItem)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Menu Item", name);
		}

		// -- Sort out the materials.
		if(null == m_materialsAlwaysOn)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Minimap Always On materials", name);
		}
		else
		{
			m_materialsListAlwaysOn = new MaterialSwapHelper[] { m_materialsAlwaysOn };
		}

		if(null == m_materialsToggle)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Minimap Toggle materials", name);
		}
		else
		{
			m_materialsListToggle = new MaterialSwapHelper[] { m_materialsToggle };
		}

		// -- Set the visuals.
		SetMaterials();

		// Looked up after SetMaterials; a missing camera is allowed and only skips the
		// notification in Execute.
		m_minimapCamera = GameObject.FindObjectOfType<MinimapCamera>();
	}
}
