using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Class containing static references to all the audio assets
/// </summary>
public static class UtilsAudio
{
    /// <summary>
    /// These flags are read at call time, so clearing EnabledSoundFX stops new clips in
    /// PlaySingleClip but leaves ones already playing untouched.
    /// </summary>
    public static bool EnabledMusic = true;
    public static bool EnabledSoundFX = true;
    public static bool EnabledSubtitles = false;
    
    //==================================================

    // Enum used to get reference to the correct audio container
    public enum AssetTypes
    {
        Destructibles,
        Materials,
        Weapon,
        Player,
        Menu,
        Objects,
        Effects,
        PlayerVO,
        EnemyVO,
        Music,
        CivilianVO,
    }

    /// <summary>
    /// Categories of the Objects asset's one-off clips, each equal to the Enums.GameObjectType
    /// that AudioObjectsAsset.GetRandomClip reads the int as.
    /// </summary>
    public enum ObjectFXTypes
    {
        SelectAILocation = (int)Enums.GameObjectType.Player_AI_Indicator,
    }
    
    // Dictionary of all the audio container assets
    private static Dictionary<AssetTypes, IAudioContainer> m_audioAssets = new Dictionary<AssetTypes, IAudioContainer>();

    // Container with all the audio prefabs used to play audio in the world
    private static AudioPrefabAsset m_audioPrefabAsset;
    
    //==================================================

    private static readonly Stopwatch sm_cStopwatchWholeFunction = new Stopwatch();
    
    //==================================================
    
    /// <summary>
    /// Static constructor. Load all the audio from scene
    /// </summary>
    static UtilsAudio()
    {
        // Reset before Start so the logged time covers only this constructor, even if the
        // stopwatch had run before.
        sm_cStopwatchWholeFunction.Reset();
        sm_cStopwatchWholeFunction.Start();

        OnScreenLog.Add("Start of UtilsAudio.UtilsAudio()");

        string soundPath = "Audio";

        // Get a reference to the prefab containing our audio game objects
        if (m_audioPrefabAsset == null)
        {
            // Builds a path such as "Audio/AudioPrefabAsset"; the folder name is repeated as the
            // asset name prefix.
            string objectName = soundPath + "/" + soundPath + "PrefabAsset";

            // The prefab asset arrives later through this callback, so until it fires
            // m_audioPrefabAsset is null and PlaySingleClip plays nothing.
            ResourceLoadManager.RequestAsyncResource(objectName,
                delegate(UnityEngine.Object LoadedResource)
                {
                    // A direct cast throws if the loaded object is some other type, so the null
                    // check below only catches a null resource.
                    m_audioPrefabAsset = (AudioPrefabAsset)LoadedResource;

                    if (m_audioPrefabAsset == null)
                    {
                        Debug.LogError("Failed to load audio asset container called " + objectName);
                    }
                }
            );
        }
        
        // Setup each of our audio containers (if they haven't already been setup)
        if (m_audioAssets.Count == 0)
        {
            // One container is requested per enum value, so adding an AssetTypes entry also needs
            // an asset with the matching name or an error is logged at startup.
            foreach (AssetTypes type in Enum.GetValues(typeof(AssetTypes)))
            {
                // For example, Music gives "Audio/AudioMusicContainer".
                string assetName = soundPath + "/" + soundPath + type.ToString() + "Container";

                // Each callback gets its own copy of the loop value, so a late callback files its
                // container under the right key.
                AssetTypes CapturedType = type; // Must capture the type, because the asset callback might be delayed. 

                ResourceLoadManager.RequestAsyncResource(assetName,
                    delegate(UnityEngine.Object LoadedResource)
                    {
                        if (null == LoadedResource)
                        {
                            Debug.LogError("Failed to load audio asset container called " + assetName);
                            return;
                        }

                        // A direct cast throws when the object does not implement IAudioContainer,
                        // so the null check after it is reached only for a null object.
                        IAudioContainer audioContainer = (IAudioContainer)LoadedResource;
                        if (audioContainer == null)
                        {
                            Debug.LogError("Loaded asset not an audio container! " + assetName);
                            return;
                        }

                        // Initialise runs before the container is added, so lookups never see an
                        // uninitialised container.
                        audioContainer.Initialise();

                        // Add throws on a duplicate key, so each type must be loaded only once.
                        m_audioAssets.Add(CapturedType, audioContainer);
                    }
                    
                );
            }

            // Once the main waiting is complete, finish the music initialsation.
            string musicMessage = "!NotAnActualResource!";
            // This request is queued after all the container requests; the callback assumes the
            // music container is in the dictionary by then, and the indexer throws if it failed to
            // load.
            ResourceLoadManager.RequestAsyncResource
                 (
                     musicMessage,
                     (len) =>
                     {
                         AudioMusic music = (AudioMusic)m_audioAssets[AssetTypes.Music];
                         if (music != null)
                         {
                             music.InitialiseAmbience();
                         }
                     }
                 );
        }

        // This only times the queuing of the requests, not the asynchronous loads themselves.
        sm_cStopwatchWholeFunction.Stop();
        OnScreenLog.Add("End of UtilsAudio.UtilsAudio() - total function time: " + sm_cStopwatchWholeFunction.Elapsed.TotalMilliseconds);
    }
    //==================================================

    
    /// <summary>
    /// Get the audio prefab container
    /// </summary>
    public static AudioPrefabAsset GetAudioPrefabs()
    {
        return m_audioPrefabAsset;
    }


    /// <summary>
    /// Fade an audio source up/down
    /// </summary>
    public static bool FadeClip(AudioSource audioSource, FadeClips.FadeType fadeType, float speed)
    {
        // A missing source counts as finished, so callers stop fading rather than retrying every
        // frame.
        if (audioSource == null)
        {
            return true;
        }

        if (fadeType == FadeClips.FadeType.FadeUp)
        {
            // The step is scaled by frame time, so speed is volume per second; at speed 0.5 a full
            // fade takes about two seconds.
            audioSource.volume += Time.deltaTime * speed;

            // AudioSource clamps volume to 0..1, so the test reaches 1 exactly and the fade ends.
            if (audioSource.volume >= 1.0f)
            {
                return true;
            }
        }
        else if (fadeType == FadeClips.FadeType.FadeDown)
        {
            audioSource.volume -= Time.deltaTime * speed;

            if (audioSource.volume <= 0.0f)
            {
                return true;
            }
        }

        // Any other fade type never finishes and returns false every call.
        return false;
    }


    //==================================================
    // ENEMY AUDIO
    //==================================================

    public static AudioClip GetRandomEnemyVOClip(Enums.TypeEnemyVO category, Enums.EnemyTypes enemyType)
    {
        // Every getter first checks the key, since a container that has not loaded yet or failed
        // to load is absent from the dictionary.
        if (!m_audioAssets.ContainsKey(AssetTypes.EnemyVO))
        {
            return null;
        }

        // The direct cast throws if the stored container is another type, so the null test after
        // it only guards a null entry.
        EnemyVOAsset sounds = (EnemyVOAsset)m_audioAssets[AssetTypes.EnemyVO];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetRandomClip(category, enemyType);
    }

    //==================================================
    // PLAYER VO 
    //==================================================

    public static AudioClip GetRandomPlayerVOClip(Enums.TypePlayerVO category, string playerName)
    {
        if (!m_audioAssets.ContainsKey(AssetTypes.PlayerVO))
        {
            return null;
        }

        PlayerVOAsset sounds = (PlayerVOAsset)m_audioAssets[AssetTypes.PlayerVO];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetRandomClip(category, playerName);
    }


    public static AudioClip GetRandomCivilianVOClip(Enums.TypeCivilianVO category, Enums.CivilianType civilian)
    {
        if (!m_audioAssets.ContainsKey(AssetTypes.CivilianVO))
        {
            return null;
        }

        CivilianVOAsset sounds = (CivilianVOAsset)m_audioAssets[AssetTypes.CivilianVO];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetRandomClip(category, civilian);
    }


    //==================================================
    // DESTRUCTIBLE AUDIO
    //===================================================

    /// <summary>
    /// Get the audio Stage info for a destructible
    /// </summary>
    public static DestructibleStage GetDestructibleStageInfo(AudioDestructibles.Category category, DestructibleStages.Stage stage)
    {
        if (!m_audioAssets.ContainsKey(AssetTypes.Destructibles))
        {
            return null;
        }

        AudioDestructibles sounds = (AudioDestructibles)m_audioAssets[AssetTypes.Destructibles];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetStageInfo(category, stage);
    }


    //==================================================
    // PLAYER AUDIO
    //==================================================

    /// <summary>
    /// Get a random clip for the player
    /// </summary>
    public static AudioClip GetRandomAudioForPlayerAsset(AssetTypes assetType, Enums.Gender gender, AudioPlayer.Category category)
    {
        // The caller chooses the asset type, so it must map to a container that is an AudioPlayer
        // or the cast throws.
        if (!m_audioAssets.ContainsKey(assetType))
        {
            return null;
        }

        AudioPlayer sounds = (AudioPlayer)m_audioAssets[assetType];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetRandomClip(gender, category);
    }


    /// <summary>
    /// Play a clip for the player
    /// </summary>
    public static void PlayRandomAudioForPlayerAsset(AssetTypes assetType, 
                                                     Enums.Gender gender, AudioPlayer.Category category, 
                                                     Vector3 position, Quaternion rotation)
    {
        AudioClip clip = GetRandomAudioForPlayerAsset(assetType, gender, category);
        if (clip == null)
        {
            return;
        }

        PlaySingleClip(AudioPrefabAsset.PrefabType.SingleHit, clip, position, rotation);
    }


    //==================================================
    // MENU AUDIO
    //===================================================

    /// <summary>
    /// Get the audio container for the Menu
    /// </summary>
    public static AudioMenu GetMenuAudioAsset()
    {
        if (!m_audioAssets.ContainsKey(AssetTypes.Menu))
        {
            return null;
        }

        return (AudioMenu)m_audioAssets[AssetTypes.Menu];
    }

    /// <summary>
    /// Get a menu clip
    /// </summary>
    public static AudioClip GetMenuAudioAsset(Enums.MenuItemAudioType category)
    {
        AudioMenu sounds = GetMenuAudioAsset();
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetRandomClip(category);
    }


    //==================================================
    // MUSIC AUDIO
    //===================================================

    /// <summary>
    /// Get the info for a music clip for the level
    /// </summary>
    public static LevelMusicInfo GetMusicInfoForLevel(string level)
    {
        if (!m_audioAssets.ContainsKey(AssetTypes.Music))
        {
            return null;
        }

        AudioMusic sounds = (AudioMusic)m_audioAssets[AssetTypes.Music];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetInfoForLevel(level);
    }

    public static AudioClip GetMusicClip(AudioMusic.Category category)
    {
        if (!m_audioAssets.ContainsKey(AssetTypes.Music))
        {
            return null;
        }

        AudioMusic sounds = (AudioMusic)m_audioAssets[AssetTypes.Music];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetAudioClip(category);
    }

    //===================================================
    // GENERIC AUDIO (DESTRUCTIBLES, OBJECTS, ETC)
    //===================================================

    /// <summary>
    /// Get a random clip for the asset and category
    /// </summary>
    public static AudioClip GetRandomAudioForAsset(AssetTypes assetType, int category)
    {
        // The category is a plain int that each container reads in its own way.
        if (!m_audioAssets.ContainsKey(assetType))
        {
            return null;
        }

        IAudioContainer sounds = m_audioAssets[assetType];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetRandomClip(category);
    }
    
    
    /// <summary>
    /// Play a random clip for the asset and category
    /// </summary>
    public static void PlayRandomAudioForAsset(AudioPrefabAsset.PrefabType prefabType, AssetTypes assetType, int category, Vector3 position, Quaternion rotation)
    {
        AudioClip clip = GetRandomAudioForAsset(assetType, category);
        if (clip == null)
        {
            return;
        }

        PlaySingleClip(prefabType, clip, position, rotation);
    }


    //===================================================
    // WEAPON AUDIO
    //===================================================

    /// <summary>
    /// Play a random wepaon audio for a weapon type
    /// </summary>
    public static void PlayRandomWeaponAudioForAsset(Enums.WeaponTypes category, AudioWeaponInfo.ClipType clipType,
                                                     Vector3 position, Quaternion rotation)
    {
        // A null clip is allowed here because PlaySingleClip ignores it.
        AudioClip clip = GetRandomWeaponAudioForAsset(category, clipType);

        PlaySingleClip(AudioPrefabAsset.PrefabType.SingleHit, clip, position, rotation);
    }

    /// <summary>
    /// Get a random wepaon audio clip for a weapon
    /// </summary>
    public static AudioClip GetRandomWeaponAudioForAsset(Enums.WeaponTypes category, AudioWeaponInfo.ClipType clipType)
    {
        if (!m_audioAssets.ContainsKey(AssetTypes.Weapon))
        {
            return null;
        }

        AudioWeapons sounds = (AudioWeapons)m_audioAssets[AssetTypes.Weapon];
        if (sounds == null)
        {
            return null;
        }

        return sounds.GetRandomClip(category, clipType);
    }
    

    //===================================================

    /// <summary>
    /// Return a random clip from the supplied list of clips
    /// </summary>
    public static AudioClip GetRandomAudioClip(List<AudioClip> clips)
    {
        if (clips == null || clips.Count == 0)
        {
            return null;
        }

        if (clips.Count == 1)
        {
            return clips[0];
        }

        // The upper bound of the int Range is exclusive, so the index is always valid.
        int index = UnityEngine.Random.Range(0, clips.Count);

        return clips[index];
    }


    /// <summary>
    /// Return a clip from the supplied list of clips (if it is valid)
    /// </summary>
    public static AudioClip GetAudioClipAtIndex(List<AudioClip> clips, int index)
    {
        if (clips == null || clips.Count == 0)
        {
            return null;
        }

        if (index < 0 || index >= clips.Count)
        {
            return null;
        }

        return clips[index];
    }


    // Play an audio clip at a specific position
    public static void PlayAudioClipAtPosition(AudioClip clip, Vector3 position, Quaternion rotation, string objectName)
    {
        if (clip == null)
        {
            Debug.LogError(string.Format("Failed to play audio clip for character - {0}", objectName));
            return;
        }

        PlaySingleClip(AudioPrefabAsset.PrefabType.SingleHit, clip, position, rotation);
    }

    // Play random audio clip at a specific position
    public static void PlayRandomAudioClipAtPosition(List<AudioClip> clips, Vector3 position, Quaternion rotation, string objectName)
    {
        if (clips == null || clips.Count == 0)
        {
            Debug.LogError(string.Format("Failed to play audio clip for character - {0}", objectName));
            return;
        }

        if (clips.Count == 1)
        {
            PlaySingleClip(AudioPrefabAsset.PrefabType.SingleHit, clips[0], position, rotation);
            return;
        }

        int index = UnityEngine.Random.Range(0, clips.Count);

        PlaySingleClip(AudioPrefabAsset.PrefabType.SingleHit, clips[index], position, rotation);
    }
    

    //===================================================
    // CLIP PLAYING
    //===================================================

    /// <summary>
    /// Play the audio clip at a posiion
    /// </summary>
    public static void PlaySingleClip(AudioPrefabAsset.PrefabType prefabType, AudioClip clip, Vector3 position, Quaternion rotation)
    {
        // The checks run in order and fail quietly: sound off, no clip, prefab asset not yet
        // loaded, or no prefab of that type.
        if (!UtilsAudio.EnabledSoundFX)
        {
            return;
        }

        if (clip == null)
        {
            return;
        }

        if (m_audioPrefabAsset == null)
        {
            return;
        }

        // Get our audio hit prefab - create it
        GameObject audioPrefab = m_audioPrefabAsset.GetPrefab(prefabType);
        if (audioPrefab == null)
        {
            return;
        }

        GameObject audioObject = (GameObject)UnityEngine.Object.Instantiate(audioPrefab, position, rotation);
        if (audioObject == null)
        {
            return;
        }

        // Get the audio source and play the sound
        AudioSource audioSource = audioObject.GetComponent<AudioSource>();
        if (audioSource == null)
        {
            // A spawned object with no AudioSource is removed straight away so it does not stay in
            // the scene.
            UnityEngine.Object.Destroy(audioObject);
            return;
        }

        audioSource.clip = clip;
        audioSource.Play();

        // The object lives for the clip length plus 0.1 s of margin, so a 2 s clip is removed
        // after 2.1 s, before the tail could be cut.
        UnityEngine.Object.Destroy(audioSource.gameObject, clip.length + 0.1f);
    }


    //===================================================
    // MISC
    //===================================================

    /// <summary>
    /// Handy function to test out the audio in the inspector
    /// </summary>
    public static AudioClip GetMusicClipByCategory(AudioMusic.Category category)
    {
        // Also handle getting the music for the current level
        if (category == AudioMusic.Category.Level_Cutscene ||
            category == AudioMusic.Category.Level_Music ||
            category == AudioMusic.Category.Level_Ambience)
        {
            // Level categories are looked up in the current level's music info; the others come
            // from the shared music container.
            LevelMusicInfo levelInfo = GetMusicInfoForLevel(GameManager.CurrentLevel);
            if (levelInfo != null)
            {
                return levelInfo.GetAudioClip(category);
            }
        }
        else
        {
            return GetMusicClip(category);
        }

        return null;
    }
}
