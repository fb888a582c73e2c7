/*
 * Holds a list of HUD objects that callers switch together, either by turning their colliders on
 * or off or by activating or deactivating the objects. Null entries and objects without a Collider
 * are skipped.
 */
using System.Collections.Generic;

using UnityEngine;

public class HudGameItems : MonoBehaviour
{
    public List<GameObject> m_hudItemsToDisable = new List<GameObject>();

    public void SetCollidersEnabled(bool enabled)
    {
        foreach (GameObject hudItem in m_hudItemsToDisable)
        {
            if (hudItem == null)
            {
                continue;
            }

            Collider collider = hudItem.GetComponent<Collider>();
            if (collider == null)
            {
                continue;
            }

            collider.enabled = enabled;
        }
    }

    public void SetActiveHudItems(bool active)
    {
        foreach (GameObject hudItem in m_hudItemsToDisable)
        {
            if (hudItem == null)
            {
                continue;
            }

            hudItem.SetActive(active);
        }
    }

    void Awake()
    {
        // An empty list makes both methods do nothing, so it is logged as a warning on Awake.
        if (m_hudItemsToDisable.Count == 0)
        {
            Debug.LogWarning(string.Format(
                "{0}: Hud Items GameObject to disable have been added to the list. - {1}",
                GetType().Name,
                name));
        }
    }
}
