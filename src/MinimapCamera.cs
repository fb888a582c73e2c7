using UnityEngine;

public class MinimapCamera : MonoBehaviour 
{
    private Camera m_camera;

    public void OnMinimapFlagUpdated()
    {
        if (m_camera != null)
        {
            // The minimap camera is on when the flag is set and off when it is cleared.
            m_camera.enabled = UtilsCamera.m_minimapOnScreen; 
        }
    }

    /// <summary>
    /// Uses a scene search, so it finds any one active MinimapCamera, or does nothing if none
    /// exists.
    /// </summary>
    public static void ShowMinimapOnBriefEnded()
    {
        MinimapCamera minimapCamera = (MinimapCamera)FindObjectOfType(typeof(MinimapCamera));

        if (minimapCamera != null)
        {
            minimapCamera.ShowMinimap();
        }
    }

    public void ShowMinimap() 
    {  
        if(m_camera == null)
        {
            return;
        }
        
        m_camera.enabled = UtilsCamera.m_minimapOnScreen;
    }

    void Awake()
    {
        m_camera = GetComponent<Camera>();

        if(m_camera == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Camera script", name);
            return;
        }

        //set to false as we want to turn this on when intro cutscene has ended
        m_camera.enabled = false;
    }

	// Update is called once per frame
	void Update () 
    {
        //disable this script is full screen minimap is showing - don't want both showing
        if (UtilsCamera.m_minimapOnScreen)
        {
            return;
        }
        
        if (m_camera == null)
        {
            return;
        }

        // Show and hide are checked in turn in the same frame, so the show and hide inputs should
        // not both be true at once.
        if (!m_camera.enabled && GameInput.GetInput_ShowMinimap())
        {
            m_camera.enabled = true;
        }

        if (m_camera.enabled && GameInput.GetInput_HideMinimap())
        {
            m_camera.enabled = false;
        }        
	}
}
