/*
 * Serializable record of a character's name, lock state, prefabs and starting attribute levels.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterInfo
{
	public string m_name;
	public bool m_initiallyLocked;
	public GameObject m_prefab;
	public GameObject m_hudPrefab;
	public PlayerAttributeLevels m_initialAttributes = new PlayerAttributeLevels();
	
	public CharacterInfo()
	{
	}
}
