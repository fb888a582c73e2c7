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

		// The flag matching the current platform decides visibility.
#if UNITY_EDITOR
		isActive = m_editor;
#elif UNITY_XBOXONE
		isActive = m_xBox;
#elif UNITY_PS4
		isActive = m_pS4;
#elif UNITY_IOS || UNITY_ANDROID
		isActive = m_touch;
#else
		isActive = m_standalone;
#endif
	
		gameObject.SetActive( isActive );
	}
}
