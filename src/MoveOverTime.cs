/*
 * Slides a GameObject's local position toward a target over several frames, with a separate speed
 * for each direction, and raises an event on arrival. The public DoTransition overloads and
 * DoTransitionAdditive each choose a destination and pass it to the private DoTransition. That
 * method records the direction, speed, start time and distance, then turns movement on. Update
 * advances the object until it is within 0.01 units, clears the target and reports the direction
 * to m_onMoveEnded. GoToEndPosition jumps straight to an endpoint without touching that state, and
 * Stop only halts Update.
 */
using UnityEngine;

public class MoveOverTime : MonoBehaviour
{
	public enum Direction
	{
		Forward,
		Back
	}

	public GameObject m_objectToMove = null;

	public float m_forwardSpeed = 1.0f;
	public float m_backSpeed    = 1.0f;

	public Vector3 m_initialPosition = Vector3.zero;
	public Vector3 m_endPosition     = Vector3.zero;

	public delegate void OnMoveEnded( Direction direction );
	public event OnMoveEnded m_onMoveEnded = null;

	private bool m_move = false;

	private float m_timer         = 0.0f;
	private float m_currentSpeed  = 0.0f;
	private float m_totalDistance = 0.0f;

	private Direction m_currentDirection = Direction.Forward;

	/// <summary>
	/// Sentinel held in m_destination whenever no move is in progress.
	/// </summary>
	private static readonly Vector3 m_invalidPosition = new Vector3( -1000.0f, -1000.0f, -1000.0f );
	private Vector3 m_destination = m_invalidPosition;

	/////

	public void DoTransitionAdditive( float amountToMoveX )
	{
		if( m_objectToMove == null )
		{
			return;
		}

		Vector3 destination = m_objectToMove.transform.localPosition;
		// The offset is measured from m_initialPosition rather than the current position, then
		// clamped between the two endpoints whichever way round they lie. Example: initial x 0,
		// end x -5 and amount -8 give -8, which is clamped to -5.
		destination.x = m_initialPosition.x + amountToMoveX;

		if( m_initialPosition.x < m_endPosition.x )
		{
			destination.x = Mathf.Clamp( destination.x, m_initialPosition.x, m_endPosition.x );
		}
		else
		{
			destination.x = Mathf.Clamp( destination.x, m_endPosition.x, m_initialPosition.x );
		}

		if( destination.x == m_objectToMove.transform.localPosition.x )
		{
			return;
		}


		// Direction follows which way x moves: a decrease counts as Forward and uses
		// m_forwardSpeed, and an increase counts as Back.
		if( destination.x < m_objectToMove.transform.localPosition.x )
		{
			DoTransition( Direction.Forward, destination );
		}
		else
		{
			DoTransition( Direction.Back, destination );
		}
	}

	public void DoTransition( float amountToMoveX )
	{
		if( m_objectToMove == null )
		{
			return;
		}

		Vector3 destination = m_objectToMove.transform.localPosition;
		// Absolute x target, clamped the same way as in DoTransitionAdditive.
		destination.x = amountToMoveX;

		if( m_initialPosition.x < m_endPosition.x )
		{
			destination.x = Mathf.Clamp( destination.x, m_initialPosition.x, m_endPosition.x );
		}
		else
		{
			destination.x = Mathf.Clamp( destination.x, m_endPosition.x, m_initialPosition.x );
		}

		if( destination.x == m_objectToMove.transform.localPosition.x )
		{
			return;
		}


		if( destination.x < m_objectToMove.transform.localPosition.x )
		{
			DoTransition( Direction.Forward, destination );
		}
		else
		{
			DoTransition( Direction.Back, destination );
		}
	}

	public void DoTransition( Direction direction )
	{
		if( direction == Direction.Forward )
		{
			DoTransition( direction, m_endPosition );
		}
		else if( direction == Direction.Back )
		{
			DoTransition( direction, m_initialPosition );
		}
	}

	public void GoToEndPosition( Direction direction )
	{
		if( direction == Direction.Forward )
		{
			m_objectToMove.transform.localPosition = m_endPosition;
		}
		else if( direction == Direction.Back )
		{
			m_objectToMove.transform.localPosition = m_initialPosition;
		}
	}

	public void Stop()
	{
		m_move = false;
	}

	// Use this for initialization
	void Awake()
	{
		if( m_objectToMove == null )
		{
			UtilsErrors.ThrowNullRefException( GetType().Name, "Transform for the object to be moved", name );
		}

		m_destination = m_invalidPosition;
	}

	// Update is called once per frame
	void Update()
	{
		if( m_move == false )
		{
			return;
		}

		if( m_objectToMove == null )
		{
			return;
		}

		// Elapsed time times speed, divided by the distance measured at the start. Example: speed
		// 2 and distance 4 give 0.5 after one second. Lerp starts from the current position each
		// frame, so this fraction applies to what remains: the motion eases out and lands once the
		// fraction reaches 1.
		float timeSinceStarted  = ( Time.time - m_timer ) * m_currentSpeed;
		float percentageElapsed = timeSinceStarted / m_totalDistance;

		try
		{
			Vector3 newPosition = Vector3.Lerp( m_objectToMove.transform.localPosition, m_destination, percentageElapsed );

			// A zero starting distance can make the fraction NaN; snapping to the destination ends
			// the move instead.
			if( float.IsNaN( newPosition.x ) || float.IsNaN( newPosition.y ) || float.IsNaN( newPosition.z ) )
			{
				newPosition = m_destination;
			}

			m_objectToMove.transform.localPosition = newPosition;


			if( Vector3.Distance( m_objectToMove.transform.localPosition, m_destination ) < 0.01f )
			{
				m_move = false;
				m_destination = m_invalidPosition;

				if( m_onMoveEnded != null )
				{
					m_onMoveEnded( m_currentDirection );
				}
			}
		}
		catch
		{
			Debug.LogError( m_objectToMove.transform.localPosition + " " + m_destination );
		}

	}

	private void DoTransition( Direction direction, Vector3 destination )
	{
		if( m_objectToMove == null )
		{
			return;
		}

		m_currentDirection = direction;

		m_destination = destination;

		if( m_currentDirection == Direction.Forward )
		{
			m_currentSpeed = m_forwardSpeed;
		}
		else if( m_currentDirection == Direction.Back )
		{
			m_currentSpeed = m_backSpeed;
		}

		m_move = true;

		m_timer = Time.time;

		m_totalDistance = Vector3.Distance( m_objectToMove.transform.localPosition, m_destination );
	}
}
