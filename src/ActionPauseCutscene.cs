using UnityEngine;

public class ActionPauseCutscene : ActionBase
{
	static int sm_iCutScenePauseRefCount = 0;
	
	
	public bool m_pauseCutscene = false;
	
	public ActionBase m_OnCutscenePauseStateChanged;

	public override void Execute()
	{
		// Counts only while a cutscene plays in a pausable state; calls made while no cutscene
		// plays clear any count left over from an earlier one.
		if (!GameManager.IsDisplayingACutscene())
		{
			sm_iCutScenePauseRefCount = 0;
		}
		if (GameManager.GameIsInAPausableState() && GameManager.IsDisplayingACutscene())
		{
			int iPrevCount = sm_iCutScenePauseRefCount;
			sm_iCutScenePauseRefCount = Mathf.Max(0, sm_iCutScenePauseRefCount + (m_pauseCutscene ? 1 : -1));
			// Pause fires on the first request and resume only when the last is released; for
			// example two pauses need two resumes.
			if (m_pauseCutscene && sm_iCutScenePauseRefCount == 1 || !m_pauseCutscene && iPrevCount == 1) 
			{
				UtilsMenu.HandleCutScenePause(m_pauseCutscene);
			}


			if (null!=m_OnCutscenePauseStateChanged)
			{
				m_OnCutscenePauseStateChanged.Execute();
			}
		}
	}
}
