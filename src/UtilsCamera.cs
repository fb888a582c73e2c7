/*
 * Finds Unity cameras by role and caches them. A static dictionary starts with a null entry for
 * each CameraType, and FindCamera fills an entry on its first successful lookup: Main comes from
 * Camera.main and the others from a scan of the scene's cameras for a matching tag. Later calls
 * return the cached camera. GetCameraFromLayerMask maps a layer to a role, EnableCamera switches
 * the camera it finds on or off, and GetCameraSize measures that camera's near-plane view in world
 * units.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Class containing static references to the cameras used
/// </summary>
public static class UtilsCamera
{
    public static readonly int m_guiLayer = LayerMask.NameToLayer("3D GUI");
    public enum CameraType
    {
        Gui,
        Main,
        Pause,
        GameOver,
        Score,
    }

    public static bool m_minimapOnScreen = false;

    private static readonly string m_guiCameraTag = "GUICamera";
    private static readonly string m_pauseCameraTag = "PauseCamera";
    private static readonly string m_gameOverCameraTag = "GameOverCamera";
    private static readonly string m_scoreCameraTag = "ScoreCamera";
    
    // Camera tags
    private static Dictionary<CameraType, Camera> m_cameraTags = new Dictionary<CameraType, Camera>();


    /// <summary>
    /// Setup some of the cameras
    /// </summary>
    static UtilsCamera()
    {
        // Every enum value gets a key here, so the indexer in FindCamera never throws
        // KeyNotFoundException. An entry stays null until a lookup succeeds.
        foreach (CameraType type in Enum.GetValues(typeof(CameraType)))
        {
            m_cameraTags.Add(type, null);
        }
    }


    /// <summary>
    /// Find the camera that a particular layer should be rendered from
    /// </summary>
    public static Camera GetCameraFromLayerMask(int layer)
    {
        if (layer == m_guiLayer)
        {
            return FindCamera(CameraType.Gui);
        }

        if (layer == LayerMask.NameToLayer("PAUSE"))
        {
            return FindCamera(CameraType.Pause);
        }

        if (layer == LayerMask.NameToLayer("Score"))
        {
            return FindCamera(CameraType.Score);
        }

        if (layer == LayerMask.NameToLayer("GameOver"))
        {
            return FindCamera(CameraType.GameOver);
        }

        // Any layer not matched above falls back to Camera.main. This can be null if no enabled
        // camera is tagged MainCamera.
        return Camera.main;
    }


    /// <summary>
    /// Enable or disable camera functionality
    /// </summary>
    public static void EnableCamera(bool enabled, CameraType type)
    {
        Camera camera = FindCamera(type);
        if (camera != null)
        {
            camera.enabled = enabled;
        }
    }


    /// <summary>
    /// Find a camera by tag
    /// </summary>
    public static Camera FindCamera(CameraType type)
    {
        // Unity's overloaded null check treats a destroyed camera as null, so a cached camera that
        // has been destroyed is looked up again rather than returned.
        if (m_cameraTags[type] != null)
        {
            return m_cameraTags[type];
        }

        if (type == CameraType.Main)
        {
            // If Camera.main is null, the entry stays null and null is returned without logging,
            // so the next call tries again.
            m_cameraTags[type] = Camera.main;
            return Camera.main;
        }

        // The scan returns the first camera whose tag matches. If several cameras share a tag,
        // which one is picked depends on the order FindObjectsOfType gives.
        Camera[] cameras = GameObject.FindObjectsOfType<Camera>();
        foreach(Camera cam in cameras)
        {
            if (type == CameraType.Gui && cam.tag == m_guiCameraTag)
            {
                m_cameraTags[type] = cam;
                return cam;
            }
            else if (type == CameraType.Pause && cam.tag == m_pauseCameraTag)
            {
                m_cameraTags[type] = cam;
                return cam;
            }
            else if (type == CameraType.GameOver && cam.tag == m_gameOverCameraTag)
            {
                m_cameraTags[type] = cam;
                return cam;
            }
            else if (type == CameraType.Score && cam.tag == m_scoreCameraTag)
            {
                m_cameraTags[type] = cam;
                return cam;
            }
        }

        // Nothing is cached on failure, so each later call repeats the full scan and logs again.
        Debug.LogError("UtilsCamera::ERROR - Failed to find camera of type " + type);
        return null;
    }


    /// <summary>
    /// Get the size of the camera at its lowest depth in world space
    /// </summary>
    public static Vector2 GetCameraSize(Camera camera)
    {
        if (camera == null)
        {
            return Vector2.zero;
        }

        // The corners are taken at near-plane depth: bottom-left, bottom-right and top-right.
        // Width is the bottom edge and height is the right edge. For example, an orthographic
        // camera of size 5 at a 16:9 aspect gives a height of 10 and a width of about 17.78.
        Vector3 corner0 = camera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, camera.nearClipPlane));
        Vector3 corner1 = camera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, camera.nearClipPlane));
        Vector3 corner2 = camera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, camera.nearClipPlane));

        float width = (corner1 - corner0).magnitude;
        float height = (corner2 - corner1).magnitude;

        return new Vector2(width, height);
    }
}
