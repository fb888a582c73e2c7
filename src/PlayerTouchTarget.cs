/*
 * Marks which target a player aims at, using a trigger sphere. A live enemy takes priority over an
 * intact destructible. When no valid target exists, GetTargetPosition returns the far-off
 * InvalidPosition. The sphere's radius limits the search in SetEnemy. Enemies entering or leaving
 * the trigger make EnemiesManager recalculate nearby enemies, and Update drops the target once it
 * dies.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
[RequireComponent(typeof(SphereCollider))]

public class PlayerTouchTarget : MonoBehaviour
{
    /// <summary>
    /// Sentinel returned when there is no target; callers compare against it rather than null.
    /// </summary>
    public static Vector3 InvalidPosition = new Vector3(1000, 1000, 1000);

    private SphereCollider m_collider    = null;
    private Transform      m_transform   = null;
    private EnemyAI        m_target      = null;
    private DestructibleMeshSwap m_targetDestructible = null;
    private GameObject m_targetObject = null;
    private int            m_mask        = 0;

    public Vector3 GetTargetPosition()
    {
        // The enemy is checked first, so a live enemy hides any destructible target.
        if (m_target != null && !m_target.IsDead)
        {
            return m_target.Position;
        }
        else if (m_targetDestructible != null && !m_targetDestructible.IsDestroyed)
        {
            return m_targetDestructible.transform.position;
        }

        return InvalidPosition;
    }

    public bool HasTarget()
    {
        bool bHasEnemy = m_target != null && !m_target.IsDead;
        bool bHasDestructible = m_targetDestructible != null && !m_targetDestructible.IsDestroyed;

        if (bHasEnemy)
            return true;
        else if (bHasDestructible)
            return true;

        return false;
    }

    public void ResetTarget()
    {
        m_target = null;
        m_targetDestructible = null;
    }

    public void SetEnemy(Vector3 playerPosition)
    {
        // The search is limited to the trigger radius; a null or dead result leaves the previous
        // target in place.
        EnemyAI enemy = EnemiesManager.GetCloserEnemy(playerPosition, m_collider.radius);

        if (enemy == null)
        {
            return;
        }

        if (enemy.IsDead)
        {
            return;
        }

        m_target = enemy;
    }

    void Awake()
    {
        // Both targets are cleared before the collider is fetched; isTrigger is forced on so
        // enemies pass through and fire trigger events.
        ResetTarget();

        m_collider           = GetComponent<SphereCollider>();
        m_collider.isTrigger = true;
    }

    void Update()
    {
        if (m_target != null)
        {
            if (m_target.IsDead)
            {
                // This clears the destructible target as well as the dead enemy.
                ResetTarget();
                return;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged as enemies start the recalculation.
        if (!other.CompareTag(UtilsGame.m_enemyTag))
        {
            return;
        }

        EnemiesManager.RecalculateCloseEnemies();
    }

    void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag(UtilsGame.m_enemyTag))
        {
            return;
        }

        EnemiesManager.RecalculateCloseEnemies();
    }
}
