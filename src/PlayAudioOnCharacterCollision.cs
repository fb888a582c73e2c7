/*
 * Plays an object sound when a tagged player or enemy character collides with this object, for
 * example a swinging door. A cooldown flag set after each sound blocks new sounds until Update
 * clears it once m_delayBetweenTriggers seconds have passed. The clip is chosen from the Objects
 * audio asset by whether the character is running. Its volume is scaled by hinge speed when a
 * HingeJoint is present.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class PlayAudioOnCharacterCollision : MonoBehaviour
{
    private Collider m_collider;
    /// <summary>
    /// Set once a sound has been handled. It blocks further sounds until Update clears it, measured
    /// from m_timer.
    /// </summary>
    private bool m_hasTriggered;
    public float m_delayBetweenTriggers = 0.5f;
    private float m_timer;
    private HingeJoint m_hinge;
    private AudioSource m_audioSource;
    /// <summary>
    /// The hinge speed that gives full volume. Speeds below m_minVelocity are raised to it, so with
    /// the defaults the quietest sound is 150 / 300 = 0.5.
    /// </summary>
    public float m_maxVelocity = 300.0f;
    public float m_minVelocity = 150.0f;

    /// <summary>
    /// GameObjects in this list are ignored by OnCollisionEnter.
    /// </summary>
    private List<GameObject> m_existingColliders = new List<GameObject>();

    private void Start()
    {
        m_collider = GetComponent<Collider>();
        if (m_collider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Collider", name);
        }

        // May be null. The volume scaling below only happens when a hinge is present.
        m_hinge = GetComponent<HingeJoint>();

        // if this hasnt been set up then create one
        m_audioSource = GetComponent<AudioSource>();
        // A source is added at run time when none is set up, so the object can play sound without
        // extra setup.
        if (m_audioSource == null)
            m_audioSource = gameObject.AddComponent<AudioSource>();
    }

    private void Update()
    {
        if (m_hasTriggered)
        {
            float duration = Time.time - m_timer;
            if (duration >= m_delayBetweenTriggers)
                m_hasTriggered = false;
        }
    }

    /// <summary>
    /// The cheap rejections come first: an untagged object, sound effects disabled, the cooldown
    /// and a listed object. Only after these is the character component fetched.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if (string.IsNullOrEmpty(other.gameObject.tag))
            return;

        if (!UtilsAudio.EnabledSoundFX)
            return;

        // if we are still in the cooldown period then dont play another sound
        if (m_hasTriggered)
            return;

        if (m_existingColliders.Contains(other.gameObject))
            return;

        if (other.gameObject.CompareTag(UtilsGame.m_playerTag) || other.gameObject.CompareTag(UtilsGame.m_enemyTag))
        {
            BaseCharacter player = other.gameObject.GetComponent<BaseCharacter>();
            if (player == null)
                return;
			
			// Category 0 means running and 1 means not running. The number is passed as given to
			// the Objects asset's integer lookup.
			int category = (player.IsRunning()) ? 0 : 1;

            AudioClip clip = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Objects, category);
            if (clip == null)
            {
                return;
            }

            // Without a source, the clip is played at the collider's position through UtilsAudio.
            // With a source, a sound that is still playing suppresses the new one, and the
            // cooldown is not started.
            if (m_audioSource == null)
            {
                if (m_collider != null)
                {
                    UtilsAudio.PlayAudioClipAtPosition(clip, m_collider.transform.position, transform.rotation, name);
                }
            }
            else
            {
                if (m_audioSource.isPlaying)
                    return;

                float volume = 1.0f;

                // Example: a hinge velocity of -60 becomes 60, is raised to the minimum 150 and
                // gives a volume of 150 / 300 = 0.5. A velocity of 450 gives 1.5, which is clamped
                // to 1.
                if (m_hinge != null)
                {
                    float velocity = m_hinge.velocity;
                    if (velocity < 0)
                        velocity *= -1;

                    if (velocity < m_minVelocity)
                        velocity = m_minVelocity;

                    volume = Mathf.Clamp(velocity / m_maxVelocity, 0.0f, 1.0f);
                }

                m_audioSource.clip = clip;
                m_audioSource.volume = volume;
                m_audioSource.Play();
            }
            // The cooldown starts only when a sound was actually started or handed to UtilsAudio.
            m_hasTriggered = true;
            m_timer = Time.time;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag(UtilsGame.m_playerTag) || collision.gameObject.CompareTag(UtilsGame.m_enemyTag))
        {
            if (m_collider == null)
                return;

            if (m_existingColliders.Contains(m_collider.gameObject))
                m_existingColliders.Remove(m_collider.gameObject);
        }
    }
}
