/// <summary>
/// One kind of item a cop carries: how many, and the value they hold together (for survivor
/// packs, the health of all of them).
/// </summary>
public class InventoryItem
{
    /// <summary>
    /// The kind of item.
    /// </summary>
    public Enums.InventoryItemType m_type;

    /// <summary>
    /// How many are carried.
    /// </summary>
    public int m_quantity;

    /// <summary>
    /// The value of all carried items together.
    /// </summary>
    public float m_value;
}
