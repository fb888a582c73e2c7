/*
 * Action that asks the assigned levels stage to reinitialise after the saved data is reset. Awake
 * reports a missing reference, and Execute then skips the call.
 */
using UnityEngine;

public class ActionReloadLevelsOnSaveReset : ActionBase
{
	public StageSceneLevels	m_levelsStage;

	public override void Execute()
	{
		if (null == m_levelsStage)
		{
			return;
		}

		// -- Reload the levels.
		m_levelsStage.InitialiseOnDataReset();
	}

	private void Awake()
	{
		if (null == m_levelsStage)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Levels Stage script", name);
		}
	}
}
