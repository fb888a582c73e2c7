/*
 * Reparents this object under the editor-assigned transform in Awake, then places it at a fixed
 * local offset from that parent.
 */
using UnityEngine;

public class AttachToParent : MonoBehaviour
{	//in editor
	public Transform m_parent;
	public Vector3 m_offsetFromParent;

	void Awake()
	{	if( m_parent == null )
		{	UtilsErrors.ThrowNullRefException( 	GetType().Name,
												"Parent",
												name );

			return;
		}

		transform.parent = m_parent;
		// The earlier world position is discarded, so the object sits exactly m_offsetFromParent
		// from the parent's origin.
		transform.localPosition = new Vector3( 0, 0, 0 ) + m_offsetFromParent;
	}
	
	void Start()
	{	
	}

	void Update()
	{	
	}
}
