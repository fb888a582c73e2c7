/*
 * Displays an XP number. Update copies the saved XP once, on the first frame that valid save data
 * exists; after that, only SetXP changes the text.
 */
using UnityEngine;

public class XPHud : MonoBehaviour
{
	public TextMesh m_pendingXPText;
	private bool m_bTextHasBeenUpdatedFromSaveDataAtLeastOnceSinceCreation = false;

	public void SetXP(int xp)
	{
		if(m_pendingXPText == null)
			return;

		m_pendingXPText.text = string.Format("{0}", xp);
	}

	void Awake()
	{
		if(m_pendingXPText == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Text Mesh for Pending XP", name);
		}
	}

	void Update()
	{
		// Runs only once, and overwrites any value set earlier through SetXP.
		if(!m_bTextHasBeenUpdatedFromSaveDataAtLeastOnceSinceCreation && SaveLoadManager.ValidSaveGameDataHasBeenObtained())
		{
			m_bTextHasBeenUpdatedFromSaveDataAtLeastOnceSinceCreation = true;

			m_pendingXPText.text = SaveLoad.GetXP().ToString();
		}
	}
}
