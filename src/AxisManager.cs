/*
 * Turns one raw input axis into edge-aware states by reading it once per Update and comparing the
 * new value with the last value and the current state. Readings at or above 0.9 count as fully
 * positive and readings within ±0.2 as the dead zone. The Is* queries only report the state left
 * by the most recent Update, so Update must run each frame before they are read.
 */
using UnityEngine;

public class AxisManager
{
#region Member Data
/// <summary>
/// Both ends are inclusive, so a reading of exactly -0.2 or 0.2 is still neutral.
/// </summary>
public static readonly float m_deadZone = 0.2f;
public static readonly float m_maxPositive = 0.9f;
public static readonly float m_maxNegative = -0.9f;

private string				m_name;
/// <summary>
/// Starts at 0, so the first Update behaves as if the axis had been resting in the dead zone.
/// </summary>
private float				m_previousValue;
private float				m_currentValue;

enum State
{
	Neutral,
	PositiveUp,
	Positive,
	PositiveDown,
	NegativeUp,
	Negative,
	NegativeDown,
}

private State				m_currentState = State.Neutral;
#endregion

public AxisManager( string name )
{
	SetManagedAxisName( name );
}

public static bool IsInDeadZone( float axisValue )
{
	return ( axisValue >= -m_deadZone && axisValue <= m_deadZone );
}

public void SetManagedAxisName( string strNewName )
{
	m_name = strNewName;
	if ( string.IsNullOrEmpty( m_name ) )
	{
		UtilsErrors.ThrowError( GetType().Name, "Invalid axis name.", "" );
	}
}

public bool IsPositiveUp()
{
	return ( m_currentState == State.PositiveUp );
}

public bool IsPositive()
{
	return ( m_currentState == State.Positive );
}

public bool IsPositiveDown()
{
	return ( m_currentState == State.PositiveDown );
}

public bool IsNegativeUp()
{
	return ( m_currentState == State.NegativeUp );
}

public bool IsNegative()
{
	return ( m_currentState == State.Negative );
}

public bool IsNegativeDown()
{
	return ( m_currentState == State.NegativeDown );
}

public void Update()
{
	m_currentValue = UnityEngine.Input.GetAxisRaw( m_name );

	State previousState = m_currentState;

	// Crossing 0.9 from below gives one PositiveDown frame, then Positive for as long as the
	// reading stays at or above 0.9.
	if ( m_currentValue >= m_maxPositive )
	{
		if ( m_previousValue < m_maxPositive )
		{
			m_currentState = State.PositiveDown;
		}
		else
		{
			m_currentState = State.Positive;
		}
	}
	else if ( IsInDeadZone( m_currentValue ) )
	{
		// Leaving Positive or Negative for the dead zone gives one Up frame. Any other state is
		// kept for this frame, and the next dead-zone reading resets it to Neutral.
		if ( !IsInDeadZone( m_previousValue ) )
		{
			if ( m_currentState == State.Positive )
			{
				m_currentState = State.PositiveUp;
			}
			else if ( m_currentState == State.Negative )
			{
				m_currentState = State.NegativeUp;
			}
		}
		else
		{
			m_currentState = State.Neutral;
		}
	}
	else if ( m_previousValue > -m_deadZone && -m_deadZone > m_currentValue )
	{
		m_currentState = State.NegativeDown;
	}
	else if ( previousState == State.Neutral && m_currentValue < -m_deadZone )
	{
		m_currentState = State.NegativeDown;
	}
	else if ( m_currentValue < -m_deadZone )
	{
		m_currentState = State.Negative;
	}
	else if ( m_currentValue > m_deadZone )
	{
		m_currentState = State.Positive;
	}

	// Jumping straight from Positive to the negative side reports PositiveUp first. With previous
	// 0.95 and current -0.5, the branch above picks NegativeDown and this replaces it; the next
	// frame at -0.5 becomes Negative.
	if ( previousState == State.Positive && ( m_currentState == State.Negative || m_currentState == State.NegativeDown ) )
	{
		m_currentState = State.PositiveUp;
	}

	m_previousValue = m_currentValue;
}
}
