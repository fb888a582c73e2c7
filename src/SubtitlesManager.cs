/*
 * Shows subtitle lines raised by every SubtitlesListener in the scene, each one prefixed with the
 * speaking character's localised name and coloured per character. Awake fills the shared palette
 * and name-key map once, assigns colours in discovery order and subscribes to each listener's
 * events; OnDestroy unsubscribes. DisplayNextLine fills the next text slot and its matching shadow
 * slot, showing the background at the start of a group. HideAllLines clears everything and
 * restarts at slot 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SubtitlesManager : MonoBehaviour
{
	public UnityEngine.GameObject m_background;

	private List<SubtitlesListener> m_listeners;
	public List<DisplayText> m_textLines = new List<DisplayText>();
	public List<DisplayText> m_shadowTextLines = new List<DisplayText>();
	/// <summary>
	/// Index of the slot filled last; -1 means no line is showing, so the next line goes to slot 0.
	/// </summary>
	private int m_lineIndex = -1;

	/// <summary>
	/// Static, so the palette and name-key map are built once and shared by all instances. The
	/// Count checks in Awake stop a second instance from adding duplicate keys, which
	/// Dictionary.Add would reject by throwing.
	/// </summary>
	private static List<Color> m_characterLineColours = new List<Color>();
	private static Dictionary<SubtitlesListener.Names, string> m_nameToKeyMap = new Dictionary<SubtitlesListener.Names, string>();
	private Dictionary<SubtitlesListener.Names, Color> m_nameToColourMap = new Dictionary<SubtitlesListener.Names, Color>();

	void OnDestroy()
	{
		if (m_listeners != null) {
			foreach (var listener in m_listeners) {
				// unsubscribe
				if (listener != null) {
					listener.m_onAnimEvent -= DisplayNextLine;
					listener.m_onHideAnimEvent -= HideAllLines;
				}
			}
		}
	}

	// 0 to 255 to var 0-1
	private Color ConvertColour(float r, float g, float b)
	{
		// Example: (255, 60, 0) becomes (1, about 0.235, 0) with full alpha.
		return new Color(r / 255f, g / 255f, b / 255f, 1);
	}

	void Awake()
	{
		if (m_characterLineColours.Count == 0) {
			m_characterLineColours.Add(ConvertColour(255,255,60));

			m_characterLineColours.Add(ConvertColour(251,241,208));
			m_characterLineColours.Add(ConvertColour(88,181,255));
			m_characterLineColours.Add(ConvertColour(255,60,217));
				
			m_characterLineColours.Add(ConvertColour(221,42,42));
			m_characterLineColours.Add(ConvertColour(255,169,60));
			m_characterLineColours.Add(ConvertColour(174,168,60));
				
			m_characterLineColours.Add(ConvertColour(83,255,60));
		}

		if (m_nameToKeyMap.Count == 0) {
			m_nameToKeyMap.Add(SubtitlesListener.Names.Borland, "PLAYER_NAME_BORLAND");
			m_nameToKeyMap.Add(SubtitlesListener.Names.Chief, "PLAYER_NAME_CHIEF");
			m_nameToKeyMap.Add(SubtitlesListener.Names.Green, "PLAYER_NAME_GREEN");
			// Jo and Murphy share one localisation key, so both show the same name.
			m_nameToKeyMap.Add(SubtitlesListener.Names.Jo, "PLAYER_NAME_MURPHY");
			m_nameToKeyMap.Add(SubtitlesListener.Names.Joe, "PLAYER_NAME_HAWAIIAN_JOE");
			m_nameToKeyMap.Add(SubtitlesListener.Names.Katsuo, "PLAYER_NAME_KATSUO");
			m_nameToKeyMap.Add(SubtitlesListener.Names.Kowalski, "PLAYER_NAME_KOWALSKI");
			m_nameToKeyMap.Add(SubtitlesListener.Names.Murphy, "PLAYER_NAME_MURPHY");
			m_nameToKeyMap.Add(SubtitlesListener.Names.Williams, "PLAYER_NAME_WILLIAMS");
		}

		if (m_background == null) {
			UtilsErrors.ThrowNullRefException(GetType().Name, "Background gameObject", name);
		} else {
			m_background.SetActive(false);
		}

		for (int i=0; i<m_textLines.Count; i++) {
			if (m_textLines[i] == null) {
				Debug.LogError(string.Format("{0} - Invalid DisplayText reference at index {1} - {2}", GetType().Name, i, name));
				continue;
			}
		}

		// grab all the subtitle listeners
		m_listeners = new List<SubtitlesListener>(FindObjectsOfType<SubtitlesListener>());
		if (m_listeners.Count == 0) {
			Debug.LogError(string.Format("{0} - Failed to find Subtitle listeners - {1}", GetType().Name, name));
		}

		foreach (var listener in m_listeners) {
			if (m_characterLineColours.Count > 0) {
				// The colour index is the number of names already coloured, and it falls back to
				// the first colour once the palette's eight entries are used: the ninth distinct
				// name gets index 0.
				int colourIndex = m_nameToColourMap.Count;
				if (colourIndex >= m_characterLineColours.Count) {
					colourIndex = 0;
				}
				// Listeners sharing one character name share the colour of the first one found.
				if (!m_nameToColourMap.ContainsKey(listener.m_characterName)) {
					m_nameToColourMap.Add(listener.m_characterName, m_characterLineColours[colourIndex]);
				}
			}
			listener.m_onAnimEvent += DisplayNextLine;
			listener.m_onHideAnimEvent += HideAllLines;
		}
	}

	private void HideAllLines()
	{
		if (!UtilsAudio.EnabledSubtitles) {
			return;
		}
		
		foreach (var line in m_textLines) {
			if (line == null) {
				continue;
			}
			
			line.HideText();
		}

		foreach (var line in m_shadowTextLines) {
			if (line == null) {
				continue;
			}
			line.HideText();
		}

		if (m_background != null) {
			m_background.SetActive(false);
		}

		// The next line after a hide starts a new group at index 0.
		m_lineIndex = -1;
	}

	void DisplayNextLine(string key, SubtitlesListener.Names characterName)
	{
		if (!UtilsAudio.EnabledSubtitles) {
			return;
		}
		
		DisplayText shadow;
		DisplayText line = GetNextLine(out shadow);
		if (line == null) {
			return;
		}
		
		// Index 0 is reached both after a hide and when the slots wrap around, so the background
		// is switched on in either case.
		if (m_lineIndex == 0) {
			// the first line of a group has appeared
			if (m_background != null) {
				m_background.SetActive(true);
			}
		}
		
		if (m_nameToColourMap.ContainsKey(characterName)) {
			line.SetColour(m_nameToColourMap[characterName]);
		}

		string nameString;
		if (m_nameToKeyMap.ContainsKey(characterName)) {
			nameString = LocalisationManager.GetText(m_nameToKeyMap[characterName]);
		} else {
			// Names without a key fall back to the name of the enum member.
			nameString = characterName.ToString();
		}

		string character = string.Format("{0}:  ", nameString);
		line.SetText(key, character);
		line.ShowText();
		
		if (shadow != null) {
			shadow.SetText(key, character);
			shadow.ShowText();
		}
	}
	
	DisplayText GetNextLine(out DisplayText shadow)
	{
		shadow = null;
		
		if (m_textLines.Count == 0) {
			return null;
		}
		
		int nextIndex = m_lineIndex + 1;
		// Example: with three slots and index 2, the next line goes to slot 0.
		if (nextIndex >= m_textLines.Count) {
			// wrap around back to 0
			nextIndex = 0;
		}
		
		// Null slots are skipped forward only. If every slot from nextIndex onward is null, no
		// line is returned and the index stays unchanged.
		for (int i=nextIndex; i<m_textLines.Count; i++) {
			if (m_textLines[i] == null) {
				continue;
			}
			
			m_lineIndex = i;
			
			// A shadow is used only when the shadow list has an entry at the same index, and that
			// entry may itself be null.
			if (i < m_shadowTextLines.Count) {
				shadow = m_shadowTextLines[i];
			}
			
			return m_textLines[i];
		}
		
		return null;
	}
}
