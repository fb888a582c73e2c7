/*
 * Holds one weapon's clip lists and maps a ClipType to the matching list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioWeaponInfo {
	
	public enum ClipType
	{
		Fire,
		FireEnd,
		Reload,
		Swap,
		OutOfAmmoLastShot
	}

	public List<AudioClip> m_fireClips;
	public List<AudioClip> m_fireEndClips;	// Last shotgun shell and emptying of a magazine
	public List<AudioClip> m_reloadClips;
	public List<AudioClip> m_outOfAmmoLastShotClips;

	/// <summary>
	/// Swap has no case here, so asking for it logs an error and returns null.
	/// AudioWeapons.GetClips handles Swap before it reaches this method.
	/// </summary>
	public List<AudioClip> GetClips(AudioWeaponInfo.ClipType clipType)
	{
		switch (clipType)
		{
			case AudioWeaponInfo.ClipType.Fire:
				return m_fireClips;
			case AudioWeaponInfo.ClipType.FireEnd:
				return m_fireEndClips;
			case AudioWeaponInfo.ClipType.Reload:
				return m_reloadClips;
			case AudioWeaponInfo.ClipType.OutOfAmmoLastShot:
				return m_outOfAmmoLastShotClips;
		}
		
		Debug.LogError(string.Format("AudioWeaponInfo::GetClips failed to retrieve audio clips for type {0}.", clipType));
		return null;
	}
}
