using UnityEngine;

// Handles the cartridge case that is ejected after the gun fires a round
public class Cartridge : MonoBehaviour
{
    private Rigidbody       m_rigidBody;
    private Collider        m_collider;

    private void Awake ()
    {
        m_rigidBody = GetComponent<Rigidbody>();
        m_collider = GetComponent<Collider>();

        if(m_collider != null)
        {
            // Trigger, so casings never push players or props and only report contact.
            m_collider.isTrigger = true;
        }
    }
	
	private void Update ()
    {

	}

    /// <summary>
    /// Re-enables physics turned off by the last landing, so a pooled casing falls again when
    /// reused.
    /// </summary>
    private void OnEnable()
    {
        // Weapon is activated, so enable gravity/colliders
        m_rigidBody.useGravity = true;
        m_collider.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(m_rigidBody != null)
        {
            // Casing settles on the first thing it touches, whatever it is.
            m_rigidBody.velocity = Vector3.zero;
            m_rigidBody.angularVelocity = Vector3.zero;

            // Avoid movement when game manager sets timescale to 0
            m_rigidBody.useGravity = false;
        }

        if(m_collider != null)
        {
            // Avoid stacking cartridge cases/reload sounds
            m_collider.enabled = false;
        }        
    }
}
