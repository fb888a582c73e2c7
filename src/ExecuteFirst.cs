/*
 * Starts the shared awake stopwatch in Awake. On the first Update after that, it logs any frame
 * gap over 1 ms, and it can then freeze the game loop on purpose so the startup state can be
 * inspected.
 */
using UnityEngine;
using System.Reflection;


public class ExecuteFirst : MonoBehaviour
{
    public bool bHaltOnFirstUpdate = false;
    /// <summary>
    /// Set again in Awake, so the one-time check repeats each time this component wakes.
    /// </summary>
    private bool m_bFirstUpdateSinceAwake = true;

    void Awake()
    {
        m_bFirstUpdateSinceAwake = true;
        FrameTimeTracker.StartAwakeTimer();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bFirstUpdateSinceAwake)
        {
            // The threshold is 1 ms here, lower than the tracker's default, so even small startup
            // gaps are logged.
            FrameTimeTracker.PrintTimeSinceLastUpdateIfHigherThan(1);

            DebugLogString("[" + Time.time + "] " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " time since last update should show immediately before this if > 1ms");

            m_bFirstUpdateSinceAwake = false;

            if (bHaltOnFirstUpdate)
            {
                DebugLogString("[" + Time.time + "] " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " bHaltOnFirstUpdate == true. Entering infinite loop now.");

                // The empty loop blocks the main thread, freezing the frame until
                // bHaltOnFirstUpdate becomes false.
                while (bHaltOnFirstUpdate)
                {

                }
            }
        }
    }

    private void DebugLogString(string strOutput)
    {
        Debug.Log(strOutput);
    }
}
