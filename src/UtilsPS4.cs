using UnityEngine;

public static class UtilsPS4
{
    public enum HudItems
    {
        None = 0,
        PersistentData,
        ButtonsManager,
        Button_Start,
        Button_Help,
        Button_SkipCutscene,
        Button_Confirm,
        Button_Back,
        Button_UserPicker,
        Button_Options,
        Button_LB,
        Button_RB,
    };

    private static PS4_HudAsset m_hudAsset = null;

    /// <summary>
    /// Runs once, on first use of this class. The asset must be at PS4/HudAsset_PS4 under a
    /// Resources folder. If it is missing, every SpawnItem returns null.
    /// </summary>
    static UtilsPS4()
    {
        if (m_hudAsset == null)
        {
            string resourceName = "PS4/HudAsset_PS4";
            m_hudAsset = Resources.Load(resourceName, typeof(PS4_HudAsset)) as PS4_HudAsset;
            if (m_hudAsset == null)
            {
                Debug.LogError("Failed to load PS4 Hud asset container called " + resourceName);
                return;
            }

            m_hudAsset.Initialise();
        }
    }

    /// <summary>
    /// Spawns at a world position and rotation, with no parent.
    /// </summary>
    static public GameObject SpawnItem(HudItems itemType, Vector3 position, Quaternion rotation)
    {
        if (m_hudAsset == null)
        {
            return null;
        }

        GameObject newObj = null;
        GameObject prefabObject = m_hudAsset.GetItem(itemType);

        if (prefabObject == null)
        {
            return null;
        }

        newObj = (GameObject)Object.Instantiate(prefabObject, position, rotation);
        return newObj;
    }

    static public GameObject SpawnItem(HudItems itemType, Transform parent)
    {
        if (m_hudAsset == null)
        {
            return null;
        }

        GameObject prefabObject = m_hudAsset.GetItem(itemType);
        if (prefabObject == null)
        {
            return null;
        }

        GameObject newObj = (GameObject)Object.Instantiate(prefabObject);
        if (newObj == null)
        {
            return null;
        }

        if (parent != null)
        {
            newObj.transform.parent = parent;
            // The item takes the parent's tag and layer, so it matches the parent's tag and layer.
            newObj.tag = parent.tag;
            newObj.layer = parent.gameObject.layer;
        }

        // These are set after parenting so the item sits exactly at the parent's origin. With no
        // parent, they are world values.
        newObj.transform.localPosition = Vector3.zero;
        newObj.transform.localRotation = Quaternion.identity;

        return newObj;
    }
}
