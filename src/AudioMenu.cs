/*
 * Serves menu sounds from serialized fields of a ScriptableObject: Hover and Selected each draw
 * from a list of clips, and four brief-screen and popup events each have a single clip. The
 * int-based interface call is cast to Enums.MenuItemAudioType and routed to the typed
 * GetRandomClip. That method returns a single-clip field directly and otherwise picks from
 * GetClips' list. Initialise does nothing, because no lookup table is built.
 */
using System.Collections.Generic;


/// <summary>
/// Cataloges all the audio clips for the Menus 
/// </summary>
public class AudioMenu
	: UnityEngine.ScriptableObject, IAudioContainer
{
	public List<UnityEngine.AudioClip> m_hoverAudioClips;

	public List<UnityEngine.AudioClip> m_selectedAudioClips;

	public UnityEngine.AudioClip m_briefScreenStartClip;

	public UnityEngine.AudioClip m_briefScreenEndClip;

	public UnityEngine.AudioClip m_popupBoxOpenClip;

	public UnityEngine.AudioClip m_popupBoxCloseClip;

	public void Initialise()
	{

	}

	public UnityEngine.AudioClip GetRandomClip(int category)
	{
		return GetRandomClip((Enums.MenuItemAudioType)category);
	}
	public UtilsAudio.AssetTypes AudioAssetType
	{
		get { return UtilsAudio.AssetTypes.Menu; }
	}

	/// <summary>
	/// The four single-clip types return their field as is, which is null if unassigned; every
	/// other type falls through to the list lookup.
	/// </summary>
	public UnityEngine.AudioClip GetRandomClip(Enums.MenuItemAudioType category)
	{
		switch(category)
		{
			case Enums.MenuItemAudioType.BriefScreenClose:
				return m_briefScreenEndClip;
			case Enums.MenuItemAudioType.BriefScreenOpen:
				return m_briefScreenStartClip;
			case Enums.MenuItemAudioType.PopupBoxOpen:
				return m_popupBoxOpenClip;
			case Enums.MenuItemAudioType.PopupBoxClose:
				return m_popupBoxCloseClip;
		}

		List<UnityEngine.AudioClip> clips = GetClips(category);
		return UtilsAudio.GetRandomAudioClip(clips);
	}

	/// <summary>
	/// Only Hover and Selected have lists, so the single-clip types log an error here and pass null
	/// on.
	/// </summary>
	public UnityEngine.AudioClip GetClipAtIndex(Enums.MenuItemAudioType category, int index)
	{
		List<UnityEngine.AudioClip> clips = GetClips(category);
		return UtilsAudio.GetAudioClipAtIndex(clips, index);
	}

	public List<UnityEngine.AudioClip> GetClips(Enums.MenuItemAudioType category)
	{
		switch(category)
		{
		case Enums.MenuItemAudioType.Hover:
			return m_hoverAudioClips;
		case Enums.MenuItemAudioType.Selected:
			return m_selectedAudioClips;
		}

		// Any type other than Hover or Selected reaches this point, logs the type and returns
		// null.
		UnityEngine.Debug.LogError(string.Format("Menu::GetClips failed to retrieve audio clips for type {0}.", category));
		return null;
	}
}
