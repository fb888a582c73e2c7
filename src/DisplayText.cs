using UnityEngine;

/// <summary>
/// Base class for text to be displayed in game for different actions.
/// </summary>
public class DisplayText : MonoBehaviour
{
	public delegate void OnTextHidden();

	public bool	m_hideOnAwake		  = true; //true to hide the text when the game starts
	public bool	m_showTextOnEnabled = false; //true to show the text when the gameobject is enabled
	public float m_timeVisible				= 2.0f;	//amount of time to show the text for
	public LocalisedText[] m_localisedText;		//localised text that is to be displayed

	private bool	m_enabled			= false;	//true when this gameobject is to process update
	private float m_timer				= 0.0f;	//when the text is shown, how much time has passed
	private AudioSource	m_audioSource	= null;	//audio source to play audio when the text is shown
	private ScaleUpDown m_scaleUpDown	= null;	//effect to apply when the text becomes visible

	public event OnTextHidden m_onTextHidden;	//event for when the text has finished being visible

	/// <summary>
	/// Shows the display text for the amount of time set on the gameobject
	/// </summary>
	public virtual void ShowText()
	{
		m_enabled = true;
		// m_timer holds the Time.time when the text was shown. With m_timeVisible 2.0 and a show
		// at 10.0, UpdateText hides it on the first frame at or after 12.0. Time.time stops
		// advancing while timeScale is 0.
		m_timer = Time.time;
		SetVisibility(true);
		
		//if the options are set to play sound fx
		if (UtilsAudio.EnabledSoundFX && m_audioSource != null)
		{
			//play the associated audio
			m_audioSource.Play();
		}
	}

	/// <summary>
	/// Hides the text.
	/// </summary>
	public virtual void HideText()
	{
		// m_enabled is left set, so UpdateText still hides again and raises m_onTextHidden when
		// the shown time ends.
		SetVisibility(false);
	}

	public void SetText(string text)
	{
		SetText(text, null);
	}

	/// <summary>
	/// Sets the colour of the text for this object.
	/// </summary>
	/// <param name="colour">colour value.</param>
	public void SetColour(Color colour)
	{
		if (m_localisedText == null)
		{
			return;
		}

		foreach (LocalisedText text in m_localisedText)
		{
			if (text == null)
			{
				continue;
			}

			text.SetColour(colour);
		}
	}

	/// <summary>
	/// Sets the text to be shown when the objects are enabled.
	/// This function will update all the localised text components with the text.
	/// </summary>
	/// <param name="text">Key for the text to be localised.</param>
	/// <param name="prefix">Localised prefix for the text.</param>
	public void SetText(string text, string prefix)
	{
		if (m_localisedText == null || m_localisedText.Length == 0)
		{
			return;
		}

		// An empty prefix is treated the same as no prefix.
		bool usePrefix = !string.IsNullOrEmpty(prefix);

		foreach (LocalisedText localisedText in m_localisedText)
		{
			// A null text leaves every element unchanged.
			if (text == null || localisedText == null)
			{
				continue;
			}

			if (usePrefix)
			{
				localisedText.FormatText(text, prefix);
			}
			else
			{
				localisedText.FormatText(text);
			}
		}
	}

	/// <summary>
	/// Initialises this gameobject on startup.
	/// This function will get additional components that are attached to the gameobject and check
	/// that there are localised text items to display.
	/// </summary>
	protected void InitialiseOnStart()
	{
		m_audioSource = GetComponent<AudioSource>();

		if (m_localisedText == null || m_localisedText.Length == 0)
		{
			//make sure we have items to display
			UtilsErrors.ThrowNullRefException(GetType().Name, "Localised Text", name);
		}
		
		// Hiding happens before any deactivation, so the text is already hidden when the object is
		// next enabled.
		if (m_hideOnAwake)
		{
			//hide the items from display initially
			SetVisibility(false);
		}
		
		if (m_showTextOnEnabled)
		{
			//hide until the object is enabled.
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Performs the update on the text as it is visible.
	/// </summary>
	protected void UpdateText()
	{
		//if the text shouldn't be visible then do nothing
		if (!m_enabled)
		{
			return;
		}

		//how much time has passed since the text was shown.
		float timeElapsed = (Time.time - m_timer);
		if (timeElapsed >= m_timeVisible)
		{
			//hide the text now if it has passed the time for being shown.
			SetVisibility(false);

			//no longer process on update
			m_enabled = false;

			//inform implementing classes that the text has finished being visible.
			if (m_onTextHidden != null)
			{
				m_onTextHidden();
			}
		}
	}

	/// <summary>
	/// Sets the visibility of the display text objects.
	/// </summary>
	protected virtual void SetVisibility(bool visible)
	{
		// With no text items, the scale effect is not toggled either.
		if (m_localisedText == null || m_localisedText.Length == 0)
		{
			return;
		}

		//If there is a scale component on the gameobject, enable/disable
		if (m_scaleUpDown != null)
		{
			m_scaleUpDown.enabled = visible;
		}

		foreach (LocalisedText text in m_localisedText)
		{
			if (text == null)
			{
				continue;
			}

			//update all the easy text objects
			text.SetVisibility(visible);
		}
	}

	void OnEnable()
	{
		//should the text show when the object is enabled
		if (!m_showTextOnEnabled)
		{
			return;
		}

		// On the first enable, OnEnable runs before Start, so the audio source has not been
		// fetched yet and no sound plays.
		ShowText();
	}

	void Start()
	{
		// Fetched before InitialiseOnStart so that its SetVisibility call can toggle the effect.
		m_scaleUpDown = GetComponent<ScaleUpDown>();

		InitialiseOnStart();
	}

	void Update()
	{
		UpdateText();
	}
}
