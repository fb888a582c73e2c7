using UnityEngine;

public class ActionEnableObject:ActionBase
{
	public bool m_enabled = true;
	public GameObject m_object;
	public float m_delay = 0.0f;

	private float m_timer = 0.0f;
	private bool m_enabledTimer = false;

	public override void Execute()
	{
		// Zero or negative delays act at once.
		if(m_delay <= 0.0f)
		{
			// No delay so just do it now.
			ExecuteAction();
		}
		else
		{
			m_enabledTimer = true;
			// The delay is measured from this call; a second call before it fires restarts the
			// wait.
			m_timer = Time.time;
		}
	}

	void Awake()
	{
		if(m_object == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Game Object", name);
		}
	}

	void Update()
	{
		if(!m_enabledTimer)
		{
			return;
		}

		float timeDiff = Time.time - m_timer;
		if(timeDiff >= m_delay)
		{
			m_enabledTimer = false;
			ExecuteAction();
		}
	}

	private void ExecuteAction()
	{
		if(m_object == null)
		{
			return;
		}
		
		m_object.SetActive(m_enabled);
	}
}
