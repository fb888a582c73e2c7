using UnityEngine;

/// <summary>
/// Script placed on the last object to execute and prints out the frame time that the last object to have started up
/// has taken. This class should be used as the final object to finish executing on startup for the game or for the current scene.
/// </summary>
public class ExecuteLast : MonoBehaviour
{
    void Awake()
    {
        FrameTimeTracker.PrintAwakeTimerTime();
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
