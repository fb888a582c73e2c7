using UnityEngine;

/// <summary>
/// Drives the partner cop while he is not selected. Called to a point (CallAICopInfo), he runs
/// there on the navmesh, shooting the enemies his vision finds on the way; once there he holds the
/// spot, shooting enemies in sight, else the stage destructible he was called to. PlayerWithGun
/// aims the weapon at the vision target before each Update.
/// </summary>
public class PlayerAI
{
    public delegate void OnAIMove(bool moving);
    public delegate void OnAIUnderFire(bool hasDestructibleTarget);
    public delegate void OnAIReachedDestination();

    /// <summary>
    /// Raised with true when the partner starts running to a point, false when he stops there.
    /// </summary>
    public event OnAIMove m_onAIMoveEvent;

    /// <summary>
    /// Raised when the partner opens fire; then held back until EnableUnderFireTrigger.
    /// </summary>
    public event OnAIUnderFire m_onAIUnderFireEvent;

    /// <summary>
    /// Raised once each time the partner arrives where he was called.
    /// </summary>
    public event OnAIReachedDestination m_onAIReachedDestinationEvent;

    /// <summary>
    /// Seconds between shots while holding a spot.
    /// </summary>
    public float m_timeBetweenAIShots = 0.3f;

    /// <summary>
    /// Seconds between shots with the grenade launcher, moving or not.
    /// </summary>
    public float m_timeBetweenAIShotsWithGrenadeLauncher = 0.45f;

    /// <summary>
    /// Seconds between shots while running.
    /// </summary>
    public float m_shootDelayWhilstMoving = 0.3f;

    /// <summary>
    /// Running speed on the navmesh.
    /// </summary>
    public float m_movingSpeed = 5.5f;

    private static readonly float k_turningSpeed = 15.0f;

    private NavmeshController m_navmeshController;
    private CharacterVision m_vision;
    private Animator m_animator;
    private Transform m_transform;
    private WeaponHandler m_weaponHandler;

    private bool m_enabled;
    private bool m_paused;
    private bool m_isMoving;
    private bool m_hasReachedTarget;
    private bool m_hadTargetBeforePause;
    private bool m_underFireTriggerEnabled = true;
    private float m_lastShotTime = -1000.0f;
    private Vector3 m_destination;
    private DestructibleMeshSwap m_destructibleTarget;

    public PlayerAI(NavmeshController navmeshController, CharacterVision vision, Animator animator,
        Transform transform, WeaponHandler weaponHandler)
    {
        m_navmeshController = navmeshController;
        m_vision = vision;
        m_animator = animator;
        m_transform = transform;
        m_weaponHandler = weaponHandler;
    }

    /// <summary>
    /// Turns the AI on when the cop is deselected (he holds idlePosition) and off when selected.
    /// Either way any run or target in progress is dropped.
    /// </summary>
    public void SetEnabled(bool enabled, Vector3 idlePosition)
    {
        m_enabled = enabled;
        m_paused = false;
        m_hadTargetBeforePause = false;
        m_hasReachedTarget = false;
        m_destructibleTarget = null;
        m_isMoving = false;
        SetAnimatorSpeed(0.0f);

        if (m_navmeshController == null)
        {
            return;
        }

        m_navmeshController.SetSpeed(0.0f);
        m_navmeshController.Rotate = false;

        if (enabled)
        {
            PlaceNavmeshAt(idlePosition);
        }
    }

    /// <summary>
    /// Sends the partner to the called point, and at the stage destructible if one was picked.
    /// A paused AI resumes for it.
    /// </summary>
    public void SetMovingTarget(CallAICopInfo targetInfo)
    {
        if (targetInfo == null || m_navmeshController == null)
        {
            return;
        }

        m_paused = false;
        m_destructibleTarget = targetInfo.m_destructibleTarget;
        m_hasReachedTarget = false;

        m_destination = targetInfo.m_destination;
        // The called point may lie on the floor plane; the run stays at the partner's height.
        m_destination.y = m_navmeshController.Position.y;

        m_navmeshController.Rotation = m_transform.rotation;
        m_navmeshController.Rotate = true;
        m_navmeshController.SetSpeed(m_movingSpeed);
        m_navmeshController.SetDestination(m_destination);

        StartMoving();
    }

    /// <summary>
    /// The cop was put at point directly (moved out of an invalid area): the navmesh object goes
    /// there too and the point becomes the destination, so a run in progress ends there.
    /// </summary>
    public void OverrideMovingTarget(Vector3 point)
    {
        if (m_navmeshController == null)
        {
            return;
        }

        m_destination = point;
        m_navmeshController.Position = point;
        m_navmeshController.SetDestination(point);
    }

    /// <summary>
    /// Freezes the partner where he is, remembering whether he was on his way somewhere.
    /// </summary>
    public void Pause()
    {
        if (m_paused)
        {
            return;
        }

        m_paused = true;
        m_hadTargetBeforePause = m_isMoving;

        if (m_navmeshController != null)
        {
            m_navmeshController.SetSpeed(0.0f);
        }
        SetAnimatorSpeed(0.0f);
    }

    /// <summary>
    /// Lets a paused partner carry on, running again if he was on his way.
    /// </summary>
    public void Unpause()
    {
        if (!m_paused)
        {
            return;
        }

        m_paused = false;

        if (m_isMoving && m_navmeshController != null)
        {
            m_navmeshController.SetSpeed(m_movingSpeed);
            m_navmeshController.SetDestination(m_destination);
            SetAnimatorSpeed(1.0f);
        }
    }

    /// <summary>
    /// True when the partner was on his way to a called point when last paused.
    /// </summary>
    public bool HasTargetBeforePause()
    {
        return m_hadTargetBeforePause;
    }

    /// <summary>
    /// True once the partner has arrived where he was last called, until the next call.
    /// </summary>
    public bool HasReachedTarget()
    {
        return m_hasReachedTarget;
    }

    /// <summary>
    /// After a revive: no run, no target, not paused, ready to report being under fire again.
    /// </summary>
    public void Reset()
    {
        m_paused = false;
        m_hadTargetBeforePause = false;
        m_hasReachedTarget = false;
        m_destructibleTarget = null;
        m_underFireTriggerEnabled = true;
        m_isMoving = false;
        SetAnimatorSpeed(0.0f);

        if (m_navmeshController != null)
        {
            m_navmeshController.SetSpeed(0.0f);
            m_navmeshController.Rotate = false;
            PlaceNavmeshAt(m_transform.position);
        }
    }

    /// <summary>
    /// Lets the next burst of fire raise the under-fire event again.
    /// </summary>
    public void EnableUnderFireTrigger()
    {
        m_underFireTriggerEnabled = true;
    }

    /// <summary>
    /// One frame of the partner: follow the navmesh while running, fight from the spot otherwise.
    /// </summary>
    public void Update()
    {
        if (!m_enabled || m_paused || m_navmeshController == null || m_transform == null)
        {
            return;
        }

        if (m_isMoving)
        {
            UpdateMoving();
        }
        else
        {
            UpdateHolding();
        }
    }

    private void UpdateMoving()
    {
        // Only x and z follow the navmesh object; the body keeps its own height.
        Vector3 position = m_transform.position;
        Vector3 navPosition = m_navmeshController.Position;
        position.x = navPosition.x;
        position.z = navPosition.z;
        m_transform.position = position;

        if (HasEnemyTarget())
        {
            FaceTowards(m_vision.GetTargetPosition());
            ShootEnemy(GetShotDelay(m_shootDelayWhilstMoving));
        }
        else
        {
            m_transform.rotation = m_navmeshController.Rotation;
        }

        if (m_navmeshController.GetReachedDestination() && !m_navmeshController.PathPending)
        {
            OnReachedDestination();
        }
    }

    private void UpdateHolding()
    {
        if (HasEnemyTarget())
        {
            FaceTowards(m_vision.GetTargetPosition());
            ShootEnemy(GetShotDelay(m_timeBetweenAIShots));
            return;
        }

        if (m_destructibleTarget == null)
        {
            return;
        }

        if (m_destructibleTarget.IsDestroyed)
        {
            // Fire at a destructible alone raised no under-fire event that re-arms itself.
            m_destructibleTarget = null;
            m_underFireTriggerEnabled = true;
            return;
        }

        Vector3 destructiblePosition = m_destructibleTarget.transform.position;
        FaceTowards(destructiblePosition);
        if (!CanShoot(GetShotDelay(m_timeBetweenAIShots)))
        {
            return;
        }

        m_weaponHandler.UpdateTarget(destructiblePosition);
        m_weaponHandler.AIShootDestructible(m_destructibleTarget);
        OnShot();
    }

    private void StartMoving()
    {
        bool wasMoving = m_isMoving;
        m_isMoving = true;
        SetAnimatorSpeed(1.0f);

        if (!wasMoving && m_onAIMoveEvent != null)
        {
            m_onAIMoveEvent(true);
        }
    }

    private void OnReachedDestination()
    {
        m_isMoving = false;
        m_hasReachedTarget = true;

        m_navmeshController.SetSpeed(0.0f);
        m_navmeshController.Rotate = false;
        SetAnimatorSpeed(0.0f);

        if (m_onAIMoveEvent != null)
        {
            m_onAIMoveEvent(false);
        }

        if (m_onAIReachedDestinationEvent != null)
        {
            m_onAIReachedDestinationEvent();
        }
    }

    private void PlaceNavmeshAt(Vector3 position)
    {
        m_destination = position;
        m_navmeshController.Position = position;
        m_navmeshController.Rotation = m_transform.rotation;
        m_navmeshController.SetDestination(position);
    }

    private bool HasEnemyTarget()
    {
        return m_vision != null && m_vision.enabled && m_vision.HasTarget();
    }

    /// <summary>
    /// Fires at the vision target when the line of fire found an enemy on it.
    /// </summary>
    private void ShootEnemy(float delay)
    {
        if (!m_weaponHandler.IsOnEnemyTarget())
        {
            return;
        }

        if (!CanShoot(delay))
        {
            return;
        }

        m_weaponHandler.AIShoot();
        OnShot();
    }

    private bool CanShoot(float delay)
    {
        if (m_weaponHandler == null || !m_weaponHandler.HasAmmo())
        {
            return false;
        }

        return Time.time - m_lastShotTime >= delay;
    }

    private void OnShot()
    {
        m_lastShotTime = Time.time;

        if (!m_underFireTriggerEnabled)
        {
            return;
        }

        m_underFireTriggerEnabled = false;
        if (m_onAIUnderFireEvent != null)
        {
            bool hasDestructibleTarget = m_destructibleTarget != null && !m_destructibleTarget.IsDestroyed;
            m_onAIUnderFireEvent(hasDestructibleTarget);
        }
    }

    /// <summary>
    /// The grenade launcher always waits its own, longer delay.
    /// </summary>
    private float GetShotDelay(float delay)
    {
        if (m_weaponHandler != null && m_weaponHandler.GetCurrentWeaponType() == Enums.WeaponTypes.GrenadeLauncher)
        {
            return m_timeBetweenAIShotsWithGrenadeLauncher;
        }

        return delay;
    }

    private void FaceTowards(Vector3 point)
    {
        Vector3 direction = point - m_transform.position;
        direction.y = 0.0f;
        if (direction.sqrMagnitude < 0.0001f)
        {
            return;
        }

        Quaternion targetRotation = Quaternion.LookRotation(direction.normalized);
        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, targetRotation,
            Mathf.Clamp01(k_turningSpeed * Time.deltaTime));
    }

    private void SetAnimatorSpeed(float speed)
    {
        if (m_animator != null)
        {
            m_animator.SetFloat(BaseCharacter.m_speedVar, speed);
        }
    }
}
