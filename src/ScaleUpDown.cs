/*
 * Pulses a Transform's local scale between its starting scale and that scale plus m_scale, lerping
 * a little each frame. The trigger methods set the target and state; Update moves toward the
 * target and, on arriving within 0.01, picks the next leg from m_scaleType. Constant keeps
 * alternating, Once ends after its next down leg, and OnceAndStay holds at whichever target it
 * reached.
 */
using UnityEngine;

public class ScaleUpDown : MonoBehaviour
{
    public enum ScaleState
	{
		None,
		Up,
		Down
	}

    public enum ScaleType
	{
		Constant,
		Once,
		OnceAndStay
	}

	public bool      		 m_scaleOnAwake  = true;
	public bool				m_updateOnPause = false;

	public Vector3   m_scale       = Vector3.zero;
	public ScaleType m_scaleType   = ScaleType.Constant;
	
	public float    m_markerSpeed = 1.0f;	
	private ScaleState m_state = ScaleState.None;
	private Vector3 m_initialScale = Vector3.zero;
	private Vector3 m_toScale = Vector3.zero;
	private Transform m_transform = null;

	/////

	public void TriggerScaleUp()
	{
		ScaleUp();
	}

	public void TriggerScaleDown()
	{
		ScaleDown();
	}

	public void StopScale()
	{
		m_state = ScaleState.None;
		if (m_transform != null)
		{
			m_transform.localScale = m_initialScale;
		}
	}

	public void OverrideScaleObject( Transform newObject )
	{
		if( newObject == null )
		{
			return;
		}

		m_transform    = newObject;
		// The new object's current scale becomes the base that later scaling returns to.
		m_initialScale = m_transform.localScale;
	}

	private void Awake()
	{
		m_transform    = GetComponent< Transform >();
		m_initialScale = transform.localScale;
	}

	// Use this for initialization
	void Start ()
	{
		if( m_scaleOnAwake && m_scaleType == ScaleType.Constant )
		{
			ScaleUp();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_transform == null)
		{
			return;
		}


		if( m_state == ScaleState.None )
		{
			return;
		}

		// With m_updateOnPause set while paused, m_markerSpeed itself is the lerp fraction, so a
		// value of 1 or more reaches the target in one frame.
		float timeSinceLastFrame = m_markerSpeed;

		//  If the game is paused timescale is set to zero. Zero delta time means
		//	there's no lerping due to being unable to hit the destination and
		//	this classes update function being called every frame...
		if( Time.timeScale == 0.0f )
		{
			if( m_updateOnPause == false )
			{
				timeSinceLastFrame = 0.0f;
			}
		}
		else
		{
			// Example: m_markerSpeed 5 at 60 frames per second covers about 8% of the remaining
			// gap each frame.
			timeSinceLastFrame = Time.deltaTime * m_markerSpeed;
		}

		
		m_transform.localScale = Vector3.Lerp( m_transform.localScale, m_toScale, timeSinceLastFrame );

		
		if( Vector3.Distance( m_transform.localScale, m_toScale ) < 0.01f )
		{
			if( m_state == ScaleState.Down )
			{
				if( m_scaleType == ScaleType.Once )
				{
					m_transform.localScale = m_toScale;
					m_state = ScaleState.None;
					return;
				}
				else if( m_scaleType != ScaleType.OnceAndStay )
				{
					ScaleUp();
				}
			}
			else
			{
				if( m_scaleType != ScaleType.OnceAndStay )
				{
					ScaleDown();
				}
			}
		}
	}

	private void ScaleUp()
	{
		m_toScale = m_initialScale + m_scale;

		m_state = ScaleState.Up;
	}

	private void ScaleDown()
	{
		m_toScale = m_initialScale;
		
		m_state = ScaleState.Down;
	}
}
