/*
 * Action that writes one Animator parameter from a single float field, with m_propertyType
 * choosing the type. Awake hashes the parameter name once, and Execute uses that hash to set a
 * bool, integer, float or trigger. For a trigger, Execute schedules Reset 0.1 s later, which sets
 * the same-named parameter as a bool false. OnDestroy cancels that call if the object is destroyed
 * first.
 */
using UnityEngine;
using System;

public class ActionSetAnimatorVariable : ActionBase 
{
	public enum PropertyType
	{
		Bool,
		Integer,
		Float,
		Trigger
	}
	//---------------------------------------
	// 	Member Variables
	//---------------------------------------
	public Animator		m_animator;
	public PropertyType	m_propertyType;
	public string		m_animatorPropertyNameToSet;
	/// <summary>
	/// Converted to the chosen type. For Bool, any non-zero value gives true and 0.0 gives false.
	/// For Integer, Convert.ToInt32 rounds to the nearest whole number and sends halves to the even
	/// one, so 2.5 gives 2 and 3.5 gives 4.
	/// </summary>
	public float		m_value;
	
	/// <summary>
	/// Hash of m_animatorPropertyNameToSet, set in Awake. It stays -1 until then.
	/// </summary>
	private int			m_animatorVar		= -1;

	//---------------------------------------
	// 	IActions
	//---------------------------------------
	public override void Execute()
	{
		// -- If the animator is null return.
		if(null == m_animator)
		{
			return;
		}

		// -- Is the property to set empty?
		if(string.IsNullOrEmpty(m_animatorPropertyNameToSet))
		{
			return;
		}

		switch(m_propertyType)
		{
			case PropertyType.Bool:
				m_animator.SetBool(m_animatorVar, Convert.ToBoolean(m_value)); 
				break;
			case PropertyType.Float:
				m_animator.SetFloat(m_animatorVar, m_value); 
				break;
			case PropertyType.Integer:
				m_animator.SetInteger(m_animatorVar, Convert.ToInt32(m_value)); 
				break;
			case PropertyType.Trigger:
				m_animator.SetTrigger(m_animatorVar);

				// -- Trigger a delayed custom reset.
				Invoke("Reset", 0.1f);
				break;

			default: UtilsErrors.ThrowError(GetType().Name, "Invalid Property Type", name); break;
		}
	}

	void OnDestroy()
	{		
		CancelInvoke();
	}


	//---------------------------------------
	// 	Private Functions
	//---------------------------------------
	
	private void Awake()
	{		
		string	CLASSNAME	= GetType().Name;

		if(null == m_animator)
		{
			UtilsErrors.ThrowNullRefException(CLASSNAME, "Animator component", name);
		}

		// The hash is taken before the empty-name check, so it is set even when Awake goes on to
		// report a missing name.
		m_animatorVar = Animator.StringToHash(m_animatorPropertyNameToSet);

		// -- The property must have a name.
		if(string.IsNullOrEmpty(m_animatorPropertyNameToSet))
		{
			UtilsErrors.ThrowNullRefException(CLASSNAME, "name of animator's Bool Property To Set", name);
		}
	}
	
	private void Reset()
	{
		if(null == m_animator)
		{
			return;
		}

		// Uses the name string rather than the cached hash.
		m_animator.SetBool(m_animatorPropertyNameToSet, false);
	}
}
