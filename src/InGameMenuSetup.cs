/*
 * Waits one second after start, then disables the assigned menu controller; if no controller is
 * assigned it reports an error and schedules nothing.
 */
using UnityEngine;

public class InGameMenuSetup : MonoBehaviour
{
	public	MenuController	m_menuController;

	void OnDestroy()
	{
		CancelInvoke();
	}

	// Use this for initialization
	void Start ()
	{
		if( m_menuController == null )
		{
			UtilsErrors.ThrowNullRefException( GetType().Name, "Menu Controller", name );
		}
		else
		{
			Invoke( "DisableMenu", 1.0f );
		}
	}

	void DisableMenu()
	{
		if( m_menuController == null )
		{
			return;
		}

		m_menuController.SetEnabled( false );
	}
}
