/*
 * Weapon sound asset that resolves a weapon type and clip type to a clip list, then picks a random
 * clip or a clip by index through UtilsAudio. Swap sounds, melee sounds and the no-ammo sounds are
 * shared lists. All other requests go to the AudioWeaponInfo for that weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioWeapons : ScriptableObject, IAudioContainer
{
    public AudioWeaponInfo m_assaultRifle = new AudioWeaponInfo();
    public AudioWeaponInfo m_grenadeLauncher = new AudioWeaponInfo();
    public AudioWeaponInfo m_pistol = new AudioWeaponInfo();
    public AudioWeaponInfo m_shotgun = new AudioWeaponInfo();
    public AudioWeaponInfo m_uzi = new AudioWeaponInfo();
    public List<AudioClip> m_meleeAudioClips;
    public List<AudioClip> m_noAmmoAudioClips;
    public List<AudioClip> m_swapWeaponClips;

    public void Initialise()
    {
        // empty
    }
	
    /// <summary>
    /// The integer-only overload returns null whatever it is given, so weapon sounds must be
    /// requested with the typed overloads.
    /// </summary>
    public AudioClip GetRandomClip(int category)
    {
		return null;
    }
    
    public UtilsAudio.AssetTypes AudioAssetType
    {
		get { return UtilsAudio.AssetTypes.Weapon; }
	}


    public AudioClip GetRandomClip(Enums.WeaponTypes category, AudioWeaponInfo.ClipType clipType)
    {
        List<AudioClip> clips = GetClips(category, clipType);
        return UtilsAudio.GetRandomAudioClip(clips);
    }
	
    /// <summary>
    /// The index is passed as given to UtilsAudio.GetAudioClipAtIndex on the resolved list.
    /// </summary>
    public AudioClip GetClipAtIndex(Enums.WeaponTypes category, int index, AudioWeaponInfo.ClipType clipType)
    {
        List<AudioClip> clips = GetClips(category, clipType);
        return UtilsAudio.GetAudioClipAtIndex(clips, index);
    }
	
    /// <summary>
    /// Swap is checked first, so it returns the shared list for every weapon. The None and Melee
    /// weapon types also ignore clipType and return their single lists. Any other weapon type logs
    /// an error and returns null.
    /// </summary>
    public List<AudioClip> GetClips(Enums.WeaponTypes category, AudioWeaponInfo.ClipType clipType)
    {
        if (clipType == AudioWeaponInfo.ClipType.Swap)
            return m_swapWeaponClips;

        switch (category)
        {
			case Enums.WeaponTypes.Pistol:
				return m_pistol.GetClips(clipType);
				
			case Enums.WeaponTypes.Shotgun:
				return m_shotgun.GetClips(clipType);

			case Enums.WeaponTypes.Uzi:
				return m_uzi.GetClips(clipType);

			case Enums.WeaponTypes.GrenadeLauncher:
				return m_grenadeLauncher.GetClips(clipType);

			case Enums.WeaponTypes.AssaultRifle:
				return m_assaultRifle.GetClips(clipType);

			case Enums.WeaponTypes.None:
				return m_noAmmoAudioClips;

            case Enums.WeaponTypes.Melee:
                return m_meleeAudioClips;
        }
        Debug.LogError(string.Format("Weapons::GetClips failed to retrieve audio clips for type {0}.", category));
        return null;
    }
}
