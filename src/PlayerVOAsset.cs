/*
 * Holds voice-over clips for each character. PlayerVOInfo keeps one clip list per voice category
 * and a dictionary from Enums.TypePlayerVO to those lists. PlayerVOAsset holds one PlayerVOInfo
 * per character. GetRandomClip(category, playerName) picks the character's info by name, then
 * looks up the category's list and hands it to UtilsAudio.GetRandomAudioClip.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so the clip lists are stored inside the asset that holds them.
/// </summary>
[System.Serializable]
public class PlayerVOInfo
{
    public List<AudioClip> m_mainMenuClips = new List<AudioClip>();

    public List<AudioClip> m_outOfAmmoClips = new List<AudioClip>();

    public List<AudioClip> m_changeCopClips = new List<AudioClip>();

    public List<AudioClip> m_copDeadClips = new List<AudioClip>();

    public List<AudioClip> m_levelStartClips = new List<AudioClip>();

    public List<AudioClip> m_objectiveCompletedClips = new List<AudioClip>();

    public List<AudioClip> m_arrestMadeClips = new List<AudioClip>();

    public List<AudioClip> m_doubleKillClips = new List<AudioClip>();

    public List<AudioClip> m_tripleKillClips = new List<AudioClip>();

    public List<AudioClip> m_multiKillClips = new List<AudioClip>();

    public List<AudioClip> m_painClips = new List<AudioClip>();

    public List<AudioClip> m_onAIMoveToTarget = new List<AudioClip>();

    public List<AudioClip> m_underFireClips = new List<AudioClip>();

    public List<AudioClip> m_deathClips = new List<AudioClip>();

    /// <summary>
    /// The dictionary holds the same list objects as the fields, not copies, so clips added to a
    /// field's list are seen through a lookup.
    /// </summary>
    private Dictionary<Enums.TypePlayerVO, List<AudioClip>> m_audioClips = new Dictionary<Enums.TypePlayerVO, List<AudioClip>>();

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each category may be added only once. A
    /// category that is not added here makes GetClips return null.
    /// </summary>
    public PlayerVOInfo()
    {
        m_audioClips.Add(Enums.TypePlayerVO.ArrestedMade, m_arrestMadeClips);
        m_audioClips.Add(Enums.TypePlayerVO.ChangeCop, m_changeCopClips);
        m_audioClips.Add(Enums.TypePlayerVO.CopDead, m_copDeadClips);
        m_audioClips.Add(Enums.TypePlayerVO.DoubleKill, m_doubleKillClips);
        m_audioClips.Add(Enums.TypePlayerVO.LevelStart, m_levelStartClips);
        m_audioClips.Add(Enums.TypePlayerVO.MultiKill, m_multiKillClips);
        m_audioClips.Add(Enums.TypePlayerVO.ObjectiveCompleted, m_objectiveCompletedClips);
        m_audioClips.Add(Enums.TypePlayerVO.OutOfAmmo, m_outOfAmmoClips);
        m_audioClips.Add(Enums.TypePlayerVO.TrippleKill, m_tripleKillClips);
        m_audioClips.Add(Enums.TypePlayerVO.Pain, m_painClips);
        m_audioClips.Add(Enums.TypePlayerVO.AIMoveToTarget, m_onAIMoveToTarget);
        m_audioClips.Add(Enums.TypePlayerVO.MainMenuSelection, m_mainMenuClips);
        m_audioClips.Add(Enums.TypePlayerVO.UnderFire, m_underFireClips);
        m_audioClips.Add(Enums.TypePlayerVO.Death, m_deathClips);
    }

    public AudioClip GetRandomClip(Enums.TypePlayerVO category)
    {
        List<AudioClip> retList = GetClips(category);

        return UtilsAudio.GetRandomAudioClip(retList);
    }

    /// <summary>
    /// Returns null for a missing category, where the indexer would throw.
    /// </summary>
    private List<AudioClip> GetClips(Enums.TypePlayerVO category)
    {
        if (!m_audioClips.ContainsKey(category))
        {
            return null;
        }

        return m_audioClips[category];
    }
}

public class PlayerVOAsset : ScriptableObject, IAudioContainer
{
    public PlayerVOInfo m_borland = new PlayerVOInfo();

    public PlayerVOInfo m_green = new PlayerVOInfo();

    public PlayerVOInfo m_katsuo = new PlayerVOInfo();

    public PlayerVOInfo m_kowalski = new PlayerVOInfo();

    public PlayerVOInfo m_murphy = new PlayerVOInfo();

    public PlayerVOInfo m_williams = new PlayerVOInfo();

    public void Initialise()
    {

    }

    /// <summary>
    /// Tells users of IAudioContainer that this container holds PlayerVO clips.
    /// </summary>
    public UtilsAudio.AssetTypes AudioAssetType
    {
        get { return UtilsAudio.AssetTypes.PlayerVO; }
    }

    public AudioClip GetRandomClip(int category)
    {
        return null;
    }

    /// <summary>
    /// Names are checked in a fixed order with UtilsText.CompareStrings, and the first match wins.
    /// For example, "Murphy" leads to m_murphy.GetRandomClip(category).
    /// </summary>
    public AudioClip GetRandomClip(Enums.TypePlayerVO category, string playerName)
    {
        if (UtilsText.CompareStrings(playerName, "Williams")) return m_williams.GetRandomClip(category);
        if (UtilsText.CompareStrings(playerName, "Borland")) return m_borland.GetRandomClip(category);
        if (UtilsText.CompareStrings(playerName, "Kowalski")) return m_kowalski.GetRandomClip(category);
        if (UtilsText.CompareStrings(playerName, "Murphy")) return m_murphy.GetRandomClip(category);
        if (UtilsText.CompareStrings(playerName, "Green")) return m_green.GetRandomClip(category);
        if (UtilsText.CompareStrings(playerName, "Katsuo")) return m_katsuo.GetRandomClip(category);

        // Reached only when no name matched, and the caller then gets null.
        Debug.LogError(GetType().Name + " - Error retrieving VO for player: " + playerName);

        return null;
    }
}
