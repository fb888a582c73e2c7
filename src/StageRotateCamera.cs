/*
 * Completes the stage once the follow camera has turned far enough around the Y axis from where it
 * was when the stage was set up. TriggerStageSetup records the starting angle and enables the
 * per-frame check in Update.
 */
using UnityEngine;

public class StageRotateCamera : StageBase
{
    public float m_minAngle = 180;
    public Camera_SmoothFollow m_cameraScript = null;
    private float m_initialRotation = 0;
    private bool m_update = false;

    protected override void TriggerStageSetup()
    {
        if (m_cameraScript != null)
        {
            m_initialRotation = m_cameraScript.GetRotationAngleY();
            m_update = true;
        }
    }

    void Awake()
    {
        InitialiseOnAwake();
        if (m_cameraScript == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Camera Script", name);
            return;
        }
    }

    void Update()
    {
        if (!m_update) { return; }
        if (m_cameraScript == null) { return; }
        float newRotation = m_cameraScript.GetRotationAngleY();
        float difference = m_initialRotation - newRotation;
        // Either direction counts: with m_minAngle 180 and a start of 10, a current angle of -170
        // or 190 gives a difference of 180 or -180 and completes the stage.
        if (difference >= m_minAngle || difference <= -m_minAngle)
        {
            TriggerCompleted();
            m_update = false;
        }
    }

    void Start()
    {
        SetHudActive();
    }
}
