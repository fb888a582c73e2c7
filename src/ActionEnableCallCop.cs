using UnityEngine;

public class ActionEnableCallCop:ActionBase
{
	public bool m_enabled = true;
	private PlayerManager m_playerManager;
	
	public override void Execute()
	{
		if(m_playerManager == null)
		{
			return;
		}
		
		m_playerManager.SetEnabledCallCop(m_enabled);
	}
	
	void Start()
	{
		// Get player manager dependency.
		m_playerManager = GameObject.FindObjectOfType<PlayerManager>();
		if(m_playerManager == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
		}
	}
}
