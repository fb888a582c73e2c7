using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fracture group play new stage events based on condition.
/// </summary>
public class FractureGroup : BaseDestructibleGroup
{
    // List of destructibles in this group
    private List<FracturedObject> m_fracturedObjects;

    // Collider used as flag
    private Collider m_collider;

    // If the object is disable in the awake event then use this flag
    public bool m_disableOnAwake = true;

    /// <summary>
    /// SetEnabled the group as a whole.
    /// </summary>
    public override void SetEnabledGroup(bool enabled)
    {
        if (m_fracturedObjects == null)
        {
            return;
        }
        foreach (FracturedObject fracturedObject in m_fracturedObjects)
        {
            if (fracturedObject == null)
            {
                continue;
            }
            fracturedObject.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Setup happens in Start instead of Awake, so calls to SetEnabledGroup before Start find
        // no list and do nothing.
        m_collider = GetComponent<Collider>();
        if (m_collider != null)
        {
            m_collider.isTrigger = true;
        }

        // Find destructibles childs from this game object
        m_fracturedObjects = new List<FracturedObject>(GetComponentsInChildren<FracturedObject>());
        // Disabled objects are deactivated here, and later SetEnabledGroup calls can still reach
        // them through the stored list.
        if (m_disableOnAwake)
        {
            SetEnabledGroup(false);
        }
    }
}
