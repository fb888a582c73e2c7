/*
 * Action that shows or hides every WeaponPickup found in the scene, searching again on each
 * execute.
 */
using UnityEngine;

public class ActionSetWeaponPickupsVisibility : ActionBase 
{
	public bool		m_visible;

	public override void Execute()
	{
		WeaponPickup[] weaponPickups = GameObject.FindObjectsOfType<WeaponPickup>();

		foreach(WeaponPickup item in weaponPickups)
		{
			item.SetVisible(m_visible);
		}
	}
}
