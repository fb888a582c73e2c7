/*
 * Serializable inventory limit for one item type.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItemInfo
{
    public Enums.InventoryItemType m_itemType;
    /// <summary>
    /// The inspector limits this to 1 to 10.
    /// </summary>
    [Range(1, 10)]
    public int m_maxNoofInInventory = 1; 
}
