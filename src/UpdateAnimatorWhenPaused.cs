using UnityEngine;

// when the game is paused, we still want animations like laser resonator to be updated so
// they don't get out of sync. Add this in addition to on any object that is to be updated via
// an animator while the game is paused... launch cutscene! go! go!
public class UpdateAnimatorWhenPaused : MonoBehaviour
{
  private Animator m_AnimatorToUpdate;
  float m_fLastTime;

  private void Awake()
  {
    m_AnimatorToUpdate = GetComponent<Animator>();
  }

	private void Update ()
  {
    // Update the animator on demand if the game is paused
    if(UtilsMenu.IsGamePaused())
    {
      // The step is clamped to between 0 and fixedDeltaTime. After a 0.5 second stall with
      // fixedDeltaTime 0.02, the animator advances only 0.02.
      float delta = Mathf.Max(0, Mathf.Min(Time.fixedDeltaTime, Time.realtimeSinceStartup - m_fLastTime));
      m_AnimatorToUpdate.Update(delta);
    }

    // Remember the last time we updated
    m_fLastTime = Time.realtimeSinceStartup;
  }
}
