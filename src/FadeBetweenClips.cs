/*
 * Crossfades between two audio sources. Awake starts the primary source at full volume and the
 * secondary at silence. FadeToPrimary or FadeToSecondary sets one direction flag and clears the
 * other, and Update then moves the two volumes in opposite directions each frame until the target
 * source reaches 1.
 */
using UnityEngine;

public class FadeBetweenClips : MonoBehaviour
{
    public AudioSource m_primaryAudioSource;
    public AudioSource m_secondaryAudioSource;

    private bool m_fadeToSecondary;
    private bool m_fadeToPrimary;
    public float m_speed = 1.0f;

    public void FadeToPrimary()
    {
        m_fadeToPrimary = true;
        m_fadeToSecondary = false;
    }

    public void FadeToSecondary()
    {
        m_fadeToPrimary = false;
        m_fadeToSecondary = true;
    }

    /// <summary>
    /// A missing source is reported through UtilsErrors, and only the sources that are present get
    /// their starting volume.
    /// </summary>
    private void Awake()
    {
        if (m_primaryAudioSource == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Primary Audio Source", name);
        }
        else
        {
            m_primaryAudioSource.volume = 1.0f;
        }

        if (m_secondaryAudioSource == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Secondary Audio Source", name);
        }
        else
        {
            m_secondaryAudioSource.volume = 0.0f;
        }
    }

    /// <summary>
    /// Each frame shifts both volumes by Time.deltaTime * m_speed. With m_speed 1 at 60 frames per
    /// second, that is about 0.017 per frame, so a full crossfade takes about one second. Switching
    /// direction mid-fade continues from the current volumes.
    /// </summary>
    private void Update()
    {
        if (m_fadeToPrimary)
        {
            m_primaryAudioSource.volume += Time.deltaTime * m_speed;
            m_secondaryAudioSource.volume -= Time.deltaTime * m_speed;
            if (m_primaryAudioSource.volume >= 1.0f)
                m_fadeToPrimary = false;
        }
        if (m_fadeToSecondary)
        {
            m_primaryAudioSource.volume -= Time.deltaTime * m_speed;
            m_secondaryAudioSource.volume += Time.deltaTime * m_speed;
            if (m_secondaryAudioSource.volume >= 1.0f)
                m_fadeToSecondary = false;
        }
    }
}
