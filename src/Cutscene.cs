/*
 * Loads the next scene once two seconds have passed since Start, and reports an error without
 * loading anything if no scene name is set.
 */
using UnityEngine;

/// <summary>
/// Handles starting and stopping of cutscenes
/// </summary>
public class Cutscene : MonoBehaviour
{
    public string m_nextSceneName;

    /// <summary>
    /// Holds the Time.time value taken in Start, not an elapsed duration.
    /// </summary>
    private float m_custceneTimer;
    private bool m_enabledTimer = false;
    private readonly float m_cutsceneTotalTime = 2f;

    void Start()
    {
        // Without a name, the timer is never enabled, so Update never loads a scene.
        if(string.IsNullOrEmpty(m_nextSceneName))
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Next Scene Name", name);
            return;
        }

        m_enabledTimer = true;
        m_custceneTimer = Time.time;
    }

    void Update()
    {
        if(m_enabledTimer == false) return;

        float totalTime = Time.time - m_custceneTimer;

        if (totalTime >= m_cutsceneTotalTime)
        {
            // The flag is cleared before loading, so the load is requested only once.
            m_enabledTimer = false;
            UtilsMenu.LoadScene(name, m_nextSceneName);
        }
    }


}
