/*
 * Action that fires animator triggers matching a menu item's current state, on a main animator
 * and, when assigned, a cop animator. When the item is On, it fires the on-trigger on both
 * animators. In any other state, it sets the on-trigger name as a bool false and then fires the
 * off-trigger. Awake reports a missing menu item, animator or cop animator and any empty trigger
 * name.
 */
using UnityEngine;

public class ActionSetButtonAnimatorVar : ActionBase
{
	// -- Member Variables.
	public GameMenuItem			m_menuItem;
	public string				m_onTriggerVarName;
	public string				m_offTriggerVarName;
	public Animator				m_animator;
	public Animator				m_copAnimator;

	public override void Execute()
	{
		if(null == m_menuItem || null == m_animator)
		{
			return;
		}

		// Every state other than On takes the off branch.
		if(m_menuItem.CurrentState == UtilsMenu.States.On)
		{
			// -- Are the On Trigger name variable empty?
			if(string.IsNullOrEmpty(m_onTriggerVarName))
			{
				return;
			}

			m_animator.SetTrigger(m_onTriggerVarName);

			// -- The cop animator is optional.
			if(null != m_copAnimator)
			{
				m_copAnimator.SetTrigger(m_onTriggerVarName);
			}
		}
		else
		{
			// -- Are the Off Trigger name variable empty?
			if(string.IsNullOrEmpty(m_offTriggerVarName))
			{
				return;
			}

			// Clears the on parameter before firing the off-trigger, so the two are not left set
			// together.
			m_animator.SetBool(m_onTriggerVarName, false);
			m_animator.SetTrigger(m_offTriggerVarName);

			// -- The cop animator is optional.
			if(null != m_copAnimator)
			{
				m_copAnimator.SetBool(m_onTriggerVarName, false);
				m_copAnimator.SetTrigger(m_offTriggerVarName);
			}
		}
	}


	private void Awake()
	{
		if(null == m_menuItem)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Menu Item", name);
		}
		
		if(null == m_animator)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Animator", name);
		}
		
		if(null == m_copAnimator)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Cop Animator", name);
		}
		
		if(string.IsNullOrEmpty(m_onTriggerVarName))
		{
			UtilsErrors.ThrowError(GetType().Name, "Invalid OnTrigger animator variable name.", name);
		}

		if(string.IsNullOrEmpty(m_offTriggerVarName))
		{
			UtilsErrors.ThrowError(GetType().Name, "Invalid OffTrigger animator variable name.", name);
		}
	}
}
