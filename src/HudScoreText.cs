/*
 * Listens for score events, shows the signed change in a pop-up tinted by event type, then
 * animates it: the parent text shrinks toward 60% of its start scale, the pop-up alpha fades, and
 * at or below 0.2 alpha particles play and the pop-up hides. Every event with a non-zero value
 * also rewrites all running-total texts from the level's total score. Awake registers with
 * StatsManager and OnDestroy unregisters. Update advances the State machine one step per frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// A hud component that will display and animate text for a score event.
public class HudScoreText : MonoBehaviour, IScoreListener
{
	public float		m_scaleSpeed = 1.0f;
	public float		m_alphaSpeed = 1.0f;
	public ParticleSystem m_particles = null;

	public GameObject	m_parentText = null;
	public LocalisedText m_textPopUp = null;
	public LocalisedText m_textPopUpShadow = null;
	public List<LocalisedText> m_hudScoreText = new List<LocalisedText>();

	public Color		m_positiveColour;
	public Color		m_negativeColour;

	private State m_currentState = State.None;
	private Vector3 m_initialScale	= Vector3.zero;
	private Vector3 m_toScale		= Vector3.zero;

	public void OnScoreEvent(Enums.ScoreType ID, System.Object parameter)
	{
		// The parameter must be a boxed int, and the cast throws for any other type. A zero change
		// shows nothing and leaves the total untouched.
		int value = (int)parameter;
		if (value == 0)
		{
			return;
		}

		// Positive values get an explicit plus, so 5 becomes "+5". Negatives keep their own minus,
		// so -3 stays "-3".
		string valueString = (value > 0) ? string.Format("+{0}", value) : value.ToString();

		switch (ID)
		{
            case Enums.ScoreType.Arrests:
				SetText(valueString, m_positiveColour);
				break;

            case Enums.ScoreType.CivilainsKilled:
				SetText(valueString, m_negativeColour);
				break;

            case Enums.ScoreType.Kills:
				SetText(valueString, m_positiveColour);
				break;

            case Enums.ScoreType.NoofDeaths:
				SetText(valueString, m_negativeColour);
				break;

			// Other score types skip the pop-up but still refresh the total below.
			default:
				break;
		}

		UpdateScore();
	}

	void OnDestroy()
	{
		StatsManager.UnRegisterListener(this);
	}

	void Awake()
	{
		if (m_parentText == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Text Parent game object", name);
		}
		else
		{
			SetVisible(false);

			//set up the amount to scale the text down by (we want it to be smaller at the end.)
			m_initialScale = m_parentText.transform.localScale;
			// For example, a start scale of (1,1,1) gives a target of (0.6,0.6,0.6).
			m_toScale = m_initialScale * 0.6f;
		}

		if (m_textPopUp == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Localised Text", name);
		}
		
		if(m_hudScoreText.Count == 0)
		{
			UtilsErrors.ThrowError(GetType().Name, "No hud score text items in the list.", name);
		}

		//register for the merics event messaging.
		StatsManager.RegisterListener(this);
	}

	void Start()
	{
		string score = ScoreManager.GetLevelScore(Enums.ScoreType.Total).ToString();
		foreach (LocalisedText text in m_hudScoreText)
		{
			if (text == null)
			{
				UtilsErrors.ThrowError(GetType().Name, "Invalid localised text item in the list.", name);
				continue;
			}

			text.FormatText(score);
		}
	}

	void Update()
	{
		if (m_parentText == null)
		{
			return;
		}

		if (m_currentState == State.None)
		{
			return;
		}

		if (m_currentState == State.ScaleDown)
		{
			ScaleDown();
		}
		else if (m_currentState == State.AlphaFade)
		{
			FadeAlphaColour();
		}
	}

	private void UpdateScore()
	{
		string score = ScoreManager.GetLevelScore(Enums.ScoreType.Total).ToString();
		foreach (LocalisedText text in m_hudScoreText)
		{
			if (text == null)
			{
				continue;
			}

			text.FormatText(score);
		}
	}

	/// <summary>
	/// Sets the visibility of the parent text gameobject.
	/// </summary>
	private void SetVisible(bool visible)
	{
		if (m_parentText == null)
		{
			return;
		}

		m_parentText.SetActive(visible);
	}

	/// <summary>
	/// Performs the scale animation.
	/// </summary>
	private void ScaleDown()
	{
		// While time is paused, deltaTime is zero, so the raw speed is used as the lerp factor
		// each frame to keep the animation moving.
		float speed = (Time.timeScale == 0.0f) ? m_scaleSpeed : Time.deltaTime * m_scaleSpeed;
		m_parentText.transform.localScale = Vector3.Lerp(m_parentText.transform.localScale, m_toScale, speed);

		float distance = Vector3.Distance(m_parentText.transform.localScale, m_toScale);
		// Lerp only approaches the target, so a 0.01 threshold ends the shrink and hands over to
		// the fade.
		if (distance < 0.01f)
		{
			m_currentState = State.AlphaFade;
		}
	}

	/// <summary>
	/// Performs the alpha fade animation.
	/// </summary>
	private void FadeAlphaColour()
	{
		if (m_textPopUp == null)
		{
			return;
		}
		
		Color colour = m_textPopUp.GetColour();
		float speed = (Time.timeScale == 0.0f) ? m_alphaSpeed : Time.deltaTime * m_alphaSpeed;
		colour.a = Mathf.Lerp(colour.a, 0.0f, speed);
		m_textPopUp.SetColour(colour);

		if (m_textPopUpShadow != null)
		{
			Color shadow = m_textPopUpShadow.GetColour();
			// The shadow keeps its own colour but mirrors the pop-up's alpha.
			shadow.a = colour.a;
			m_textPopUpShadow.SetColour(shadow);
		}

		// Lerping toward zero never reaches it, so the fade stops at 0.2 alpha.
		if (colour.a <= 0.2f)
		{
			if (m_particles != null)
			{
				m_particles.Play();
			}

			m_currentState = State.None;
			SetVisible(false);
		}
	}

	/// <summary>
	/// Sets the text on the screen.
	/// </summary>
	/// <param name="text">Text to display.</param>
	/// <param name="colour">Colour of the text to display.</param>
	private void SetText(string text, Color colour)
	{
		SetVisible(true);

		if (m_parentText != null)
		{
			// Resetting the scale restarts the shrink from full size, even if a previous animation
			// was midway.
			m_parentText.transform.localScale = m_initialScale;
		}
		
		if (m_textPopUp != null)
		{
			// Setting the colour replaces the alpha faded by a previous animation.
			m_textPopUp.SetColour(colour);
			m_textPopUp.FormatText(text);
		}
		
		if (m_textPopUpShadow != null)
		{
			m_textPopUpShadow.FormatText(text);
			m_textPopUpShadow.SetColour(Color.black);
		}

		m_currentState = State.ScaleDown;
	}

	private enum State
	{
		None,
		ScaleDown,
		AlphaFade
	}
}
