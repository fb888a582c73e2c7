using UnityEngine;

[RequireComponent( typeof( BoxCollider ) )]
public class AmbienceAudioTransition : MonoBehaviour
{	public enum AmbienceType{ Interior, Exterior, None }

	//in editor
	public AudioSource m_interiorSource;		//note: this source needs to be initialized with a MaxVolume (the one in this class), as initial volume
	public AudioSource m_exteriorSource;		//note: this source needs to be initialized with a Zero Volume, as initial volume
	public AmbienceType m_ambienceType;			//determines the initial volume of the source
	public Transform m_focusPoint;				//determines the destination volume of the source, checking distance to focus-point from the transform that triggered the transition

	static float m_maxVolume = 0.1f;	//must be the same for every AmbienceAudioTransition instance
	float m_fullDistance;
	/// <summary>
	/// Static, so every instance shares it, and the latest accepted trigger entry sets the blend
	/// direction for all of them.
	/// </summary>
	static AmbienceType m_currentAmbienceTypeOn = AmbienceType.None;
	Transform m_objectThatTriggered;


	/// <summary>
	/// Silences both sources, then restores the one matching the given type; None leaves both
	/// silent.
	/// </summary>
	public void OnLevelReset( AmbienceType ambienceType )
	{	m_interiorSource.volume = 0.0f;
		m_exteriorSource.volume = 0.0f;

		if( ambienceType == AmbienceType.Exterior )
		{	m_exteriorSource.volume = m_maxVolume;
		}
		else if( ambienceType == AmbienceType.Interior )
		{	m_interiorSource.volume = m_maxVolume;
		}
	}

	
	void Awake()
	{
		string scriptName = GetType().Name;

		if( m_ambienceType == AmbienceType.None )
		{
			UtilsErrors.ThrowError( scriptName,
									"Invalid ambience type value",
									name );
		}

		if( m_focusPoint == null )
		{
			UtilsErrors.ThrowNullRefException( scriptName,
												"Focus Point Transform",
												name );
		}

		// Distance from this trigger to the focus point; it must be nonzero because volumes are
		// divided by it.
		m_fullDistance = Vector3.Distance( transform.position, m_focusPoint.position );
	}

	void Update()
	{	//note: this has to be Update() because it calculates the distance 
		UpdateVolume();
	}

	
	void OnTriggerEnter( Collider collision )
	{	if( !collision.CompareTag( UtilsGame.m_playerTag ) )
		{	return;
		}

		// objects/player way exiting the collider will return the same result
		if( m_ambienceType == AmbienceType.Exterior &&
			m_exteriorSource.volume == m_maxVolume )
		{	return;
		}
		// objects/player way exiting the collider will return the same result
		else if( m_ambienceType == AmbienceType.Interior &&
				 m_interiorSource.volume == m_maxVolume )
		{	return;
		}

		// Reached only when the target source is not yet at full volume.
		m_currentAmbienceTypeOn = m_ambienceType;
		m_objectThatTriggered = collision.gameObject.transform;
	}

	void UpdateVolume()
	{	if( m_currentAmbienceTypeOn == AmbienceType.None )
		{	return;
		}

		if( m_objectThatTriggered == null )
		{	return;
		}

		float distance = Vector3.Distance( m_objectThatTriggered.position,
											m_focusPoint.position );
		// Linear in distance to the focus point: with max 0.1 and full distance 10, a player 4
		// away gives 0.04 here and 0.06 to the other source.
		float destinationVolume = distance * m_maxVolume / m_fullDistance;
		float originVolume = m_maxVolume - destinationVolume;	//this is some sort of blending that avoids using lerps

		if( m_currentAmbienceTypeOn == AmbienceType.Exterior )
		{	m_exteriorSource.volume = destinationVolume;
			m_interiorSource.volume = originVolume;
		}
		else if( m_currentAmbienceTypeOn == AmbienceType.Interior )
		{	m_exteriorSource.volume = originVolume;
			m_interiorSource.volume = destinationVolume;
		}

		//stop logic when finishing
		if( destinationVolume >= m_maxVolume &&
			originVolume <= 0.0f )
		{	m_currentAmbienceTypeOn = AmbienceType.None;
		}
	}


	//++ HELPERS ++

	static AudioSource FindAudioSourceWithTag( string tag )
	{	GameObject g = GameObject.FindGameObjectWithTag( tag );

		if( g == null )
		{	return null;
		}
		return g.GetComponent<AudioSource>();
	}	
}
