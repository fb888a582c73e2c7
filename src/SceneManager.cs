//SceneManager.cs

#region Imports
using UnityEngine;
#endregion

/// <summary>
/// Manages the elements that form a scene.
/// </summary>
public class SceneManager : MonoBehaviour
{
    #region Variables: Public
    public bool m_enabledOnAwake = false; //True if the scene has to be enabled on the start
    public bool m_useShortVersion = false;

    public Camera m_camera; //Camera of the scene
    public GameObject m_parentItem; //Parent item of the scene
    public GameObject m_parentItemShortVersion;
    #endregion

    #region Variables: Private
    private Collider[] m_colliders;
    #endregion

    #region Public Functions
    /// <summary>
    /// Enables/disables a scene.
    /// </summary>
    /// <param name="enabled">True to enable the scene, false to disable it.</param>
    public void SetEnabled(bool enabled)
    {
        if (m_camera != null)
        {
            m_camera.enabled = enabled;
        }

        // Only one of the two parent items is switched; the other keeps whatever active state it
        // already has.
        if (m_useShortVersion)
        {
            if (m_parentItemShortVersion != null)
            {
                m_parentItemShortVersion.SetActive(enabled);
            }
        }
        else
        {
            if (m_parentItem != null)
            {
                m_parentItem.SetActive(enabled);
            }            
        }

        // Runs after the camera and content have been switched, so overrides see the scene already
        // in its new state.
        OnSetEnabled(enabled);
    }

    /// <summary>
    /// Enables/disables all the colliders on a scene.
    /// </summary>
    /// <param name="enabled">True to enable the scene's colliders, false to disable them.</param>
    public void SetCollidersEnabled(bool enabled)
    {
        // Stays empty or null until Initialise has run, in which case nothing is changed.
        if (m_colliders == null || m_colliders.Length == 0)
        {
            return;
        }

        foreach (var collider in m_colliders)
        {
            if (collider == null)
            {
                continue;
            }

            collider.enabled = enabled;
        }
    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Function called when the SetEnabled() function is called. Intended to be overriden by child classes.
    /// </summary>
    /// <param name="enabled">True if the scene is being enabled, false if it is being disabled.</param>
    protected virtual void OnSetEnabled(bool enabled)
    {
    }

    /// <summary>
    /// Initialises this component and caches some variables.
    /// </summary>
    protected void Initialise()
    {
        if (m_useShortVersion)
        {
            if (m_parentItemShortVersion == null)
            {
                UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject - parent item short version", name);
            }
            else
            {
                // Colliders are cached once, from the parent that is in use; later children or the
                // other version's colliders are not affected by SetCollidersEnabled.
                m_colliders = m_parentItemShortVersion.GetComponentsInChildren<Collider>();
            }
        }
        else if (m_parentItem == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject - parent item", name);
        }
        else
        {
            m_colliders = m_parentItem.GetComponentsInChildren<Collider>();
        }

        // Both versions are hidden first so that the one not in use stays off, and SetEnabled then
        // turns on only the chosen one.
        if (m_parentItem != null)
        {
            m_parentItem.SetActive(false);
        }

        if (m_parentItemShortVersion != null)
        {
            m_parentItemShortVersion.SetActive(false);
        }

        // Colliders are collected before the parents are deactivated; GetComponentsInChildren
        // skips inactive children by default, so this order matters.
        SetEnabled(m_enabledOnAwake);
    }


    private void Start()
    {
        Initialise();
    }
    #endregion
}
