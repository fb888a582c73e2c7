using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mesh replacement at run-time.
/// </summary>
[RequireComponent(typeof(Collider))]
public class DestructibleMeshSwap : MonoBehaviour
{
    // Audio information for destruction.
    public AudioDestructibles.Category m_destructubleType;

    // Sequence of information which determines the fracturing of the mesh.
    public List<DestructibleEffectStage> m_materialTypesPerStage = new List<DestructibleEffectStage>();

    // Audio source for looping clips
    public AudioSource m_loopingAudioSource;

    // Audio source for single play clips
    public AudioSource m_singleAudioSource;

    // Healthbar object
    public GameObject m_healthBar;

    // Minimap icon object
    public GameObject m_minimapIcon;

    // Whether an explosion is applied when this object is destroyed
    public bool m_hasExplosionEffect;

    // Whether to disable collider on destroyed
    public bool m_disableOnDestroyed;

    // Whether to reduce collider size on destroyed
    public bool m_reduceColliderSizeOnDestruction;

    // If it has self destruct, the script that is attached to the object
    public DestructibleExplosion m_explosionEffect;

    // List of mesh info.
    public List<DestructibleMeshInfo> m_meshes = new List<DestructibleMeshInfo>();

    // Collider size after the object is destroyed
    public Vector3 m_colliderSizeOnDestruction = Vector3.zero;

    private Collider m_collider;

    // Main handler of the mesh switch
    private MeshSwap m_meshSwap = new MeshSwap();

    private bool m_isStageDestructible;

    // Stores the last position of the projectile that hit this object
    private Vector3 m_lastHitPosition = Vector3.zero;

    private float m_initialHealthBarScaleZ;

    // Property to get
    public float InitialHealth
    {
        get { return m_meshSwap.GetInitialHealth(); }
    }

    public float CurrentHealth
    {
        get { return m_meshSwap.GetCurrentHealth(); }
    }

    public bool IsStageDestructible
    {
        get { return m_isStageDestructible; }
        set
        {
            // Setting this to false does not hide the health bar or the minimap icon.
            m_isStageDestructible = value;
            if (m_isStageDestructible)
            {
                // A missing health bar stops the method here, so the minimap icon is not activated
                // either.
                if (m_healthBar == null)
                {
                    UtilsErrors.ThrowNullRefException(GetType().Name, "Health Bar", name);
                    return;
                }
                m_healthBar.SetActive(true);

                if (m_minimapIcon == null)
                {
                    UtilsErrors.ThrowNullRefException(GetType().Name, "Minimap Icon", name);
                    return;
                }
                m_minimapIcon.SetActive(true);
            }
        }
    }

    public void SetMeshDestroyedDelegate(bool add, MeshSwap.OnMeshSwapEvent destroyedCallback,
        MeshSwap.OnMeshSwapEvent healthChangedCallback)
    {
        if (m_meshSwap == null)
        {
            return;
        }

        if (add)
        {
            m_meshSwap.m_onDestroyed += destroyedCallback;
            m_meshSwap.m_onHealthChanged += healthChangedCallback;
        }
        else
        {
            m_meshSwap.m_onDestroyed -= destroyedCallback;
            m_meshSwap.m_onHealthChanged -= healthChangedCallback;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the object is destroyed
    /// </summary>
    /// <returns>True if the health of the target is 0</returns>
    public bool IsDestroyed
    {
        get { return (m_meshSwap.GetCurrentHealth() <= 0.0f); }
    }

    /// <summary>
    /// Applies damage to this target.
    /// </summary>
    /// <param name="bulletIndex">Index of the projectile.</param>
    /// <param name="damage">Damage.</param>
    /// <param name="position">Hit position.</param>
    /// <param name="hitNormal">Hit normal.</param>
    /// <param name="isHeavyWeapon">Whether it was hit with a heavy weapon</param>
    public void ApplyDamage(int bulletIndex, float damage, Vector3 position, Vector3 hitNormal, bool isHeavyWeapon)
    {
        // The destroyed state is captured before damage is applied, so the explosion fires only on
        // the hit that changes the object from alive to destroyed.
        bool previousDestroyedState = IsDestroyed;
        m_lastHitPosition = position;

        m_meshSwap.ApplyDamage(bulletIndex, damage, position, hitNormal, isHeavyWeapon);

        // Update the destructible stage flags
        if (m_isStageDestructible)
        {
            // Every hit counts toward objective stats, including hits on an object that is already
            // destroyed.
            StatsManager.OnObjectiveItemHit();
        }

        // If has a self destruct effect applies it
        if (m_hasExplosionEffect && !previousDestroyedState && IsDestroyed && m_explosionEffect != null)
        {
            m_explosionEffect.ApplyExplosion();
        }

        // IsDestroyed is checked after damage, so the collider is disabled on the destroying hit
        // itself.
        if (IsDestroyed && m_disableOnDestroyed)
        {
            m_collider.enabled = false;
        }

        if (m_reduceColliderSizeOnDestruction && IsDestroyed)
        {
            // This scales the collider's transform, which also scales every child of that
            // transform.
            m_collider.transform.localScale = m_colliderSizeOnDestruction;
        }
    }

    public void SetEnabled(bool enabled)
    {
        if (m_singleAudioSource != null)
        {
            m_singleAudioSource.gameObject.SetActive(enabled);
        }

        if (m_loopingAudioSource != null)
        {
            m_loopingAudioSource.gameObject.SetActive(enabled);
        }

        m_meshSwap.SetEnabled(enabled);
    }

    private void OnDestroy()
    {
        // Unsubscribes the handlers added in Awake, so the mesh swap holds no callbacks to this
        // destroyed component.
        m_meshSwap.m_onHealthChanged -= HandleOnHealthChanged;
        m_meshSwap.m_onStageChanged -= HandleOnStageChanged;
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_collider = GetComponent<Collider>();
        if (m_loopingAudioSource == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source for looping clips", name);
        }
        if (m_singleAudioSource == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source for single play clips", name);
        }
        if (m_collider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Box Collider", name);
        }
        if (m_meshes.Count == 0)
        {
            Debug.LogError("No mesh information has been added to the meshes list. - " + name);
        }

        // Initialises the mesh swap logic
        m_meshSwap.Initialise(transform, GetComponent<StaticDecal>(), m_meshes, m_materialTypesPerStage);

        // Subscribe to the mesh swap events
        m_meshSwap.m_onHealthChanged += HandleOnHealthChanged;
        m_meshSwap.m_onStageChanged += HandleOnStageChanged;

        if (m_healthBar != null)
        {
            // The starting Z scale stands for full health; UpdateHealthBar scales it by the
            // fraction of health that remains.
            m_initialHealthBarScaleZ = m_healthBar.transform.localScale.z;
        }

        if (m_hasExplosionEffect && m_explosionEffect == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Destructible Explosion script", name);
        }
    }

    /// <summary>
    /// Called when [start].
    /// </summary>
    private void Start()
    {
        PlayStageAudio(DestructibleStages.Stage.Normal);
    }

    // Event to handle when the health has changed
    private void HandleOnHealthChanged()
    {
        UpdateHealthBar();
    }

    // Event to handle when the health sequence stage has changed
    private void HandleOnStageChanged(DestructibleStages.Stage stage)
    {
        // Play stage or hit
        if (!PlayStageAudio(stage))
        {
            // The hit sound plays only when no stage clip was played, so a stage change does not
            // stack two sounds.
            m_meshSwap.PlayHitAudio(m_lastHitPosition);
        }
    }

    /// <summary>
    /// Plays the stage audio.
    /// </summary>
    /// <param name="stage">Stage.</param>
    private bool PlayStageAudio(DestructibleStages.Stage stage)
    {
        // Returning true while sound effects are off stops the caller from falling back to the hit
        // audio.
        if (!UtilsAudio.EnabledSoundFX)
        {
            return true;
        }
        DestructibleStage stageInfo = UtilsAudio.GetDestructibleStageInfo(m_destructubleType, stage);
        if (stageInfo == null)
        {
            return false;
        }

        bool played = false;

        // Play the looping audio as background audio source.
        if (m_loopingAudioSource != null)
        {
            m_loopingAudioSource.Stop();
            AudioClip clip = stageInfo.GetRandomLoopingClip();
            if (clip != null)
            {
                m_loopingAudioSource.clip = clip;
                m_loopingAudioSource.Play();
                played = true;
            }
        }

        // Play the single audio clip just on time as single audio source.
        if (m_singleAudioSource != null)
        {
            AudioClip clip = stageInfo.GetRandomSingleClip();
            if (clip != null)
            {
                m_singleAudioSource.clip = clip;
                m_singleAudioSource.Play();
                played = true;
            }
        }

        return played;
    }

    /// <summary>
    /// Updates the health bar.
    /// </summary>
    private void UpdateHealthBar()
    {
        if (m_healthBar == null)
        {
            return;
        }

        // Update the health bar
        float health = m_meshSwap.GetCurrentHealth();

        // Update the scaling info of the health bar according to the health level.
        Vector3 hpScale = m_healthBar.transform.localScale;
        // For example, an initial Z scale of 2, with 50 health left out of 200, gives a Z scale of
        // 0.5.
        hpScale.z = health * m_initialHealthBarScaleZ / m_meshSwap.GetInitialHealth();
        m_healthBar.transform.localScale = hpScale;

        // The bar and icon are hidden only when health is exactly zero.
        if (health == 0.0f)
        {
            m_healthBar.SetActive(false);

            if (m_minimapIcon != null)
            {
                m_minimapIcon.SetActive(false);
            }
        }
    }
}
