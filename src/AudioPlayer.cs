/*
 * Stores the player's sound clips as an asset and returns a clip for a given gender and sound
 * category. AudioPlayer.GetClips picks a list: the two melee categories come from shared lists
 * whatever the gender, and every other category goes to the GenderPlayerAudio for that gender. The
 * random pick is made by UtilsAudio.GetRandomAudioClip on the chosen list. The integer overloads
 * cast the number straight to Category, and the overload that takes only an integer always uses
 * the male set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AudioPlayer : ScriptableObject, IAudioContainer
{
    /// <summary>
    /// The integer overloads cast to this enum, so the member order defines the numbers callers
    /// pass: 0 is Death, 3 is Grunt and 7 is FootstepsWalkCarpet. Reordering the members changes
    /// which sound an existing number selects.
    /// </summary>
    public enum Category
    {
        Death,
        MeleeSwing,
        HitByMeleeAttack,
        Grunt,
        FootstepsRunConcrete,
        FootstepsWalkConcrete,
        FootstepsRunCarpet,
        FootstepsWalkCarpet,
    }

    public GenderPlayerAudio m_femaleAudio = new GenderPlayerAudio();
    public GenderPlayerAudio m_maleAudio = new GenderPlayerAudio();
		
    public List<AudioClip> m_meleeSwingAudioClips;
	public List<AudioClip> m_hitByMeleeAudioClips;
	
    public void Initialise()
    {
        // empty
    }
	
	/// <summary>
	/// Gender is fixed to male here. For example, GetRandomClip(3) resolves to Category.Grunt in
	/// m_maleAudio.
	/// </summary>
	public AudioClip GetRandomClip(int category)
    {
		return GetRandomClip(Enums.Gender.Male, (AudioPlayer.Category)category);
    }

    public UtilsAudio.AssetTypes AudioAssetType
    {
		get { return UtilsAudio.AssetTypes.Player; }
	}
	
    public AudioClip GetRandomClip(Enums.Gender gender, int category)
    {
        return GetRandomClip(gender, (AudioPlayer.Category)category);
    }

    public AudioClip GetRandomClip(Enums.Gender gender, AudioPlayer.Category category)
    {
        List<AudioClip> clips = GetClips(gender, category);
        return UtilsAudio.GetRandomAudioClip(clips);
    }
	
    /// <summary>
    /// The melee checks come before the gender branch because GenderPlayerAudio has no case for
    /// MeleeSwing or HitByMeleeAttack and would log an error and return null for them.
    /// </summary>
    public List<AudioClip> GetClips(Enums.Gender gender, AudioPlayer.Category category)
    {
        if (category == Category.HitByMeleeAttack)
            return m_hitByMeleeAudioClips;
        if (category == Category.MeleeSwing)
            return m_meleeSwingAudioClips;
        if (gender == Enums.Gender.Female)
            return m_femaleAudio.GetClips(category);
        else
            return m_maleAudio.GetClips(category);
    }
}

[Serializable]
public class GenderPlayerAudio
{
    public List<AudioClip> m_deathAudioClips;
    public List<AudioClip> m_footstepsRunConcreteAudioClips;
    public List<AudioClip> m_footstepsWalkConcreteAudioClips;
    public List<AudioClip> m_footstepsRunCarpetAudioClips;
    public List<AudioClip> m_footstepsWalkCarpetAudioClips;
    public List<AudioClip> m_gruntAudioClips;

    /// <summary>
    /// Only the six gender-specific categories are mapped. Any other value falls past the switch,
    /// logs an error and yields null.
    /// </summary>
    public List<AudioClip> GetClips(AudioPlayer.Category category)
    {
        switch (category)
        {
            case AudioPlayer.Category.Death:
                return m_deathAudioClips;
                
			case AudioPlayer.Category.FootstepsRunCarpet:
                return m_footstepsRunCarpetAudioClips;
				
            case AudioPlayer.Category.FootstepsRunConcrete:
                return m_footstepsRunConcreteAudioClips;

            case AudioPlayer.Category.FootstepsWalkCarpet:
                return m_footstepsWalkCarpetAudioClips;
				
            case AudioPlayer.Category.FootstepsWalkConcrete:
                return m_footstepsWalkConcreteAudioClips;

            case AudioPlayer.Category.Grunt:
                return m_gruntAudioClips;
        }
        Debug.LogError(string.Format("GenderPlayerAudio::GetClips failed to retrieve audio clips for type {0}.", category));
        return null;
    }
}
