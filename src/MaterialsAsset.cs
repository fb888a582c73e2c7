using System.Collections.Generic;
using UnityEngine;

public class MaterialsAsset : ScriptableObject
{
	public List<DifficultyModeAsset> m_difficultyModeInfo = new List<DifficultyModeAsset>();

	/// <summary>
	/// Gets the difficulty mode asset.
	/// </summary>
	/// <returns>The difficulty mode asset.</returns>
	/// <param name="mode">Mode.</param>
	public DifficultyModeAsset GetDifficultyModeAsset(Enums.DifficultyModes mode)
	{
		// Null entries are skipped; the first asset with a matching mode wins, and null is
		// returned when none matches.
		for(int i = 0; i < m_difficultyModeInfo.Count; i++)
		{
			if(m_difficultyModeInfo[i] == null)
			{
				continue;
			}

			if(m_difficultyModeInfo[i].m_mode == mode)
			{
				return m_difficultyModeInfo[i];
			}
		}

		return null;
	}
}
