/*
 * Plays a short objective-completed display. Show fires the animator trigger, plays the sound if
 * sound effects are on, reveals the text and starts the particles. It then schedules Hide after
 * m_visibleTime seconds to hide the text and stop the particles. SetEnabled can suppress Show
 * entirely, and SetText passes one key to every localised text entry. Awake checks the required
 * references and caches the animator and audio source. Without an animator, Show does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ObjectiveCompletedEffect : MonoBehaviour
{
    /// <summary>
    /// Public and static, so other scripts can wait for the effect; the end-of-level action adds it
    /// to its delay.
    /// </summary>
    public static readonly float    m_visibleTime = 2.0f;
    //--------------------------
    public ParticleSystem                   m_particleSystem = null;
    public GameObject                       m_text = null;
    public List<LocalisedText>              m_localisedText = new List<LocalisedText>();
    //--------------------------
    private Animator                        m_animator = null;
    private AudioSource                     m_audioSource = null;
    //--------------------------
    private bool                            m_enabled = true;
    //===========================================================
    // PUBLIC FUNCTIONS
    //===========================================================
    public void Show()
    {
        if (!m_enabled)
        {
            return;
        }

        if (m_animator == null)
        {
            return;
        }

        // Fires the animator trigger named Show. The actual animation is set up on the controller.
        m_animator.SetTrigger("Show");

        if (UtilsAudio.EnabledSoundFX && m_audioSource != null && m_audioSource.clip != null)
        {
            m_audioSource.Play();
        }

        if (m_text != null)
        {
            m_text.SetActive(true);
        }

        if (m_particleSystem != null)
        {
            m_particleSystem.Play();
        }

        // Each Show queues its own Hide. Calling Show twice within the visible time therefore
        // hides everything when the first timer fires.
        Invoke("Hide", m_visibleTime);
    }
    //-----------------------------------------------------------
    public void Hide()
    {
        // Hide leaves the animator alone and resets only the text and the particles.
        if (m_text != null)
        {
            m_text.SetActive(false);
        }

        if (m_particleSystem != null)
        {
            m_particleSystem.Stop();
        }
    }
    //-----------------------------------------------------------
    public void SetText(string key)
    {
        foreach (LocalisedText localisedText in m_localisedText)
        {
            if (localisedText == null)
            {
                continue;
            }
            // Every non-null entry is formatted with the same key.
            localisedText.FormatText(key);
        }
    }
    //-----------------------------------------------------------
    public void SetEnabled(bool enabled)
    {
        m_enabled = enabled;
    }
    //===========================================================
    // PROTECTED FUNCTIONS
    //===========================================================
    protected void InitialiseOnAwake()
    {
        if (m_text == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Text Game Object", name);
        }
        else
        {
            // The text starts hidden until Show reveals it.
            m_text.SetActive(false);
        }

        m_animator = GetComponent<Animator>();

        if (m_animator == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Animator Component", name);
        }

        m_audioSource = GetComponent<AudioSource>();

        if (m_audioSource == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source Component", name);
        }
    }
    //===========================================================
    // UNITY FUNCTIONS
    //===========================================================
    void OnDestroy()
    {
        // Cancels a pending Hide so it cannot run on a destroyed object.
        CancelInvoke();
    }
    //-----------------------------------------------------------
    void Awake()
    {
        if (m_particleSystem == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Particle System", name);
        }
        // Checks the particle system first, then runs the shared reference checks and caches the
        // components.
        InitialiseOnAwake();
    }
}
