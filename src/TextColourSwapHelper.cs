/*
 * Drives a TextMesh's colour, visibility and localised text for menu items. The TextMesh and
 * LocalisedText are fetched in Awake, and the setters fetch them again on demand if they are still
 * missing, so the setters work even when called before Awake.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextColourSwapHelper : MonoBehaviour
{
	public Color[] m_colours = new Color[5];
	public bool m_isMenuItemText = false;
	public Color m_manualOverrideColour;

	private TextMesh m_textMesh;
	private LocalisedText m_localisedText;

	public void SetState(UtilsMenu.States state)
	{
		if (m_textMesh == null) {
			LoadTexMesh();
		}
		
		if (m_textMesh != null) {
			// The state's integer value indexes m_colours, so the array needs an entry for every
			// state used; by default it holds five.
			m_textMesh.color = m_colours[(int)state];
		}
	}
	
	public void SetVisible(bool visible)
	{
		if (m_textMesh == null) {
			LoadTexMesh();
		}
		
		if (m_textMesh != null) {
			m_textMesh.GetComponent<Renderer>().enabled = visible;
		}
	}
	
	public string GetText()
	{
		// Unlike the setters, this method does not fetch the TextMesh, so it returns an empty
		// string before Awake.
		if (m_textMesh == null) {
			return string.Empty;
		}
		
		return m_textMesh.text;
	}

	public void SetText(string textKey)
	{
		if (m_localisedText == null) {
			LoadLocalisedText();
		}
		
		if (m_localisedText != null) {
			m_localisedText.FormatText(textKey);
		}
	}

	public void SetOverrideColour()
	{
		if (m_textMesh == null) {
			LoadTexMesh();
		}
		
		if (m_textMesh != null) {
			// set the manual override colour
			m_textMesh.color = m_manualOverrideColour;
		}
	}
	
	void Awake()
	{
		LoadTexMesh();
		LoadLocalisedText();
	}
	
	private void LoadTexMesh()
	{
		if (m_textMesh != null) {
			// exists
			return;
		}
		
		m_textMesh = GetComponent<TextMesh>();
	}

	private void LoadLocalisedText()
	{
		if (m_localisedText != null) {
			// exists
			return;
		}
		
		m_localisedText = GetComponent<LocalisedText>();
	}
}
