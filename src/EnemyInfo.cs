/*
 * Serializable entry pairing an enemy type with its prefab, name and category, for lookup by type.
 */
using UnityEngine;

[System.Serializable]
public class EnemyInfo
{
    public string                   m_name;
    public Enums.EnemyTypes         m_enemyType;
    public GameObject               m_prefab;
    public Enums.EnemyCategories    m_category = Enums.EnemyCategories.Standard;
}
