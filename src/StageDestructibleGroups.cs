/*
 * Completes based on damage to a set of destructible groups. Start sums the groups' current
 * health, subscribes to their damaged and destroyed events, and flags them as stage groups. Each
 * damage event recomputes total destruction, reports it scaled against the target percentage, and
 * completes the stage once the target is met. Destroying every group also completes it. In
 * per-group percentage mode, each group's own percentage items decide completion instead of the
 * combined figure.
 */
using System.Collections.Generic;

public class StageDestructibleGroups : StageBase
{
    /// <summary>
    /// The value passed is progress toward m_destructionPercentage, not raw destruction.
    /// </summary>
    public delegate void OnDamagedEvent(float percentage);

    public List<DestructiblesGroup> m_groups = new List<DestructiblesGroup>();
    /// <summary>
    /// Target share of total health to destroy. At exactly 100 the damage handler returns early, so
    /// only destroying every group completes the stage.
    /// </summary>
    public float m_destructionPercentage = 100;
    public bool m_overrideHudTextWithPercentage = false;

    private float m_totalInitialHealth = 0.0f;
    private int m_noofDestroyedGroups;

    /// <summary>
    /// Returns false outside per-group percentage mode. Otherwise it is true only when each
    /// non-null group reports all its percentage items destroyed, and an all-null list gives true.
    /// </summary>
    public bool HasReachedTotalPercentageOfDestruction()
    {
        if (!m_overrideHudTextWithPercentage)
        {
            return false;
        }

        for (int i = 0; i < m_groups.Count; ++i )
        {
            if (m_groups[i] == null)
                continue;

            bool percentageHit = m_groups[i].AllPercentageItemsDestroyed();

            if(!percentageHit)
            {
                return false;
            }

        }

        return true;
    }

    public event OnDamagedEvent m_onDamagedEvent;

    private void OnDestroy()
    {
        for (int i = 0; i < m_groups.Count; ++i)
        {
            if(m_groups[i] == null)
            {
                continue;
            }

            m_groups[i].m_onGroupDestroyed -= HandleOnGroupDestroyed;
            m_groups[i].m_onGroupDamaged -= HandleOnGroupDamaged;
        }
    }

    private void Awake()
    {
        InitialiseOnAwake();

        if (m_groups.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "No destructible groups have been added to the list.", name);
        }
    }

    private void Start()
    {
        for (int i = 0; i < m_groups.Count; i++)
        {
            if (m_groups[i] == null)
            {
                UtilsErrors.ThrowError(GetType().Name, "Invalid destructible group at index " + i, name);
                continue;
            }

            // Health is summed in Start, so whatever health each group has at that moment counts
            // as 100 percent.
            m_totalInitialHealth += m_groups[i].GetCurrentGroupHealth();
            m_groups[i].m_onGroupDestroyed += HandleOnGroupDestroyed;
            m_groups[i].m_onGroupDamaged += HandleOnGroupDamaged;
            m_groups[i].SetStageFlag();

            // New code for percentages
            if (m_overrideHudTextWithPercentage)
            {
                // Each group is given the target percentage so it can show it on the HUD and track
                // its own percentage items.
                m_groups[i].OverrideHudTextWithPercentage(m_destructionPercentage);
            }
        }

        SetHudActive();
    }

    private void HandleOnGroupDamaged()
    {
        // At 100 percent the damage path is not used at all, and completion depends on
        // HandleOnGroupDestroyed.
        if (m_destructionPercentage == 100.0f)
        {
            return;
        }

        float currentHealth = 0.0f;

        for (int i = 0; i < m_groups.Count; ++i)
        {
            if (m_groups[i] == null)
            {
                continue;
            }

            currentHealth += m_groups[i].GetCurrentGroupHealth();
        }

        // With no health left, the percentage is not computed here. Completion is left to the
        // destroyed-group events.
        if (currentHealth == 0.0f)
        {
            return;
        }

        // Example: initial health 400 and current 300 give 75 percent health and 25 percent
        // damage. With a target of 50, listeners get 50, meaning half way, and the stage completes
        // once damage reaches 50.
        float currentHealthPercentage = (currentHealth * 100) / m_totalInitialHealth;
        float damagePercentage = 100 - currentHealthPercentage;

        if (m_onDamagedEvent != null)
        {
            float updatedPercentage = (damagePercentage * 100) / m_destructionPercentage;
            m_onDamagedEvent(updatedPercentage);
        }

        // New code for using individual destruction percentages
        if (m_overrideHudTextWithPercentage == true)
        {
            // In this mode the combined damage figure is only reported. Completion needs every
            // group's percentage items destroyed.
            if (HasReachedTotalPercentageOfDestruction() == true)
            {
                TriggerCompleted();
            }
        }
        else if (damagePercentage >= m_destructionPercentage)
        {
            TriggerCompleted();
        }
    }

    private void HandleOnGroupDestroyed()
    {
        // Counts destroyed events and compares with m_groups.Count. For example, with 3 groups the
        // third destroyed event completes the stage.
        m_noofDestroyedGroups++;

        if (m_noofDestroyedGroups == m_groups.Count)
        {
            TriggerCompleted();
        }
    }
}
