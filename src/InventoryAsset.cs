/// <summary>
/// Holds inventory settings per item type. Only the survivor pack has an entry, with its type set
/// in the constructor, and GetInfo returns null for every other type.
/// </summary>
public class InventoryAsset : UnityEngine.ScriptableObject
{
    public InventoryItemInfo m_surviverPackItem = new InventoryItemInfo();

    public InventoryAsset()
    {
        m_surviverPackItem.m_itemType = Enums.InventoryItemType.SurvivorPack;
    }

    public InventoryItemInfo GetInfo(Enums.InventoryItemType itemType)
    {
        switch (itemType)
        {
            case Enums.InventoryItemType.SurvivorPack:
                {
                    return m_surviverPackItem;
                }
        }

        return null;
    }
}
