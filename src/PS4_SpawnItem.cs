using UnityEngine;

public class PS4_SpawnItem : MonoBehaviour
{
    public UtilsPS4.HudItems m_itemType;

    public GameObject SpawnItem(UtilsPS4.HudItems itemType)
    {
        // None spawns nothing and raises no error; any other failure is reported below.
        if (itemType == UtilsPS4.HudItems.None)
        {
            return null;
        }

        // The spawned item is parented under this object's transform.
        GameObject newObj = UtilsPS4.SpawnItem(itemType, transform);
        if (newObj == null)
        {
            UtilsErrors.ThrowError(this.GetType().Name, "Failed to spawn PS4 Hud Item of type - " + itemType, this.name);
            return null;
        }

        return newObj;
    }

    // Use this for initialization
    void Awake()
    {
    }
}
