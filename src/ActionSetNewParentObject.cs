/*
 * Action that moves every direct child of one object under another object's transform. The
 * children are copied into a list with ToList before reparenting, because changing a parent while
 * enumerating the transform would alter the collection being walked.
 */
using System.Linq;
using UnityEngine;

public class ActionSetNewParentObject : ActionBase
{
	public GameObject		m_fromObject;
	public GameObject		m_newParentObject;

	public override void Execute()
	{
		if(null == m_fromObject || null == m_newParentObject)
		{
			return;
		}

		// -- Loop round the children.
		foreach(Transform item in m_fromObject.transform.Cast<Transform>().ToList())
		{
			// -- Set the parent.
			item.parent = m_newParentObject.transform;
		}
	}

	private void Awake()
	{		
		if(null == m_fromObject)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "From GameObject", name);
		}

		if(null == m_newParentObject)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "New Parent GameObject", name);
		}
	}
}
