/*
 * Runs a small per-frame state machine for posting to Facebook. In the permission-check state it
 * waits each frame until IsSessionValid returns true, then requests publish permissions, posts on
 * the next frame and returns to idle.
 */
using UnityEngine;

public class FacebookService : MonoBehaviour
{
	private static FacebookService activeInstance;

	private enum State
	{
		STATE_IDLE = 0,
		STATE_CHECK_PERMISSIONS,
		STATE_POST,
		
		STATE_NUM
	}
	
	private State m_state;
	
	public static FacebookService ActiveInstance
	{
		get 
		{
			return activeInstance;
		}
	}
	
	void Awake()
	{
	}
	
	private void Start()
	{
		m_state = State.STATE_IDLE;
	}
	
	void Update()
	{
		switch (m_state)
		{
		case State.STATE_IDLE:
			break;
		case State.STATE_CHECK_PERMISSIONS:
			if (!IsSessionValid()) 
				break;

			GetPublishPermissions();
			
			m_state = State.STATE_POST;
			break;
		
		case State.STATE_POST:
			DoPost();
			
			m_state = State.STATE_IDLE;
			break;
		}
	}
	
	void OnDestroy()
	{
		// Clears the static instance only when it refers to this object, so destroying a different
		// copy leaves it set.
		if (activeInstance == this)
		{
			activeInstance = null;
		}
	}
	

	
	public void Login()
	{
	}

    public bool IsSessionValid()
	{
		return false;
	}
	
	public bool PostMessage( string message, string link, string imagePath )
    {
		return false;
    }
	
	private void GetPublishPermissions()
	{
	}
	
	private void DoPost()
	{
	}
}
