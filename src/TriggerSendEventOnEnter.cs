/*
 * Makes its collider a trigger and forwards enter and exit contacts to subscribers, filtered by
 * m_characterType. Player passes only player-tagged colliders, Enemy passes only enemy-tagged
 * ones, and any other type passes everything.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerSendEventOnEnter : MonoBehaviour 
{
	public delegate void OnEvent(Collider other);

	public event OnEvent m_onTriggerEnterEvent; 
	public event OnEvent m_onTriggerExitEvent; 


	public Enums.CharacterType m_characterType;

	private Collider m_collider;

	public void DisableCollider()
	{
		// The method also does nothing if called before Awake has cached the collider.
		if(m_collider == null)
		{
			return;
		}

		m_collider.enabled = false;
	}

	public void Awake() 
	{
		m_collider = GetComponent<Collider>();
		if(m_collider != null)
		{
			m_collider.isTrigger = true;
		}
	}

	private void OnTriggerEnter(Collider other) 
	{
		// With no subscriber, nothing is forwarded and the tag checks are skipped.
		if(m_onTriggerEnterEvent == null)
		{
			return;
		}

		if(m_characterType == Enums.CharacterType.Player && !other.collider.CompareTag(UtilsGame.m_playerTag))
		{
			return;
		}

		if(m_characterType == Enums.CharacterType.Enemy && !other.collider.CompareTag(UtilsGame.m_enemyTag))
		{
			return;
		}

		m_onTriggerEnterEvent(other);
	}

	private void OnTriggerExit(Collider other)
	{
		if(m_onTriggerExitEvent == null)
		{
			return;
		}

		if(m_characterType == Enums.CharacterType.Player && !other.collider.CompareTag(UtilsGame.m_playerTag))
		{
			return;
		}

		if(m_characterType == Enums.CharacterType.Enemy && !other.collider.CompareTag(UtilsGame.m_enemyTag))
		{
			return;
		}

		m_onTriggerExitEvent(other);
	}
}
