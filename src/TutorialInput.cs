/*
 * Controls the call-cop and change-cop abilities during the tutorial. Both start disabled, and the
 * stage reported by the LevelStages setup event decides which one may be enabled. The switch
 * itself happens when the popup box closes: an allowed ability is turned on half a second later
 * through Invoke, and a disallowed one is turned off at once. Any pending delayed enable is
 * cancelled when the component is disabled or destroyed.
 */
using UnityEngine;

public class TutorialInput : MonoBehaviour 
{
	public StageBase	m_callCopStage;
	public StageBase	m_changeCopStage;

	private bool		m_canChangeCop;
	private bool		m_canCallCop;

	private PopupBox	m_popupBox				= null;
	private LevelStages	m_levelStages			= null;
	private PlayerManager m_playerManager		= null;

	#region MonoBehaviour Functions
	private void OnDestroy()
	{
		CancelInvoke();
	}
	void OnDisable()
	{
		CancelInvoke();
	}
	void Start()
	{
		if ( m_callCopStage == null )
		{
			UtilsErrors.ThrowNullRefException( GetType().Name, "Call Cop Stage",gameObject.name );
		}

		if ( m_changeCopStage == null )
		{
			UtilsErrors.ThrowNullRefException( GetType().Name, "Change Cop Stage",gameObject.name );
		}

		m_popupBox = FindObjectOfType< PopupBox >();
		if ( m_popupBox == null )
		{		
			UtilsErrors.ThrowNullRefException( GetType().Name, "Popup Box",gameObject.name );
		}
		else
		{
			m_popupBox.m_onPopupClosedEvent += this.HandleOnPopupClosedEvent;
		}

		m_levelStages = FindObjectOfType< LevelStages >();
		if ( m_levelStages == null )
		{		
			UtilsErrors.ThrowNullRefException( GetType().Name, "Level Stages",gameObject.name );
		}
		else
		{
			m_levelStages.m_onSetup += this.HandleOnSetup;
		}

		m_playerManager = FindObjectOfType< PlayerManager >();
		if ( m_playerManager == null )
		{		
			UtilsErrors.ThrowNullRefException( GetType().Name, "Player Manager",gameObject.name );
		}
		else
		{
			m_playerManager.SetEnabledCallCop( false );
			m_playerManager.SetEnabledChangeCop( false );
		}
	}
	#endregion

	private void EnableCallCop()
	{
		if ( m_playerManager != null )
		{
			m_playerManager.SetEnabledCallCop( true );
			// Calling cops also turns tutorial shooting off, while EnableChangeCop turns it back
			// on.
			m_playerManager.SetEnabledTutorialShooting( false );
		}
	}

	private void EnableChangeCop()
	{
		if ( m_playerManager != null )
		{
			m_playerManager.SetEnabledChangeCop( true );
			m_playerManager.SetEnabledTutorialShooting( true );
		}
	}

	#region Event Handlers
	private void HandleOnPopupClosedEvent( GameMenuItem menuItem )
	{
		if ( m_playerManager != null )
		{
			if ( m_canCallCop )
			{
				// Invoke finds the method by its name string, so renaming EnableCallCop or
				// EnableChangeCop breaks the delayed enable.
				Invoke( "EnableCallCop", 0.5f );
			}else{
				m_playerManager.SetEnabledCallCop( m_canCallCop );
			}

			if ( m_canChangeCop )
			{
				Invoke( "EnableChangeCop", 0.5f );
			}
			else
			{
				m_playerManager.SetEnabledChangeCop( m_canChangeCop );
			}
		}
	}

	private void HandleOnSetup( StageBase stage )
	{
		// Only records the flags; nothing changes for the player until the next popup close.
		m_canChangeCop = ( stage == m_changeCopStage );
		m_canCallCop = ( stage == m_callCopStage );
	}
	#endregion
}
