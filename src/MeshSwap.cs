/*
 * Tracks the health of a destructible object and swaps between its meshes, one per damage stage,
 * as that health falls. Initialise must run first: it sorts the meshes from healthiest to most
 * damaged, shows only the first and takes its health as the full health. Each damage call goes
 * through HandleDamage, which lowers health, lets ProcessMeshSwap move to a later mesh, raises the
 * events and plays hit audio. The caller then spawns decals and pooled particles for the stage
 * that the mesh index maps to.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshSwap
{
    public delegate void OnMeshSwapEvent();
    public delegate void OnStageChangedEvent(DestructibleStages.Stage stage);

    /// <summary>
    /// Raised when the last mesh in the sorted list becomes active, at which point health is forced
    /// to zero.
    /// </summary>
    public event OnMeshSwapEvent m_onDestroyed;
    /// <summary>
    /// Raised after each hit that lands while health is above zero, and also from ProcessMeshSwap
    /// on destruction, so a destroying hit raises it twice.
    /// </summary>
    public event OnMeshSwapEvent m_onHealthChanged;
    /// <summary>
    /// Raised only on hits that changed the shown mesh; those hits play no hit audio.
    /// </summary>
    public event OnStageChangedEvent m_onStageChanged;

    private float m_initialHealth = 0.0f;
    private float m_currentHealth = 0.0f;
    /// <summary>
    /// Stays -1 when no meshes were given, which makes every damage call return early; otherwise it
    /// is the shown mesh, the stage number and the index into m_materialTypesPerStage.
    /// </summary>
    private int m_currentIndex = -1;
    private Transform m_transform = null;
    private StaticDecal m_decal = null;

    public List<DestructibleMeshInfo> m_meshes = null;
    private List<DestructibleEffectStage> m_materialTypesPerStage = null;
    
    public float GetInitialHealth()
    {
        return m_initialHealth;
    }

    public float GetCurrentHealth()
    {
        return m_currentHealth;
    }

    public void SetEnabled(bool enabled)
    {
        if (m_currentIndex < 0 || m_currentIndex >= m_meshes.Count)
        {
            return;
        }

        m_meshes[m_currentIndex].SetAnimatorActive(enabled);
    }

    public void Initialise(Transform trasform, StaticDecal decal, List<DestructibleMeshInfo> meshes, List<DestructibleEffectStage> materialTypesPerStage)
    {
        m_transform = trasform;
        m_decal = decal;

        //make sure no mesh gets behind another mesh.
        m_meshes = meshes;
        m_materialTypesPerStage = materialTypesPerStage;

        if (m_meshes != null)
        {
            // Descending by health, so thresholds 0, 100, 50 become 100, 50, 0; ProcessMeshSwap
            // depends on this order because it only walks forward.
            m_meshes.Sort(
                delegate(DestructibleMeshInfo item1, DestructibleMeshInfo item2)
                {
                    return item2.m_health.CompareTo(item1.m_health);
                }
            );

            for (int i = 0; i < m_meshes.Count; i++)
            {
                if (m_meshes[i].m_mesh != null)
                {
                    // Entries without a GameObject still count as stage thresholds but are never
                    // shown or hidden.
                    m_meshes[i].Initialise(m_meshes[i].m_mesh.GetComponent<Animator>());
                }

                if (i == 0)
                {
                    m_initialHealth = m_meshes[0].m_health;
                    m_currentIndex = 0;

                    if (m_meshes[i].m_mesh != null)
                        m_meshes[i].SetActive(true);
                }
                else if (m_meshes[i].m_mesh != null)
                    m_meshes[i].SetActive(false);

            }
        }

        m_currentHealth = m_initialHealth;          
    }

    /// <summary>
    /// Spawns particles but no decal. If HandleDamage refuses the hit because no mesh was set up, a
    /// wood effect is spawned anyway.
    /// </summary>
    public void ApplyDamageNoDecal(float damage, Vector3 position)
    {
        DestructibleStages.Stage currentStage;
        if (!HandleDamage(out currentStage, damage, position))
        {
            //always spawn effects, some enemies are missing an index
            SpawnMaterialEffect(Enums.MaterialType.Wood, position);
            return;
        }

        SpawnStageMaterialsEffect(currentStage, position);
    }

    public void ApplyDamage(Transform parent, int bulletIndex, float damage, Vector3 position, Vector3 hitNormal, bool isHeavyWeapon)
    {
        DestructibleStages.Stage currentStage;
        if (!HandleDamage(out currentStage, damage, position))
        {
            return;
        }

        SpawnEffect(parent, bulletIndex, position, currentStage, hitNormal, isHeavyWeapon);
    }
    
    public void ApplyDamage(int bulletIndex, float damage, Vector3 position, Vector3 hitNormal, bool isHeavyWeapon)
    {
        DestructibleStages.Stage currentStage;

        if (!HandleDamage(out currentStage, damage, position))
        {
            return;
        }

        SpawnEffect(null, bulletIndex, position, currentStage, hitNormal, isHeavyWeapon);
    }

    /// <summary>
    /// Plays one clip per material of the current stage, each on its own copy of the single-hit
    /// audio prefab at the hit point; each copy is destroyed 0.1 seconds after its clip ends, or at
    /// once if it has no AudioSource.
    /// </summary>
    public void PlayHitAudio(Vector3 position)
    {
        if (!UtilsAudio.EnabledSoundFX)
        {
            return;
        }

        if (m_currentIndex < 0 || m_currentIndex >= m_materialTypesPerStage.Count)
        {
            return;
        }

        AudioPrefabAsset assetPrefabs = UtilsAudio.GetAudioPrefabs();
        if (assetPrefabs == null)
            return;
        if (assetPrefabs.m_singleHitAudioSource == null)
            return;

        DestructibleEffectStage destructibleEffectStage = m_materialTypesPerStage[m_currentIndex];

        if (destructibleEffectStage == null || destructibleEffectStage.m_materials.Count == 0)
        {
            return;
        }
       
        foreach (Enums.MaterialType materialType in destructibleEffectStage.m_materials)
        {
            AudioClip clip = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Materials, (int)materialType);
            if (clip == null)
            {
                continue;
            }

            //audio caching is done in code, this is not the nicest or safest.
            GameObject go = (GameObject)GameObject.Instantiate(assetPrefabs.m_singleHitAudioSource, position, m_transform.rotation);
            if (go == null)
            {
                continue;
            }

            AudioSource source = go.GetComponent<AudioSource>();
            if (source == null)
            {
                GameObject.Destroy(go);
                continue;
            }
                
            source.clip = clip;
            source.Play();
            GameObject.Destroy(source.gameObject, clip.length + 0.1f);
        }
    }

    /// <summary>
    /// Picks the last mesh, from the current one on, whose threshold the health is still at or
    /// below. With thresholds 100, 50, 0 and health 40, meshes 0 and 1 qualify and mesh 2 stops the
    /// walk, so mesh 1 is shown. Negative damage can raise health, but the walk never returns to an
    /// earlier mesh.
    /// </summary>
    private void ProcessMeshSwap()
    {
        int meshIndex = m_currentIndex;

        for (int i = m_currentIndex; i < m_meshes.Count; i++)
        {
            if (m_currentHealth <= m_meshes[i].m_health)
            {
                meshIndex = i;
            }
            else if (m_currentHealth > m_meshes[i].m_health)
            {
                /* no need to continue as we only need the next more damaged mesh. 
                 * NOTE: meshes are sorted by meshes health. */
                break;
            }
        }

        if (meshIndex == m_currentIndex)
        {
            return;
        }

        if (m_meshes[m_currentIndex].m_mesh != null)
            m_meshes[m_currentIndex].SetActive(false);

        if (m_meshes[meshIndex].m_mesh != null)
            m_meshes[meshIndex].SetActive(true);

        m_currentIndex = meshIndex;

        // The last mesh counts as destroyed even if its threshold is above zero; zeroing health
        // stops HandleDamage from applying further damage.
        if (meshIndex >= m_meshes.Count - 1)
        {
            m_currentHealth = 0;

            if (m_onHealthChanged != null)
                m_onHealthChanged();
            
            if (m_onDestroyed != null)
                m_onDestroyed();

            StatsManager.OnEnvironmentDestroyed();
        }
    }

    /// <summary>
    /// Returns false only when no mesh is set up; a destroyed object still returns true, keeps zero
    /// health and gets audio and effects.
    /// </summary>
    private bool HandleDamage(out DestructibleStages.Stage stage, float damage, Vector3 position)
    {
        stage = DestructibleStages.Stage.Normal;
        if (m_currentIndex == -1)
        {
            return false;
        }
        int currentIndex = m_currentIndex;

        if (m_currentHealth > 0.0f)
        {
            // Kept between 0 and the full health, e.g. 30 health and 50 damage give 0.
            m_currentHealth = Mathf.Clamp(m_currentHealth - damage, 0, m_initialHealth);

            ProcessMeshSwap();
            if (m_onHealthChanged != null)
                m_onHealthChanged();
        }

        try
        {
            // The mesh index is used directly as the numeric stage value.
            stage = (DestructibleStages.Stage)m_currentIndex;
        }
        catch
        {
            stage = DestructibleStages.Stage.Normal;
            Debug.LogError(string.Format("{0}: Failed to find a supported destructible stage for index: {1}",
                this.GetType().Name, m_currentIndex));
        }

        //play sounds only in cases where we didnt change the mesh.
        if (currentIndex == m_currentIndex)
        {
            PlayHitAudio(position);
        }
        else
        {
            if (m_onStageChanged != null)
            {
                m_onStageChanged(stage);
            }        
        }

        return true;
    }

    /// <summary>
    /// The decal spawns for every bullet, but particles only for bullet index 0, so a multi-bullet
    /// shot leaves one decal per bullet and one set of particles.
    /// </summary>
    private void SpawnEffect(Transform parent, int bulletIndex, Vector3 position, DestructibleStages.Stage stage, Vector3 hitNormal, bool isHeavyWeapon)
    {
        int currentIndex = (int)stage;

        //no more stages.
        if(currentIndex >= m_materialTypesPerStage.Count)
        {
            return;
        }

        if (m_decal != null)
        {
            if (parent == null)
                m_decal.SpawnDecal(hitNormal, position, isHeavyWeapon);
            else
                m_decal.SpawnDecal(parent, hitNormal, position, isHeavyWeapon);
        }

        if (bulletIndex != 0)
        {
            return;
        }

        //now get the new destructible effects based on materials.
        foreach (Enums.MaterialType materialType in m_materialTypesPerStage[currentIndex].m_materials)
        {
            PoolItem poolItem = UtilsEffects.GetRandomDestructibleEffectPoolItem(materialType);
            PoolManager.ActivatePoolItem(poolItem, position, m_transform.rotation);
        }
    }

    private void SpawnStageMaterialsEffect(DestructibleStages.Stage stage, Vector3 position)
    {
        int currentIndex = (int)stage;

        //no more stages.
        if (currentIndex >= m_materialTypesPerStage.Count)
        {
            return;
        }

        //now get the new destructible effects based on materials.
        foreach (Enums.MaterialType materialType in m_materialTypesPerStage[currentIndex].m_materials)
        {
            PoolItem poolItem = UtilsEffects.GetRandomDestructibleEffectPoolItem(materialType);
            PoolManager.ActivatePoolItem(poolItem, position, m_transform.rotation);
        }
    }

    private void SpawnMaterialEffect(Enums.MaterialType material, Vector3 position)
    {
        PoolItem poolItem = UtilsEffects.GetRandomDestructibleEffectPoolItem(material);
        PoolManager.ActivatePoolItem(poolItem, position, m_transform.rotation);
    }

}
