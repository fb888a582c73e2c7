using UnityEngine;

public class PlatformSpecific : MonoBehaviour
{
	public bool m_xBox		= false;
	public bool m_pS4		= false;
	public bool m_standalone = false;
	public bool m_touch		= false;
	public bool m_editor	= false;
	
	// Use this for initialization
	void Awake ()
	{
		bool isActive = false;

		// Only the standalone flag decides visibility; the other flags are ignored.
		isActive = m_standalone;
	
		gameObject.SetActive( isActive );
	}
}
