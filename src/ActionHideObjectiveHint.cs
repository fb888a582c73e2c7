using UnityEngine;

public class ActionHideObjectiveHint:ActionBase
{
	/// <summary>
	/// Shared by all instances, so only the first Awake searches the scene.
	/// </summary>
	private static ObjectiveInputBox m_hintBox;
	
	public override void Execute()
	{
		if(m_hintBox == null)
		{
			return;
		}

		m_hintBox.Hide();
	}
	
	void Awake()
	{
		// Get reference to hint box.
		if(m_hintBox == null)
		{
			m_hintBox = GameObject.FindObjectOfType<ObjectiveInputBox>();
		}
		
		if(m_hintBox == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Hint Box", name);
		}
	}
}
