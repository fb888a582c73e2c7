using UnityEngine;

/// <summary>
/// Hides the retry menu action script.
/// </summary>
public class ActionHideRetryMenu : ActionBase
{
	public GameObject m_retryMenu;
	
	/// <summary>
	/// Execute this instance.
	/// </summary>
	public override void Execute()
	{
		// Hide retry menu.
		UtilsMenu.HideRetryMenu();
		
		// Set game object back to inactive.
		if(m_retryMenu != null)
		{
			// The menu object is deactivated after the menu utility hides it.
			m_retryMenu.gameObject.SetActive(false);
		}
	}
}
