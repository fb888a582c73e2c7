/*
 * Spawns one enemy at this point on request and reports its death or arrest through one
 * parameterless event. Spawn may first swap the configured enemy type for a random one, depending
 * on difficulty. It then looks up that type's info and category attributes through UtilsGame and
 * instantiates the prefab at this transform. Last, it sets patrol points, attributes, weapon and
 * group on the new EnemyAI. The EnemyAI it stores is what GetEnemyReference returns, and Awake
 * calls Initialise before any spawn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnemySpawnPoint : SpawnPoint
{
    public bool m_randomNonBossEnemyType = false;
    public Enums.EnemyTypes m_enemyType;
    public bool m_spawnOnAwake = true;
    public List<Enums.WeaponTypes> m_weapons = new List<Enums.WeaponTypes>();
    public List<Transform> m_wayPoints = new List<Transform>();
    private EnemyAI m_enemyAI = null;

    public delegate void OnEnemyKilled();
    public event OnEnemyKilled m_onEnemyKilled;

    #region - Set functions -

    public EnemyAI Spawn(int attributesLevelMultiplier)
    {
        if (m_transform == null)
        {
            Debug.LogError("Failed to find spawn point transform.");
            return null;
        }

        // Boss types are never randomised. Hardcore, or this point's own flag, picks any non-boss
        // type, and Nightmare without the flag picks from four hard types. The pick is written
        // back to m_enemyType, so later spawns start from it.
        if (!IsBossType(m_enemyType))
        {
            if (GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Hardcore ||
                m_randomNonBossEnemyType)
            {
                SetRandomEnemyType();
            }
            else if (GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Nightmare)
            {
                SetRandomHardEnemyType();
            }
        }

        EnemyInfo enemyInfo = UtilsGame.GetEnemyInfo(m_enemyType);
        if (enemyInfo == null)
        {
            Debug.LogError("Failed to find enemy info for enemy type " + m_enemyType);
            return null;
        }

        if (enemyInfo.m_prefab == null)
        {
            Debug.LogError("Invalid enemy prefab for enemy type " + m_enemyType);
            return null;
        }

        EnemyAttributesLevel categoryAttribute
            = UtilsGame.GetEnemyCategoryAttributeLevels(enemyInfo.m_category);
        if (categoryAttribute == null)
        {
            Debug.LogError("Invalid enemy attributes level for category " + enemyInfo.m_category);
            return null;
        }

        GameObject enemyObj
            = (GameObject)Instantiate(enemyInfo.m_prefab, m_transform.position, m_transform.rotation);
        if (enemyObj == null)
        {
            Debug.LogError("Failed to spawn enemy.");
            return null;
        }

        m_enemyAI = enemyObj.GetComponentInChildren<EnemyAI>();
        if (m_enemyAI == null)
        {
            Debug.LogError("Failed to find EnemyAI script component on spawned enemy.");
            return null;
        }

        m_enemyAI.name = string.Format("{0}_{1}", m_enemyAI.name, name);
        m_enemyAI.SetPatrolPoints(m_wayPoints);
        // The EnemyAI must sit below a parent object; that parent is moved under this spawn point
        // in the hierarchy.
        m_enemyAI.transform.parent.transform.parent = gameObject.transform;
        m_enemyAI.SetAttributes(attributesLevelMultiplier, categoryAttribute, GetWeaponType());

        m_enemyAI.Group = Group;

        // Death and arrest both raise m_onEnemyKilled, so listeners treat an arrest the same as a
        // kill.
        m_enemyAI.m_onDeath += HandleOnEnemyKilled;
        m_enemyAI.m_onArrested += HandleOnArrested;

        return m_enemyAI;
    }

    #endregion // Set functions

    #region - Getters -

    /// <summary>
    /// Returns the EnemyAI stored by the latest Spawn that reached the component lookup, or null if
    /// none was stored.
    /// </summary>
    public EnemyAI GetEnemyReference()
    {
        return m_enemyAI;
    }

    public EnemiesGroup Group
    {
        get;
        set;
    }

    #endregion // Getter functions

    #region - Public Methods -

    /// <summary>
    /// Lets other code raise the same event that a kill or an arrest raises.
    /// </summary>
    public void SendEnemyKilledEvent()
    {
        if (m_onEnemyKilled != null)
            m_onEnemyKilled();
    }

    #endregion // Public Methods

    #region - Monobehaviour Functions -

    void Awake()
    {
        Initialise();
    }

    void Update()
    {
        
    }

    #endregion // Monobehaviour Functions

    #region - Event Handlers -

    private void HandleOnEnemyKilled(BaseCharacter character)
    {
        if (m_onEnemyKilled != null)
            m_onEnemyKilled();
    }

    private void HandleOnArrested(EnemyAI enemy)
    {
        if (m_onEnemyKilled != null)
            m_onEnemyKilled();
    }

    #endregion // Event Handlers

    #region - Private Methods -

    /// <summary>
    /// With no weapons listed it logs and falls back to Pistol. With one weapon that one is used.
    /// Otherwise each entry has equal odds, since Random.Range's int maximum is exclusive.
    /// </summary>
    private Enums.WeaponTypes GetWeaponType()
    {
        Enums.WeaponTypes weaponType = Enums.WeaponTypes.Pistol;
        if (m_weapons.Count == 0)
        {
            Debug.LogError("No weapons have been added to EnemySpawnPoint - " + name);
            return weaponType;
        }
        else if (m_weapons.Count == 1)
        {
            return m_weapons[0];
        }

        return m_weapons[UnityEngine.Random.Range(0, m_weapons.Count)];
    }

    private bool IsBossType(Enums.EnemyTypes enemyType)
    {
        if (enemyType == Enums.EnemyTypes.Boss_Alfonso ||
            enemyType == Enums.EnemyTypes.Boss_HawaiianBob ||
            enemyType == Enums.EnemyTypes.Boss_HawaiianMo)
            return true;

        return false;
    }

    private void SetRandomEnemyType()
    {
        // The random index is cast straight to the enum, so this draws by underlying value from 0
        // to count-1. It retries until IsBossType rejects the draw.
        int noofEnemyTypes = Enum.GetValues(typeof(Enums.EnemyTypes)).Length;
        bool searchingForType = true;
        while (searchingForType)
        {
            int randIndex = UnityEngine.Random.Range(0, noofEnemyTypes);
            if (!IsBossType((Enums.EnemyTypes)randIndex))
            {
                searchingForType = false;
                m_enemyType = (Enums.EnemyTypes)randIndex;
            }
        }
    }

    private void SetRandomHardEnemyType()
    {
        // Nightmare picks uniformly from these four types.
        List<Enums.EnemyTypes> hardEnemyTypes = new List<Enums.EnemyTypes>();
        hardEnemyTypes.Add(Enums.EnemyTypes.Vilan_Armoured);
        hardEnemyTypes.Add(Enums.EnemyTypes.Vilan_Suit);
        hardEnemyTypes.Add(Enums.EnemyTypes.Vilan_Suit_Hat);
        hardEnemyTypes.Add(Enums.EnemyTypes.Vilan_TankTop);

        int randIndex = UnityEngine.Random.Range(0, hardEnemyTypes.Count);
        m_enemyType = hardEnemyTypes[randIndex];
    }

    #endregion // Private Methods
}
