/*
 * Plays the level side of the boss fight. HideObject switches on the boss camera; after 0.2
 * seconds SetExplosion plays an explosion sound and a pooled destruction effect for m_materialType
 * at the hidden object and deactivates it, and after 3.2 seconds the camera is switched off again.
 * TriggerEndOfLevelEffect puts the enemies manager into its end-of-level state and shows the
 * game-completed text.
 */
using UnityEngine;

public class BossLevelScript : MonoBehaviour
{
    public GameObject m_objectToHide;
    public ObjectiveCompletedEffect m_gameCompletedEffect;
    public Enums.MaterialType m_materialType = Enums.MaterialType.Glass;
    public Camera m_bossCamera;

    private bool m_hasHiddenObject = false;
    private PlayerManager m_playerManager;

    public void HideObject()
    {
        if (m_objectToHide == null)
            return;

        // Repeat calls return once SetExplosion has run and set this flag.
        if (m_hasHiddenObject)
            return;

        SetEnableCamera(true);
        // Both are delayed calls by method name; OnDestroy cancels any still pending.
        Invoke("DisableCamera", 3.2f);
        Invoke("SetExplosion", 0.2f);
    }

    public void TriggerEndOfLevelEffect()
    {
        if (m_playerManager != null)
        {
            m_playerManager.m_enemiesManager.TriggerEndOfLevelState(true);
        }

        if (m_gameCompletedEffect == null)
            return;

        m_gameCompletedEffect.SetText("HUD_OBJECTIVE_GAME_COMPLETED");
        m_gameCompletedEffect.Show();
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    void Awake()
    {
        if(m_objectToHide == null)
        {
            UtilsErrors.ThrowError(GetType().Name, "Object to Hide", name);
        }
        if(m_gameCompletedEffect == null)
        {
            UtilsErrors.ThrowError(GetType().Name, "Game Completed effect", name);
        }
        m_playerManager = FindObjectOfType<PlayerManager>();

        if (m_bossCamera == null)
        {
            UtilsErrors.ThrowError(GetType().Name, "Boss Camera", name);
            return;
        }

        // The camera stays off until HideObject turns it on.
        m_bossCamera.enabled = false;
    }

    void SetEnableCamera(bool cameraEnabled)
    {
        if (m_bossCamera == null)
            return;

        m_bossCamera.enabled = cameraEnabled;
    }

    void DisableCamera()
    {
        SetEnableCamera(false);
    }

    void SetExplosion()
    {
        Vector3 objectToHidePosition = m_objectToHide.transform.position;

        UtilsAudio.PlayRandomAudioForAsset(AudioPrefabAsset.PrefabType.ExplosionHit, UtilsAudio.AssetTypes.Effects, 3, objectToHidePosition, Quaternion.identity);

        PoolItem destructibleEffectPoolItem = UtilsEffects.GetRandomDestructibleEffectPoolItem(m_materialType);
        PoolManager.ActivatePoolItem(destructibleEffectPoolItem, objectToHidePosition, Quaternion.identity);

        // disable the gameobject
        m_objectToHide.SetActive(false);
        m_hasHiddenObject = true;
    }
}
