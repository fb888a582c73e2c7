/*
 * Places the camera above and behind m_target at Start. Each LateUpdate then turns the target
 * about Y from the camera-rotation input and changes orthographic size from the zoom input. Update
 * moves the camera's local position through a shake: it goes out to an offset and then back to the
 * resting position read on the first Update. After an accepted Shake, further calls are ignored
 * for 0.2 s. Awake needs a Camera on the object, and Start needs m_target assigned.
 */
using UnityEngine;

public class Camera_SmoothFollow : MonoBehaviour
{
    public Transform m_target;

    public float m_distance = 10.0f;

    public float m_height        = 5.0f;

    public float m_transitionSpeed = 3f;

    public float m_rotationSpeed = 80f;

    public float m_minZoom = 2.7f;
    public float m_maxZoom = 15f;
    public float m_zoomSpeed = 200f;

    public float m_speed = 0.5f;
    public float m_shakeSpeed = 1f;
    
    /// <summary>
    /// Shake heads for m_shakePosition, BackToPosition heads for m_initialShakePosition, and None
    /// leaves localPosition alone.
    /// </summary>
    enum ShakeState
    {
        None = 0,
        Shake = 1,
        BackToPosition = 2,
    }
    
    private ShakeState  m_shakeState;
    
    private Vector3 m_shakePosition;
    
    private Vector3 m_initialShakePosition;

    private Vector3 m_targetPosition;

    private Transform m_transform;
    
    private Vector3 m_eulerAngles;
    
    private Camera m_camera;

    private Vector3 m_newAngle;

    private float m_timer = 0f;

    private bool m_activeTimer = false;

    private bool m_initialised = false;
    
    /// <summary>
    /// A value of -1 means Awake never read a size, and ResetZoom then does nothing.
    /// </summary>
    private float m_initialZoom = -1f;
    private float m_activateShakeTimer = 0f;

    private bool m_canShake = true;

    public void ResetZoom()
    {
        if (m_initialZoom < 0f)
        {
            return;
        }

        if (m_camera == null)
        {
            return;
        }
        
        m_camera.orthographicSize = m_initialZoom;
    }

    /// <summary>
    /// The offset is added to the current local position, so a shake that starts partway through a
    /// return builds on that displaced position.
    /// </summary>
    public void Shake(Vector3 position)
    {   
        if(m_canShake)
        {
            m_shakePosition = m_transform.localPosition + position;
            m_shakeState = ShakeState.Shake;
            m_activateShakeTimer = Time.time;
            m_canShake = false;
        }
    }

    public float GetRotationAngleY()
    {
        return m_eulerAngles.y;
    }

    void Awake()
    {
        m_transform = GetComponent<Transform>();

        if (m_transform == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Transform component", name);
        }
        
        m_camera = GetComponent<Camera>();

        if (m_camera == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Camera component", name);
            return;
        }
        
        m_initialZoom = m_camera.orthographicSize;
    }

	// Use this for initialization
	void Start () 
    {	
        MoveCameraToTarget();
        // Rotation input writes all three cached angles back to the target, so other changes to
        // its rotation are overwritten whenever the input is nonzero.
        m_eulerAngles = m_target.eulerAngles;
    }
	
	void Update () 
    {
        // Start runs before the first Update, so this captures the local position after
        // MoveCameraToTarget has placed the camera.
        if(!m_initialised)
        {
            m_initialShakePosition = m_camera.transform.localPosition;
            m_initialised = true;
        }

        if (m_activeTimer)
        {
            float timer = Time.time - m_timer;

            if (timer > 0.5f)
            {
                m_activeTimer = false;
            }
        }

        if(!m_canShake)
        {
            float timer = Time.time - m_activateShakeTimer;
            if (timer >= 0.2f)
            {
                m_canShake = true;
            }
        }

        if(m_shakeState != ShakeState.None)
        {
            // Each frame moves the camera a share of deltaTime * m_shakeSpeed of the remaining
            // way, so it slows as it nears the target. It relies on the 0.005 snap below to
            // finish.
            Vector3 targetPosition = m_shakeState == ShakeState.Shake ? m_shakePosition : m_initialShakePosition;

            m_transform.localPosition = Vector3.Slerp(m_transform.localPosition, targetPosition, Time.deltaTime * m_shakeSpeed);
            float fCurShakeDist = Vector3.Distance(targetPosition, m_transform.localPosition);
            // Within 0.005 units the camera snaps exactly onto the target, and the state steps
            // from Shake to BackToPosition to None.
            if (fCurShakeDist < 0.005f)
            {
                if(m_shakeState == ShakeState.Shake)
                {
                    m_shakeState = ShakeState.BackToPosition;
                }
                else
                {
                    m_shakeState = ShakeState.None;
                }

                m_transform.localPosition = targetPosition;
            }
        }
    }

    void FixedUpdate()
    {
        
    }

    void LateUpdate()
    {
        float rotationAngle = GameInput.GetInput_RotateCamera();

        if (rotationAngle != 0f)
        {
            // With an input of 1 at the default 80 degrees per second, half a second turns the
            // target by 40 degrees.
            rotationAngle *= m_rotationSpeed;
            rotationAngle *= Time.deltaTime;

            m_eulerAngles.y += rotationAngle;
            m_target.eulerAngles = m_eulerAngles;
        }

        float zoomed = GameInput.GetInput_Zoom();

        if (zoomed != 0f)
        {
            float fOrthographicZoom = m_camera.orthographicSize;
            // An input of 0.1 over a 0.02 s frame at speed 200 adds 0.4 to the size. The result is
            // clamped to the range 2.7 to 15.
            fOrthographicZoom += zoomed * Time.deltaTime * m_zoomSpeed;
            m_camera.orthographicSize = Mathf.Clamp(fOrthographicZoom, m_minZoom, m_maxZoom);
        }
    }

    void MoveCameraToTarget()
    {
        if(m_target == null || m_transform == null)
        {
            return;
        }

        // With the defaults, the camera sits 5 units along the target's up axis and 10 units
        // behind it along its forward axis.
        m_targetPosition = m_target.position + m_target.up * m_height - m_target.forward * m_distance;

        // Called only from Start, so the camera is placed directly at the target position.
        m_transform.position = m_targetPosition;
        m_transform.LookAt(m_target);
    }

    void RotateToAngle(float angles)
    {
        if (m_activeTimer)
        {
            return;
        }

        m_newAngle = m_target.transform.eulerAngles;
        m_newAngle.y = m_target.transform.eulerAngles.y + angles;
        m_activeTimer = true;
        m_timer = Time.time;
    }
}
