using UnityEngine;

public class ActionOpenLink:ActionBase
{
	public string m_webLink;

	public override void Execute()
	{
		if(string.IsNullOrEmpty(m_webLink))
		{
			return;
		}
		
		Application.OpenURL(m_webLink);
	}

	void Awake()
	{
		if(string.IsNullOrEmpty(m_webLink))
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Invalid web link", name);
		}
	}
}
