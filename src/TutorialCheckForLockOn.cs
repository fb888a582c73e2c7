/*
 * Polls the lock-on input each frame and, on the first press, executes the next tutorial hint
 * once; later presses are ignored.
 */
using UnityEngine;

public class TutorialCheckForLockOn : MonoBehaviour
{
    public ActionBase m_showNextHint = null;
    private bool m_hasHandledLockOn = false;

    void Awake()
    {
        if (m_showNextHint == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Next tutorial hint - shoot enemies", name);
        }
    }

    void Update()
    {
        if (m_hasHandledLockOn) { return; }
        if (GameInput.GetInput_LockOnTarget() && m_showNextHint != null) {
            m_showNextHint.Execute();
            m_hasHandledLockOn = true;
        }
    }
}
