using UnityEngine;

/// <summary>
/// Health points of a character. Starts full at m_initialHealth, goes down with damage to zero
/// (dead) and back up with pickups, never above m_initialHealth.
/// </summary>
public class Health : MonoBehaviour
{
    /// <summary>
    /// Full health. Set from the Inspector, by InitialiseHealth from the attributes, or directly
    /// before Reset when a partner revives the character with a pack.
    /// </summary>
    public float m_initialHealth = 100.0f;

    private float m_value;

    /// <summary>
    /// Current health, between 0 and InitialValue.
    /// </summary>
    public float Value
    {
        get { return m_value; }
    }

    /// <summary>
    /// Full health the character starts (and is reset) with.
    /// </summary>
    public float InitialValue
    {
        get { return m_initialHealth; }
    }

    /// <summary>
    /// True once health has reached zero.
    /// </summary>
    public bool IsDead
    {
        get { return m_value <= 0.0f; }
    }

    /// <summary>
    /// Sets a new full health and fills the character up to it.
    /// </summary>
    public void InitialiseHealth(float initialHealth)
    {
        m_initialHealth = initialHealth;
        m_value = m_initialHealth;
    }

    /// <summary>
    /// Back to full health, as on a respawn or revive.
    /// </summary>
    public void Reset()
    {
        m_value = m_initialHealth;
    }

    /// <summary>
    /// Takes damage off the current health, stopping at zero. Negative damage heals nothing.
    /// </summary>
    public void OnDamage(float damage)
    {
        if (damage <= 0.0f)
        {
            return;
        }

        m_value = Mathf.Max(m_value - damage, 0.0f);
    }

    /// <summary>
    /// Adds health, capped at the initial health. For example 80 of 100 plus a 50 pack gives 100.
    /// </summary>
    public void AddHealth(float health)
    {
        if (health <= 0.0f)
        {
            return;
        }

        m_value = Mathf.Min(m_value + health, m_initialHealth);
    }

    /// <summary>
    /// Current health as a percentage (0-100) of the initial health; 0 when the initial health is
    /// not above zero.
    /// </summary>
    public float GetHealthPercentage()
    {
        if (m_initialHealth <= 0.0f)
        {
            return 0.0f;
        }

        return Mathf.Clamp(m_value * 100.0f / m_initialHealth, 0.0f, 100.0f);
    }

    private void Awake()
    {
        m_value = m_initialHealth;
    }
}
