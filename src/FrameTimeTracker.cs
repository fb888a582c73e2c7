using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Script used to track the time it takes for the first frame update to occur after Awake() is called and it will also output the time
/// it takes after that, this class should be used on the first object to start executing when a new level has been loaded and should also
/// be used on the last object to finish executing. 
/// </summary>
/// <remarks>
/// In some cases this object will want to be used on a shared static object throughout levels i.e. if we have a game manager that contains the player
/// characters and we load onto the level. When we call Awake() after loading the level, we may not get an accurate reading of how long it took Awake() to execute therefore
/// we would instead want to make use of our static shared object and call the StartAwakeTimer and PrintAwakeTimerTime appropriately.
/// 
/// </remarks>
public class FrameTimeTracker : MonoBehaviour
{
    /// <summary>
    /// In milliseconds: frames longer than one second are logged.
    /// </summary>
    public static readonly long k_iDefaultThresholdFrameTimeForPrintingUpdateTime = 1000;
    
    public static long iThresholdFrameTimeToPrintFrameTimeFor = k_iDefaultThresholdFrameTimeForPrintingUpdateTime;

    /// <summary>
    /// Static so the timings survive scene loads together with this object.
    /// </summary>
    private static Stopwatch sm_cStopwatchAwake = new Stopwatch();
    private static Stopwatch sm_cStopWatchUpdateDelta = new Stopwatch();
    private static FrameTimeTracker sm_cInstance;

    void Awake()
    {
        if (sm_cInstance != null && sm_cInstance != this)
        {
            Destroy(this);
            return;
        }
        sm_cInstance = this;

        // Kept across scene loads so frame timing runs continuously.
        DontDestroyOnLoad(gameObject);
        sm_cStopwatchAwake.Reset();
        sm_cStopWatchUpdateDelta.Reset();
    }

    // Update is called once per frame
    void Update()
    {
        // Measures the gap from the previous Update to this one; the restart below begins the next
        // interval.
        sm_cStopWatchUpdateDelta.Stop();

        PrintTimeSinceLastUpdateIfHigherThan(iThresholdFrameTimeToPrintFrameTimeFor);

        sm_cStopWatchUpdateDelta.Reset();
        sm_cStopWatchUpdateDelta.Start();
    }

    /// <summary>
    /// Reset before Start so each measurement begins at zero.
    /// </summary>
    public static void StartAwakeTimer()
    {
        DebugLogString("[" + Time.time + "] " + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name + " starting awake timer.");

        sm_cStopwatchAwake.Reset();
        sm_cStopwatchAwake.Start();
    }

    public static void PrintAwakeTimerTime()
    {
        sm_cStopwatchAwake.Stop();

        DebugLogString("[" + Time.time + "] " + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name + 
            "Time in milliseconds for awake was: " + sm_cStopwatchAwake.Elapsed.TotalMilliseconds);
    }

    public static void PrintTimeSinceLastUpdate()
    {
        sm_cStopWatchUpdateDelta.Stop();

        double fDeltaInMilliseconds = sm_cStopWatchUpdateDelta.Elapsed.TotalMilliseconds;

        sm_cStopWatchUpdateDelta.Start();

        DebugLogString("[" + Time.time + "] " + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name + "" +
            "Time in milliseconds since last update was: " + fDeltaInMilliseconds);
    }

    /// <summary>
    /// Stops the watch only to read it, then resumes without a reset, so the interval keeps
    /// running.
    /// </summary>
    public static void PrintTimeSinceLastUpdateIfHigherThan(long iMinMilliseconds)
    {
        sm_cStopWatchUpdateDelta.Stop();

        double fDeltaInMilliseconds = sm_cStopWatchUpdateDelta.Elapsed.TotalMilliseconds;

        sm_cStopWatchUpdateDelta.Start();

        if(fDeltaInMilliseconds > iMinMilliseconds)
        {
            DebugLogString("[" +Time.time +"] " + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name + "" +
                "Time in milliseconds since last update was: " + fDeltaInMilliseconds);
        }
    }

    private static void DebugLogString(string strOutput)
    {
        Debug.Log(strOutput);
    }
}
