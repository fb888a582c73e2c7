using UnityEngine;

/// <summary>
/// Action that shows or hides a set of menu items, immediately or after a delay in seconds.
/// </summary>
public class ActionSetMenuItemsVisibility : ActionBase
{
	//-----------------------------------------------
	// 1. Member Variables
	//-----------------------------------------------
	public float			m_delay;
	public bool				m_visible;
	public GameMenuItem[]	m_menuItems;

	private bool			m_timerEnabled;
	private float			m_timer;

	//-----------------------------------------------
	// 2. IAction.
	//-----------------------------------------------
	public override void Execute()
	{
		// Zero or negative delays apply at once.
		if(m_delay <= 0.0f)
		{
			// -- If not delay required then just update the items right away.
			SetVisibility();

			return;
		}

		// -- Enable the visibility timer.
		m_timerEnabled 	= true;
		m_timer			= Time.time;
	}

	/// <summary>
	/// Polls the timer each frame; it uses scaled game time, so while timeScale is zero a pending
	/// change never fires.
	/// </summary>
	private void Update()
	{
		if(false == m_timerEnabled)
		{
			return;
		}

		// -- Calculate the time difference between now and when the timer was set.
		float timeDifference = Time.time - m_timer;

		// -- Check it against the delay time.
		if(timeDifference >= m_delay)
		{
			// -- Disable the timer.
			m_timerEnabled = false;

			// -- Now set the visibility.
			SetVisibility();
		}
	}

	private void SetVisibility()
	{
		// -- Loop round the menu items.
		foreach(GameMenuItem item in m_menuItems)
		{
			if(null == item)
			{
				continue;
			}

			// -- Set the item's visibility.
			item.SetVisible(m_visible);
		}
	}
}
