using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Hinged door with staged damage meshes. It is destroyed when health reaches zero, when the hinge
/// swings past the break angle, when the joint breaks, or when an enemy stays in contact for three
/// seconds.
/// </summary>
[RequireComponent(typeof(HingeJoint))]
[RequireComponent(typeof(Collider))]
public class Door : MonoBehaviour
{
    public GameObject m_navmeshStaticObject = null;
    private PlayerWithGun       m_openedByPlayer = null;
    private HingeJoint          m_hinge = null;
    private StaticDecal         m_staticDecal = null;
    private Transform           m_transform = null;
    private Rigidbody           m_rigidBody = null;
    public List<DestructibleEffectStage>   m_materialTypesPerStage = new List<DestructibleEffectStage>();
    public List<DestructibleMeshInfo>      m_meshes = new List<DestructibleMeshInfo>();
    private MeshSwap            m_meshSwap = new MeshSwap();
    //---------------------------------------
    public float Health
    {
        get
        {
            return m_meshSwap.GetCurrentHealth();
        }
    }
    //---------------------------------------
    private static readonly float   m_breakLimit = 115;
    /// <summary>
    /// Records when an enemy first touched the door, so a long push can be timed from that moment.
    /// </summary>
    private struct SEnemyContactTracker
    {
        public GameObject   m_goEnemy;
        public float        m_fTimeOfFirstContact;
        //--------------------------
        public SEnemyContactTracker(GameObject goEnemy, float fContactStartTime)
        {
            m_goEnemy = goEnemy;
            m_fTimeOfFirstContact = fContactStartTime;
        }
    }
    /// <summary>
    /// One entry per enemy contact, added on collision enter and removed on exit. Update checks
    /// every entry each frame.
    /// </summary>
    private List<SEnemyContactTracker>  m_lstEnemyContacts = new List<SEnemyContactTracker>(2);
    //===========================================================
    // PUBLIC FUNCTIONS
    //===========================================================
    public void ApplyDamage(int bulletIndex, float damage, Vector3 hitNormal, Vector3 position, bool isHeavyWeapon)
    {
        // Damage is routed through the mesh swap, which owns health and the visual stage. Health
        // is only read back afterwards.
        m_meshSwap.ApplyDamage(m_transform, bulletIndex, damage, position, hitNormal, isHeavyWeapon);

        // if health is at 0 then destroy the door
        if (m_meshSwap.GetCurrentHealth() == 0)
        {
            DestroyDoor();
        }
    }
    //-------------------------------------------------------
    public void ApplyDamageNoDecal(float damage, Vector3 position)
    {
        m_meshSwap.ApplyDamageNoDecal(damage, position);

        // Compared against exactly zero, so the door is destroyed only if the mesh swap stops
        // health at zero rather than below it.
        if (m_meshSwap.GetCurrentHealth() == 0)
        {
            DestroyDoor();
        }
    }
    //-------------------------------------------------------
    public void ApplyForce(Vector3 force)
    {
        // A door without a Rigidbody ignores force instead of failing.
        if (m_rigidBody == null)
        {
            return;
        }
        m_rigidBody.AddForce(force);
    }
    //===========================================================
    // UNITY FUNCTIONS
    //===========================================================
    void Awake()
    {
        // scripts
        m_hinge = GetComponent<HingeJoint>();
        m_staticDecal = GetComponent<StaticDecal>();
        m_transform = GetComponent<Transform>();
        m_rigidBody = GetComponent<Rigidbody>();

        // The hinge is required because Update reads its angle and limits every frame.
        if (m_hinge == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Hinge Joint", name);
        }

        // colliders
        Collider collider = GetComponent<Collider>();

        if (collider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Collider", name);
        }
        // game object components
        if (m_navmeshStaticObject != null)
        {
            m_navmeshStaticObject.SetActive(false);
        }

        // Must run after the transform and decal lookups above, since both are passed in.
        m_meshSwap.Initialise(m_transform, m_staticDecal, m_meshes, m_materialTypesPerStage);
    }
    //-------------------------------------------------------
    void Update()
    {
        // Nothing is checked without a hinge.
        if (m_hinge == null)
        {
            return;
        }
        // check if door snapped
        if (m_hinge.angle < -m_breakLimit || m_hinge.angle > m_breakLimit)
        {
            DestroyDoor();
            return;
        }

        // if the angle is outside the limits then it means a force has been applied to it
        // so we'll just snap back to rotation velocity to zero
        if (m_hinge.angle < m_hinge.limits.min || m_hinge.angle > m_hinge.limits.max)
        {
            // Outside the joint limits, the velocity is zeroed so the door stops instead of
            // carrying on past the limit.
            m_rigidBody.velocity = Vector3.zero;
        }

        // check enemy collisions
        int noofEnemies = m_lstEnemyContacts.Count;
        for (int i = 0; i < noofEnemies; ++i)
        {
            // An enemy pressing on the door for 3 seconds or more breaks it. For example, first
            // contact at t=10 breaks the door at t=13. Only one destroy is triggered per frame.
            if (Time.time - m_lstEnemyContacts[i].m_fTimeOfFirstContact >= 3.0f)
            {
                DestroyDoor();
                break;
            }
        }
    }
    //===========================================================
    // CLASS FUNCTIONS
    //===========================================================
    private void DestroyDoor()
    {
        // The sound plays only when an audio clip was found, but the effect and the destroy always
        // run.
        AudioClip clip = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Objects, 2);
        if (clip != null)
        {
            UtilsAudio.PlayAudioClipAtPosition(clip, transform.position, transform.rotation, name);
        }

        PoolItem poolItem = UtilsEffects.GetRandomGameplayEffectPoolItem(GameplayEffectsAsset.Category.DoorDestruction);
        PoolManager.ActivatePoolItem(poolItem, transform.position, transform.rotation);
        // DestroyObject removes the door at the end of the frame, so the sound and effect above
        // are placed first using its current position.
        DestroyObject(gameObject);
    }
    //===========================================================
    // UNITY COLLISION FUNCTIONS
    //===========================================================
    private void OnJointBreak(float breakForce)
    {
        // Unity calls this when the HingeJoint's break force or torque is exceeded.
        DestroyDoor();
    }
    //-------------------------------------------------------
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(UtilsGame.m_enemyTag))
        {
            // Every enter adds an entry, so repeated contacts from the same enemy can be listed
            // more than once. Exit removes only one of them.
            m_lstEnemyContacts.Add(new SEnemyContactTracker(collision.gameObject, Time.time));

            // its nice to nock down our enemy when they hit a door but we don't want to kill them
            // with exp bonuses, there would be a possibility for player to go through the map
            // and just open every door and get bonus exp - no good
            // the way to do this now is to check if the player is the one who opened the door
            // then proceed to knock down enemy, if not the player opened door, then leave it be
            if (m_openedByPlayer != null)
            {
                // Enemies are knocked down only while a player opening is remembered, so a door
                // moved by anything else never credits a knock-down.
                EnemyAI enemyAI = collision.gameObject.GetComponent<EnemyAI>();

                if (enemyAI != null)
                {
                    enemyAI.ApplyKnockDown(m_openedByPlayer);
                }
            }
            return;
        }
        // check if player has kicked the door
        if (!collision.gameObject.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        // The player who pushed the door is remembered for 0.4 seconds after each touch. A new
        // touch restarts that window.
        m_openedByPlayer = collision.gameObject.GetComponent<PlayerWithGun>();
        CancelInvoke("ResetPlayerFlag");
        Invoke("ResetPlayerFlag", 0.4f);

        // this is very expensive but has to be called as doors move
        // around on physics and we need to recalc who is and is not close
        EnemiesManager.RecalculateCloseEnemies();
    }
    //-------------------------------------------------------
    private void OnCollisionExit(Collision collision)
    {
        // Removes the first matching contact, which stops its three-second break timer.
        if (collision.gameObject.CompareTag(UtilsGame.m_enemyTag))
        {
            // find where enemy is in list
            int removeIndex = -1;
            int noofContacts = m_lstEnemyContacts.Count;
            for (int i = 0; i < noofContacts; ++i)
            {
                if (m_lstEnemyContacts[i].m_goEnemy == collision.gameObject)
                {
                    removeIndex = i;
                    break;
                }
            }

            if (removeIndex != -1)
            {
                // remove from list
                m_lstEnemyContacts.RemoveAt(removeIndex);
            }
            return;
        }
        if (!collision.gameObject.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        // Leaving the door starts the 0.4-second reset only for the player currently remembered.
        if (collision.gameObject.GetComponent<PlayerWithGun>() == m_openedByPlayer)
        {
            Invoke("ResetPlayerFlag", 0.4f);
        }
    }
    //-------------------------------------------------------
    private void ResetPlayerFlag()
    {
        m_openedByPlayer = null;
    }
}
