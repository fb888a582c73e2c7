using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LocalisedText:MonoBehaviour 
{
	// To build up size of control, use m_boundsWidth & m_boundsHeight
	public float m_boundsWidth = 1;
	public float m_boundsHeight = 1;

	public bool m_wrapText = false;
	public float m_wrapScaleWidth;
	
	public string m_key;
	public TextCase m_textCase = TextCase.Original;

	private TextMesh m_textMesh;
	private Renderer m_textRenderer;
	private Vector3 m_initialScale;

	public enum TextCase
	{
		Original,
		UpperCase,
		LowerCase
	}

	/// <summary>
	/// Gets or sets the text id. This is not the actual text displayed but the key used to obtain it.
	/// </summary>
	public string TextID
	{
		get 
		{
			return m_key;
		}
		set
		{
			m_key = value;
		}
	}

	/// <summary>
	/// Makes the text visible or not.
	/// </summary>
	public void SetVisibility(bool visible)
	{
		if(m_textMesh == null)
		{
			return;
		}
		
		if(!ValidTextRenderer())
		{
			return;
		}

		m_textRenderer.enabled = visible;
	}

	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <param name="colour">Colour.</param>
	public void SetColour(Color colour)
	{
		if(m_textMesh == null)
		{
			return;
		}

		m_textMesh.color = colour;
	}

	/// <summary>
	/// Gets the colour.
	/// </summary>
	/// <returns>The colour.</returns>
	public Color GetColour()
	{
		if(m_textMesh == null)
		{
			return Color.black;
		}

		return m_textMesh.color;
	}

	/// <summary>
	/// Formats the text.
	/// </summary>
	public void FormatText()
	{
		if(!HasValidRenderer())
		{
			return;
		}

		FormatText(m_textMesh.text);
	}

	/// <summary>
	/// Formats the text and then adds the specified number on the end.
	/// </summary>
	/// <param name="number">Number.</param>
	public void FormatText(int number)
	{
		if(!HasValidRenderer())
		{
			return;
		}

		// With no key set, the mesh's current text is used as the lookup key instead.
		if(string.IsNullOrEmpty(TextID))
		{
			FormatText(m_textMesh.text, number);
		}
		else
		{
			FormatText(TextID, number);
		}
	}

	/// <summary>
	/// Formats the text at the back of the string so that it is number.
	/// </summary>
	/// <param name="newText">New text.</param>
	/// <param name="number">Number.</param>
	public void FormatText(string newText, int number)
	{
		if(!HasValidRenderer())
		{
			return;
		}

		// The key is looked up, so a null result leaves the current text unchanged rather than
		// clearing it.
		string text = LocalisationManager.GetText(newText);
		if(text == null)
		{
			return;
		}

		// The number placeholder is swapped in only when the translated text contains it;
		// otherwise the number is dropped.
		if(text.Contains(UtilsText.m_number))
		{
			text = text.Replace(UtilsText.m_number, number.ToString());
		}

		SetText(text);
	}

	/// <summary>
	/// Formats the text.
	/// </summary>
	/// <param name="newText">New text.</param>
	public void FormatText(string newText)
	{
		if(!HasValidRenderer())
		{
			return;
		}

		string text = LocalisationManager.GetText(newText);
		SetText(text);
	}

	/// <summary>
	/// Formats the text.
	/// </summary>
	/// <param name="newText">New text.</param>
	/// <param name="prefix">Prefix.</param>
	public void FormatText(string newText, string prefix)
	{
		if(!HasValidRenderer())
		{
			return;
		}

		if(string.IsNullOrEmpty(prefix))
		{
			FormatText(newText);
			return;
		}

		// The prefix is not translated; only the key after it is looked up.
		string text = string.Format("{0}{1}", prefix, LocalisationManager.GetText(newText));
		SetText(text);
	}

	/// <summary>
	/// Sets the key as text.
	/// </summary>
	public void SetKeyAsText()
	{
		if(!HasValidRenderer())
		{
			return;
		}

		// Falls back to the mesh's authored text when no key is set, and keeps it as the key from
		// then on.
		if(string.IsNullOrEmpty(m_key) &&
		   m_textMesh != null)
		{
			m_key = m_textMesh.text;
		}

		SetText(m_key);
	}

	/// <summary>
	/// Resets back to the initial scale.
	/// </summary>
	public void ResetToInitialScale()
	{
		transform.localScale = m_initialScale;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Captured before any formatting rescales the text, so ResetToInitialScale restores the
		// authored scale.
		m_initialScale = transform.localScale;
		LoadTextMesh();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		if(m_textMesh == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Text Mesh", name);
			return;
		}

		// Formatting here uses the mesh's current text as the key, since it overloads without a
		// key argument.
		FormatText();
		ValidTextRenderer();
	}

	/// <summary>
	/// Validates the text renderer.
	/// </summary>
	/// <returns><c>true</c>, if text renderer was validated, <c>false</c> otherwise.</returns>
	private bool ValidTextRenderer()
	{
		if(m_textMesh == null)
		{
			return false;
		}

		if(m_textRenderer != null)
		{
			return true;
		}

		// There should always be a renderer to enable/disable.
		m_textRenderer = m_textMesh.GetComponent<Renderer>();
		return (m_textRenderer != null);
	}

	/// <summary>
	/// Loads the text mesh.
	/// </summary>
	private void LoadTextMesh()
	{
		if (m_textMesh != null)
		{
			return;
		}

		m_textMesh = GetComponent<TextMesh>();
	}
	
	/// <summary>
	/// Determines if the object has a valid renderer so we do not confuse users into 
	/// thinking it's a bug when the object does have a text mesh.
	/// </summary>
	/// <returns><c>true</c>, if has valid renderer was validated, <c>false</c> otherwise.</returns>
	private bool HasValidRenderer()
	{
		// Reloads lazily so formatting works even if called before Awake.
		if (m_textMesh == null)
		{
			LoadTextMesh();
		}

		return m_textMesh == null
			? false
			: m_textMesh.GetComponent<Renderer>() != null;
	}

	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="text">Text.</param>
	private void SetText(string text)
	{
		// Empty or null text never replaces what is shown, so a failed lookup keeps the old text.
		if(string.IsNullOrEmpty(text))
		{
			return;
		}

		if(m_textMesh == null)
		{
			return;
		}

		// Calculate case.
		switch(m_textCase)
		{
		case TextCase.LowerCase:
			{
				text = text.ToLower();
			}
			break;
		case TextCase.UpperCase:
			{
				text = text.ToUpper();
			}
			break;
		default:
			{
			}
			break;
		}

		// Assign text.
		m_textMesh.text = text;

		// Case is applied before fitting, because upper case can change the measured width.
		if(m_wrapText)
		{
			UtilsText.WrapText(m_textMesh, m_boundsWidth, m_boundsHeight, m_wrapScaleWidth);
		}
		else
		{
			UtilsText.ScaleTextToFit(m_textMesh, m_boundsWidth, m_boundsHeight);
		}
	}
}
