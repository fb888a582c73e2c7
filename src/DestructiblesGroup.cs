using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destructibles group the destructible that are in this group.
/// </summary>
public class DestructiblesGroup : BaseDestructibleGroup
{
    public delegate void OnGroupItemsDestroyed();

    // To call when a group all the items in the group have been destroyed, or a percentage has been destroyed
    // If using percentage so far just works for one event handler i dont need more
    public event OnGroupItemsDestroyed m_onGroupDestroyed;

    // If a destructible in the group has been damaged but not destroyed.
    public event OnGroupItemsDestroyed m_onGroupDamaged;

    // HudText to update
    public DisplayText m_displayText;

    // Effect of the group in when certain condition is meet
    public GameObject m_groupEffect;

    // If the object is disable in the awake event then use this flag
    public bool m_disableOnAwake = true;

    // Group name, used to be displayeed in the hud text
    public string m_groupName = string.Empty;

    // Noof items destroyed
    private int m_noofItemsDestroyed;

    // List of destructibles in this group
    private List<DestructibleMeshSwap> m_destructibles;

    // Box collider, used just as flag
    private Collider m_collider;

    // Set item taregt percentage
    private int m_noofItemsFromPercentage = -1;

    /// <summary>
    /// SetEnabled the group as a whole.
    /// </summary>
    public override void SetEnabledGroup(bool enabled)
    {
        if (m_destructibles == null)
        {
            return;
        }
        foreach (DestructibleMeshSwap destructible in m_destructibles)
        {
            if (destructible == null)
            {
                continue;
            }
            destructible.SetEnabled(enabled);
        }
    }

    /// <summary>
    /// Set the flag for each destructible that it is being part of the objectives.
    /// </summary>
    public void SetStageFlag()
    {
        if (m_destructibles == null)
        {
            return;
        }
        foreach (DestructibleMeshSwap destructible in m_destructibles)
        {
            if (destructible == null)
            {
                continue;
            }
            destructible.IsStageDestructible = true;
        }
    }

    /// <summary>
    /// Overrides the items that hud text will use for using a percentage as target
    /// </summary>
    public void OverrideHudTextWithPercentage(float percentage)
    {
        float noof = m_destructibles.Count;
        // Rounds up, so any nonzero percentage needs at least one item. For example, 50% of 5
        // items gives a target of 3.
        m_noofItemsFromPercentage = (int) (Mathf.Ceil(percentage * noof / 100.0f));
    }

    /// <summary>
    /// Gets the current health of the group
    /// </summary>
    public float GetCurrentGroupHealth()
    {
        if (m_destructibles == null || m_destructibles.Count == 0)
        {
            return 0.0f;
        }

        float groupHealth = 0.0f;

        for (int i = 0; i < m_destructibles.Count; ++i)
        {
            if (m_destructibles[i] == null)
            {
                continue;
            }
            groupHealth += m_destructibles[i].CurrentHealth;
        }

        return groupHealth;
    }

    /// <summary>
    /// Gets a value indicating whether all percentage items destroyed
    /// </summary>
    /// <returns>True if the count is greater or equal to the percentage
    /// integer</returns>
    public bool AllPercentageItemsDestroyed()
    {
        // Before OverrideHudTextWithPercentage is called the target is -1, so this returns true
        // even with nothing destroyed.
        return m_noofItemsDestroyed >= m_noofItemsFromPercentage;
    }

    /// <summary>
    /// Executed when the game object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (m_destructibles == null)
        {
            return;
        }
        foreach (DestructibleMeshSwap destructible in m_destructibles)
        {
            if (destructible == null)
            {
                continue;
            }
            destructible.SetMeshDestroyedDelegate(false, HandleOnDestroyed, HandleOnDamaged);
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_collider = GetComponent<Collider>();
        if (m_collider != null)
        {
            m_collider.isTrigger = true;
        }

        if (!string.IsNullOrEmpty(m_groupName) && m_displayText == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Display Text", name);
        }

        // Find destructibles childs from this game object
        m_destructibles = new List<DestructibleMeshSwap>(GetComponentsInChildren<DestructibleMeshSwap>());

        // Enable or disable each destructible
        SetEnabledGroup(!m_disableOnAwake);

        foreach (DestructibleMeshSwap destructible in m_destructibles)
        {
            // Unlike the other loops, this one has no null check, which is fine because the list
            // was just built from live components.
            destructible.SetMeshDestroyedDelegate(true, HandleOnDestroyed, HandleOnDamaged);
        }

        if (m_groupEffect != null)
        {
            m_groupEffect.SetActive(false); // It shouldnt be active until all the destructibles are destroyed
        }
    }

    private void HandleOnDamaged()
    {
        if (m_onGroupDamaged != null)
        {
            m_onGroupDamaged();
        }
    }

    private void HandleOnDestroyed()
    {
        // Runs for every destroyed event, so the count depends on each mesh swap raising it only
        // once.
        m_noofItemsDestroyed++;

        if (m_displayText != null)
        {
            string text = LocalisationManager.GetText(m_groupName);
            int noofDestructiblesTotal = m_noofItemsFromPercentage < 0 ? m_destructibles.Count : m_noofItemsFromPercentage;

            // Show the banner only if the destructibles haven't been already destroyed.
            if (m_noofItemsDestroyed <= noofDestructiblesTotal)
            {
                // The clamp only matters for the displayed count; the if condition has already
                // limited it to the total.
                m_noofItemsDestroyed = Mathf.Clamp(m_noofItemsDestroyed, 0, noofDestructiblesTotal);
                m_displayText.SetText(string.Format("{0} / {1} {2}", m_noofItemsDestroyed, noofDestructiblesTotal, text));
                m_displayText.ShowText();
            }
        }

        // Use upto a percentage to say that the event has ended
        if (m_noofItemsFromPercentage > 0 && AllPercentageItemsDestroyed())
        {
            if (m_onGroupDestroyed != null)
            {
                m_onGroupDestroyed();
            }
        }
        else if (m_noofItemsDestroyed == m_destructibles.Count && m_onGroupDestroyed != null)
        {
            m_onGroupDestroyed();
        }

        if (m_groupEffect != null && m_noofItemsDestroyed >= m_destructibles.Count)
        {
            // The group effect is shown once all the destructibles are destroyed.
            m_groupEffect.SetActive(true);
        }
    }
}
