/*
 * Holds one player's save state and turns it into bytes and back: audio and display settings, XP,
 * per-character attribute levels, per-level difficulty completion flags, and 14 local leaderboards
 * of 20 entries each. Through ISerializable, GetObjectData writes every value under a short string
 * key. Keys for list items are built from the list indices and a two-letter suffix, and the
 * matching constructor reads the same keys back. SerialiseToBytes and DeserialiseFromBytes wrap
 * this with BinaryFormatter, and reading goes through a binder that rejects any type other than
 * SaveData. After loading, CheckDataOnLoad patches weapon types and adds entries for any missing
 * levels.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

/// <summary>
/// Because the class implements ISerializable, BinaryFormatter calls GetObjectData and the
/// (SerializationInfo, StreamingContext) constructor instead of copying fields one by one.
/// </summary>
[Serializable()]
public class SaveData : ISerializable
{
    // --------------------------------------------------------------------------------------------

    private static string MUSIC_MASK = "AA";
    private static string SOUND_FX_MASK = "AB";
    private static string SUBTITLES_MASK = "AC";
    private static string TUTORIAL_FINISHED = "AD";
    private static string CONTROLLER_MOUSE_ATTRIBUTES_MASK = "AE";
    private static string MINIMAP_ON_SCREEN_MASK = "AH";
    private static string UNLOCKED_LEVEL_MASK = "AI";
    private static string CURRENCY_AMOUNT = "AJ";
    private static string PLAYER_ATTRIBUTE_LIST_COUNT = "AK";
    private static string LEVEL_ATTRIBUTE_LIST_COUNT = "AL";
    
    /// <summary>
    /// Per-character keys put the list index in front of the suffix, e.g. player 2's health level
    /// is stored as "[2]BA". Changing any suffix string makes older saves miss that key when
    /// loading.
    /// </summary>
    private static string PAL_HEALTH_LEVEL             = "BA";
    private static string PAL_SPEED_LEVEL              = "BB";
    private static string PAL_DAMAGE_LEVEL             = "BC";
    private static string PAL_CLIPSIZE_LEVEL           = "BD";
    private static string PAL_WEAPON_ATTRIBUTE_LIST_COUNT = "BE";

    /// <summary>
    /// Weapon keys carry two indices, character then weapon, e.g. the first character's fourth
    /// weapon ownership flag is "[0][3]CA".
    /// </summary>
    private static string PALWAL_IS_OWNED       = "CA";
    private static string PALWAL_EQUIPPED       = "CB";
    private static string PALWAL_WEAPON_TYPE_AS_INT = "CC";

    /// <summary>
    /// Level keys use the list position, not the level id, e.g. "[1]DA" holds the id of the second
    /// stored level and "[1][0]DB" holds its first difficulty flag.
    /// </summary>
    private static string GLA_LEVELID_AS_INT      = "DA";
    private static string GLA_LEVELID_DIFFICULTY_BOOL = "DB";

    /// <summary>
    /// Leaderboard keys are board index then entry index, e.g. the rank of the last entry of the
    /// last board is "[13][19]EA".
    /// </summary>
    private static string LE_RANK = "EA";
    private static string LE_PLAYERNAME = "EB";
    private static string LE_SCORE = "EC";
    private static string LE_PLATFORM_USER_UID = "ED";
    private static string LE_HASBEENPOSTEDTOSERVER = "EE";

    // Data to Serialise
    public bool             m_musicOn = true;
    public bool             m_soundFXOn = true;
    public bool             m_subtitles = false;
    public bool             m_tutorialFinished = false;
    public bool             m_usingController = false;
    public bool             m_minimapOnScreen = false;
    public int              m_unlockedLevelMask;

    /// <summary>
    /// Saved under the CURRENCY_AMOUNT key. Reset takes its start value from
    /// UtilsGame.GetInitialXP, and UnlockAllLevelsAndGive1000XP overwrites it.
    /// </summary>
    public int  m_xpAmount;

    /// <summary>
    /// Leaderboard_MergeEntry and Leaderboard_Get cast LeaderboardID to int and use it directly as
    /// an index, so that value must fall within 0 to 13 or the list indexer throws.
    /// </summary>
    private const int NUMBER_OF_LEADERBOARDS = 7 * 2;     // 7 Levels, Normal + Suicide
    /// <summary>
    /// Every board is kept at exactly this many entries. Reset and the loading code pad boards with
    /// default entries, and each successful merge removes one entry after inserting one.
    /// </summary>
    public const int k_NumberOfEntriesInLocalLeaderboard = 20;     // From the design

    /// <summary>
    /// Kept in the order of UtilsGame.GetCharactersInfo, and GetPlayerAttributes and
    /// SetPlayerAttributes index by that order.
    /// </summary>
    public List<PlayerAttributeLevels>      m_playersAttributes;
    public List<GameLevelAttributes>        m_levelAttributes;
    /// <summary>
    /// The outer index is the leaderboard, and each inner list is ordered from highest score to
    /// lowest by the merge logic.
    /// </summary>
    public List<List<LeaderboardEntry>>     m_listOfLeaderboards;   

    // --------------------------------------------------------
    // Construction / destruction
    // --------------------------------------------------------

    public SaveData()
    {
        // New saves start from defaults. The deserialization constructor does not call Reset, so
        // its fields come only from the stream.
        Reset();
    }

    /// <summary>
    /// Replaces every list with a new instance, so any reference to the old lists obtained earlier,
    /// e.g. from Leaderboard_Get, no longer reflects the save.
    /// </summary>
    public void Reset()
    {
        m_musicOn = true;
        m_soundFXOn = true;
        m_subtitles = false;
        m_tutorialFinished = false;
        m_usingController = false;
        m_minimapOnScreen = false;
        m_xpAmount = UtilsGame.GetInitialXP();
        m_unlockedLevelMask = 0;
        m_playersAttributes = new List<PlayerAttributeLevels>();
        m_levelAttributes = new List<GameLevelAttributes>();
        // The capacity argument only reserves space. The list stays empty until the loop below
        // adds the 14 boards.
        m_listOfLeaderboards = new List<List<LeaderboardEntry>>(SaveData.NUMBER_OF_LEADERBOARDS);

        for (int LBIndex = 0; LBIndex < SaveData.NUMBER_OF_LEADERBOARDS; LBIndex++)
        {
            m_listOfLeaderboards.Add(new List<LeaderboardEntry>(k_NumberOfEntriesInLocalLeaderboard));

            for (int entry = 0; entry < k_NumberOfEntriesInLocalLeaderboard; entry++)
            {
                // These filler entries take part in merge comparisons, so a new score only goes
                // above a filler if it beats the filler's default score.
                m_listOfLeaderboards[LBIndex].Add(new LeaderboardEntry());
            }
        }
        
        // Stores the object returned by Clone rather than the initial attributes themselves, one
        // per character in the order UtilsGame returns them.
        foreach (CharacterInfo info in UtilsGame.GetCharactersInfo())
        {
            this.m_playersAttributes.Add(info.m_initialAttributes.Clone());
        }
        
        // One entry per Enums.Levels value in enum order, with default completion flags from the
        // GameLevelAttributes constructor.
        foreach (Enums.Levels level in Enum.GetValues(typeof(Enums.Levels)))
        {
            GameLevelAttributes newAttributes = new GameLevelAttributes();
            newAttributes.m_levelId = level;
            
            m_levelAttributes.Add(newAttributes);
        }
    }
    
    // --------------------------------------------------------
    // Functions: Leaderboards
    // --------------------------------------------------------

    public void Leaderboard_MergeEntry(LeaderboardID eLeaderboard, LeaderboardEntry cEntryToMerge)
    {
        // There is no range check here, so an id outside 0 to 13 throws on the list access below.
        int iLeaderboardIndex = (int)eLeaderboard;

        OnScreenLog.Add("LOCAL LEADERBOARD: merging score into leaderboard: " + eLeaderboard.ToString() + "( index: " + (int)eLeaderboard +
             " score: " + cEntryToMerge.m_score + " player: " + cEntryToMerge.m_platformUserUID);

        bool bSuccessfulMerge = false;

        // Step through the leaderboard and find out where the entry belongs
        for (int i = 0; i < k_NumberOfEntriesInLocalLeaderboard; ++i)
        {
            // Strict greater-than puts a tied score below the existing equal scores, e.g. merging
            // 500 into scores 900, 500, 300 inserts at index 2. If no entry is beaten, the board
            // is left unchanged and no re-ranking happens.
            if (cEntryToMerge.m_score > m_listOfLeaderboards[iLeaderboardIndex][i].m_score)
            {
                // Insert the new entry into the leaderboard
                m_listOfLeaderboards[iLeaderboardIndex].Insert(i, cEntryToMerge);
                bSuccessfulMerge = true;
                break;
            }
        }

        // After the insert the board holds 21 entries, so removing index 20 drops the lowest one
        // and returns it to 20. This relies on the board holding exactly 20 before the merge.
        if (bSuccessfulMerge)
        {

            // Kick the entry off the end of the leaderboard
            m_listOfLeaderboards[iLeaderboardIndex].RemoveAt(k_NumberOfEntriesInLocalLeaderboard);

            // Re-rank the leaderboard after new entry
            int iRank = 1;

            // Ranks run 1, 2, 3 from the top and stop at the first entry with score -1, so entries
            // after it keep whatever rank they had.
            foreach (LeaderboardEntry cEntry in m_listOfLeaderboards[iLeaderboardIndex])
            {
                if (cEntry.m_score == -1)
                {
                    break;
                }

                cEntry.m_rank = iRank++;
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller change the saved leaderboard.
    /// </summary>
    public List<LeaderboardEntry> Leaderboard_Get(LeaderboardID eLeaderboard)
    {
        return m_listOfLeaderboards[(int)eLeaderboard];
    }

    // --------------------------------------------------------
    // Functions
    // --------------------------------------------------------

    public GameLevelAttributes GetLevelAttributes(Enums.Levels levelId)
    {
        // Returns the first entry whose id matches, or null if none does.
        foreach (GameLevelAttributes attributes in m_levelAttributes)
        {
            if (attributes.m_levelId == levelId)
            {
                return attributes;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Merges completion only: flags that are true in the argument are copied and false ones are
    /// skipped, so this never clears a flag. E.g. saved [true, false] merged with [false, true]
    /// ends as [true, true].
    /// </summary>
    public void SetLevelAttributes(GameLevelAttributes attributes)
    {
        if (attributes == null)
        {
            return;
        }

        foreach (GameLevelAttributes savedLevelAttributes in m_levelAttributes)
        {
            // There is no break after a match, so every stored entry with this id is updated,
            // including duplicates.
            if (savedLevelAttributes.m_levelId != attributes.m_levelId)
                continue;

            for (int i = 0; i < attributes.m_completedInDifficulty.Length; ++i)
            {
                if (attributes.m_completedInDifficulty[i])
                {
                    savedLevelAttributes.SetCompletedInDifficulty(i, attributes.m_completedInDifficulty[i]);
                }
            }
        }
    }
    
    /// <summary>
    /// Out-of-range indices give null here, while SetPlayerAttributes has no such check.
    /// </summary>
    public PlayerAttributeLevels GetPlayerAttributes(int index)
    {
        if (index < 0 || index >= m_playersAttributes.Count)
        {
            return null;
        }
        
        return m_playersAttributes[index];
    }
    
    /// <summary>
    /// Copies the argument's values instead of storing the argument. The weapon list is rebuilt
    /// with new WeaponAttributeLevel objects holding only ownership, equipped state and type, so
    /// later changes to the argument's weapons do not reach the save.
    /// </summary>
    public void SetPlayerAttributes(int index, PlayerAttributeLevels attributes)
    {
        m_playersAttributes[index].m_damageLevel = attributes.m_damageLevel;
        m_playersAttributes[index].m_healthLevel = attributes.m_healthLevel;
        m_playersAttributes[index].m_speedLevel = attributes.m_speedLevel;
        m_playersAttributes[index].m_clipSizeLevel = attributes.m_clipSizeLevel;
        m_playersAttributes[index].m_weaponLevels.Clear();
        
        foreach (WeaponAttributeLevel weaponAttributes in attributes.m_weaponLevels)
        {
            WeaponAttributeLevel newAttributes = new WeaponAttributeLevel();
            newAttributes.m_isOwned = weaponAttributes.m_isOwned;
			newAttributes.m_equipped = weaponAttributes.m_equipped;
            newAttributes.WeaponType = weaponAttributes.WeaponType;
 
            m_playersAttributes[index].m_weaponLevels.Add(newAttributes);
        }
    }

    // Serialise the data.
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
        // The order of AddValue calls does not matter when reading, because the constructor looks
        // each value up by key.
        info.AddValue(MUSIC_MASK, this.m_musicOn );
        info.AddValue(SOUND_FX_MASK, this.m_soundFXOn);
        info.AddValue(SUBTITLES_MASK, this.m_subtitles);
        info.AddValue(TUTORIAL_FINISHED, this.m_tutorialFinished);
        info.AddValue(CONTROLLER_MOUSE_ATTRIBUTES_MASK, this.m_usingController);
        info.AddValue(MINIMAP_ON_SCREEN_MASK, this.m_minimapOnScreen);
        info.AddValue(UNLOCKED_LEVEL_MASK, this.m_unlockedLevelMask);
        info.AddValue(CURRENCY_AMOUNT, this.m_xpAmount);
        
        // Each count is written before its items so that the constructor knows how many indexed
        // keys to read.
        int numPlayerAttributes = this.m_playersAttributes.Count;
        info.AddValue(PLAYER_ATTRIBUTE_LIST_COUNT, numPlayerAttributes);
        
        for (int i = 0; i < numPlayerAttributes; ++i)
        {
            info.AddValue(
                String.Format("[{0}]{1}", i, PAL_HEALTH_LEVEL),
                this.m_playersAttributes[i].m_healthLevel);
            
            info.AddValue(
                String.Format("[{0}]{1}", i, PAL_SPEED_LEVEL),
                this.m_playersAttributes[i].m_speedLevel);
            
            info.AddValue(
                String.Format("[{0}]{1}", i, PAL_DAMAGE_LEVEL),
                this.m_playersAttributes[i].m_damageLevel);
            
            info.AddValue(
                String.Format("[{0}]{1}", i, PAL_CLIPSIZE_LEVEL),
                this.m_playersAttributes[i].m_clipSizeLevel);
                        
            int numWeaponLevels = this.m_playersAttributes[i].m_weaponLevels.Count;
            info.AddValue(
                String.Format("[{0}]{1}", i, PAL_WEAPON_ATTRIBUTE_LIST_COUNT),
                numWeaponLevels);
            
            for (int j = 0; j < numWeaponLevels; ++j)
            {
                info.AddValue(
                    String.Format("[{0}][{1}]{2}", i, j, PALWAL_IS_OWNED),
                    this.m_playersAttributes[i].m_weaponLevels[j].m_isOwned);

                info.AddValue(
                    String.Format("[{0}][{1}]{2}", i, j, PALWAL_EQUIPPED),
                    this.m_playersAttributes[i].m_weaponLevels[j].m_equipped);

                // The enum is stored as its int value, and the constructor casts it back.
                // Reordering Enums.WeaponTypes therefore changes what old saves load as.
                int       intWeaponType = (int)this.m_playersAttributes[i].m_weaponLevels[j].WeaponType;
                info.AddValue(
                    String.Format("[{0}][{1}]{2}", i, j, PALWAL_WEAPON_TYPE_AS_INT),
                    intWeaponType);
            }
        }
        
        int numLevelAttributes = this.m_levelAttributes.Count;
        info.AddValue(LEVEL_ATTRIBUTE_LIST_COUNT, numLevelAttributes);
        
        for (int i = 0; i < numLevelAttributes; ++i)
        {
            info.AddValue(
                String.Format("[{0}]{1}", i, GLA_LEVELID_AS_INT),
                ((int)this.m_levelAttributes[i].m_levelId));
            
            // The number of difficulty flags is not saved. The constructor uses the array length
            // of a newly created GameLevelAttributes, so both sides must agree on that length.
            int numCompletedFlags = this.m_levelAttributes[i].m_completedInDifficulty.Length;
            for (int j = 0; j < numCompletedFlags; ++j)
            {
                info.AddValue(
                    String.Format("[{0}][{1}]{2}", i, j, GLA_LEVELID_DIFFICULTY_BOOL),
                    this.m_levelAttributes[i].m_completedInDifficulty[j]);
            }
        }

        // No board count or entry count is written. The constructor reads a fixed 14 boards of 20
        // entries, which matches only while each board keeps exactly 20 entries.
        int LBIndex = 0;
        foreach (List<LeaderboardEntry> leaderboard in m_listOfLeaderboards)
        {
            int entryIndex = 0;

            foreach (LeaderboardEntry entry in leaderboard)
            {
                info.AddValue(
                    String.Format("[{0}][{1}]{2}", LBIndex, entryIndex, LE_RANK),
                    entry.m_rank);
                    
                info.AddValue(
                    String.Format("[{0}][{1}]{2}", LBIndex, entryIndex, LE_PLAYERNAME),
                    entry.m_playerName);

                info.AddValue(
                    String.Format("[{0}][{1}]{2}", LBIndex, entryIndex, LE_SCORE),
                    entry.m_score);

                info.AddValue(
                    String.Format("[{0}][{1}]{2}", LBIndex, entryIndex, LE_PLATFORM_USER_UID),
                    entry.m_platformUserUID);

                info.AddValue(
                    String.Format("[{0}][{1}]{2}", LBIndex, entryIndex, LE_HASBEENPOSTEDTOSERVER),
                    entry.m_hasBeenPostedToServers );

                entryIndex++;
            }

            LBIndex++;
        }
    }

    /// <summary>
    /// Constructor used by deserialised.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="ctxt"></param>
    public SaveData (SerializationInfo info, StreamingContext ctxt)
    {
        // SerializationInfo.GetValue throws SerializationException when a key is absent, so a save
        // missing any of these settings or attribute keys fails the whole load. Only the
        // leaderboard section below has a fallback.
        this.m_musicOn = (bool)info.GetValue(
            MUSIC_MASK, typeof(bool));
        
        this.m_soundFXOn = (bool)info.GetValue(
            SOUND_FX_MASK, typeof(bool));
        
        this.m_subtitles = (bool)info.GetValue(
            SUBTITLES_MASK, typeof(bool));
        
        this.m_tutorialFinished = (bool)info.GetValue(
            TUTORIAL_FINISHED, typeof(bool));

        this.m_usingController = (bool)info.GetValue(
            CONTROLLER_MOUSE_ATTRIBUTES_MASK, typeof(bool));

        this.m_minimapOnScreen = (bool)info.GetValue(
            MINIMAP_ON_SCREEN_MASK, typeof(bool));

        this.m_unlockedLevelMask = (int)info.GetValue(
            UNLOCKED_LEVEL_MASK, typeof(int));

        this.m_xpAmount = (int)info.GetValue(
            CURRENCY_AMOUNT, typeof(int));

        int numPlayerAttributes = (int)info.GetValue(
            PLAYER_ATTRIBUTE_LIST_COUNT, typeof(int));

        // The count read from the stream sets the capacity, and the loop adds exactly that many
        // entries.
        m_playersAttributes = new List<PlayerAttributeLevels>(numPlayerAttributes);

        for (int i = 0; i < numPlayerAttributes; ++i)
        {
            PlayerAttributeLevels levels = new PlayerAttributeLevels();
            // The object is added before its fields are set. Because it is a reference, the values
            // assigned below still end up in the list.
            m_playersAttributes.Add(levels);
            
            levels.m_healthLevel = (int)info.GetValue(
                String.Format("[{0}]{1}", i, PAL_HEALTH_LEVEL), 
                typeof(int));
            
            levels.m_speedLevel = (int)info.GetValue(
                String.Format("[{0}]{1}", i, PAL_SPEED_LEVEL), 
                typeof(int));
            
            levels.m_damageLevel = (int)info.GetValue(
                String.Format("[{0}]{1}", i, PAL_DAMAGE_LEVEL), 
                typeof(int));
            
            levels.m_clipSizeLevel = (int)info.GetValue(
                String.Format("[{0}]{1}", i, PAL_CLIPSIZE_LEVEL), 
                typeof(int));
                        
            int numWeaponLevels = (int)info.GetValue(
                String.Format("[{0}]{1}", i, PAL_WEAPON_ATTRIBUTE_LIST_COUNT),
                typeof(int));
            
            // Replaces whatever weapon list the PlayerAttributeLevels constructor created with one
            // sized to the saved count.
            levels.m_weaponLevels = new List<WeaponAttributeLevel>(numWeaponLevels);
            
            for (int j = 0; j < numWeaponLevels; ++j)
            {
                WeaponAttributeLevel weaponLevel = new WeaponAttributeLevel();
                
                levels.m_weaponLevels.Add(weaponLevel);
                
                weaponLevel.m_isOwned = (bool)info.GetValue(
                    String.Format("[{0}][{1}]{2}", i, j, PALWAL_IS_OWNED), 
                    typeof(bool));

                weaponLevel.m_equipped = (bool)info.GetValue(
                    String.Format("[{0}][{1}]{2}", i, j, PALWAL_EQUIPPED),
                    typeof(bool));
                
                int intWeaponType = (int)info.GetValue(
                    String.Format("[{0}][{1}]{2}", i, j, PALWAL_WEAPON_TYPE_AS_INT), 
                    typeof(int));

                weaponLevel.WeaponType = (Enums.WeaponTypes)intWeaponType;
            }
        }

        // deserialise level attributes
        int numGameLevelAttributes = (int)info.GetValue(LEVEL_ATTRIBUTE_LIST_COUNT, typeof(int));

        m_levelAttributes = new List<GameLevelAttributes>(numGameLevelAttributes);
        
        for (int i = 0; i < numGameLevelAttributes; ++i)
        {
            GameLevelAttributes gameLevelAttributes = new GameLevelAttributes();
            m_levelAttributes.Add(gameLevelAttributes);

            gameLevelAttributes.m_levelId = (Enums.Levels)(int)info.GetValue(
                String.Format("[{0}]{1}", i, GLA_LEVELID_AS_INT),
                typeof(int));
            
            // The flag count is taken from the freshly built object, not from the stream, so saved
            // flags beyond that length are ignored.
            int numCompletedFlags = this.m_levelAttributes[i].m_completedInDifficulty.Length;

            for (int j = 0; j < numCompletedFlags; ++j)
            {
                gameLevelAttributes.m_completedInDifficulty[j] = (bool)info.GetValue(
                    String.Format("[{0}][{1}]{2}", i, j, GLA_LEVELID_DIFFICULTY_BOOL),
                    typeof(bool));              
            }
        }
        
        // This section builds exactly 14 boards, one per iteration, whether or not the stream has
        // leaderboard data.
        m_listOfLeaderboards = new List<List<LeaderboardEntry>>(SaveData.NUMBER_OF_LEADERBOARDS);

        for (int LBIterator = 0; LBIterator < SaveData.NUMBER_OF_LEADERBOARDS; LBIterator++)
        {
            // Probes only the first entry's rank key to decide whether this board was saved at
            // all. If entry 0 exists but a later key is missing, the GetValue calls further down
            // throw out of the constructor.
            try
            {
                info.GetValue(
                    String.Format("[{0}][{1}]{2}", LBIterator, 0, LE_RANK),
                    typeof(int));
            }

            catch
            {      //Found an old save from a previous version of the game.
                // One list is added per iteration, so m_listOfLeaderboards[LBIterator] is the list
                // just added. A save with no leaderboard keys ends up with 14 boards of default
                // entries.
                m_listOfLeaderboards.Add(new List<LeaderboardEntry>(k_NumberOfEntriesInLocalLeaderboard));

                for (int entry = 0; entry < k_NumberOfEntriesInLocalLeaderboard; entry++)
                {
                    m_listOfLeaderboards[LBIterator].Add(new LeaderboardEntry());
                }

                continue;
            }


            List<LeaderboardEntry> leaderboardToAdd = new List<LeaderboardEntry>(k_NumberOfEntriesInLocalLeaderboard);

            for (int entryIndex = 0; entryIndex < k_NumberOfEntriesInLocalLeaderboard; entryIndex++)
            {

                LeaderboardEntry entry = new LeaderboardEntry();

                entry.m_rank = (int)info.GetValue(
                    String.Format("[{0}][{1}]{2}", LBIterator, entryIndex, LE_RANK),
                    typeof(int));

                // GetValue returns null for a name or id saved as null, and the cast keeps it
                // null.
                entry.m_playerName = (string)info.GetValue(
                    String.Format("[{0}][{1}]{2}", LBIterator, entryIndex, LE_PLAYERNAME),
                    typeof(string));

                entry.m_score = (int)info.GetValue(
                    String.Format("[{0}][{1}]{2}", LBIterator, entryIndex, LE_SCORE),
                    typeof(int));

                entry.m_platformUserUID = (string)info.GetValue(
                    String.Format("[{0}][{1}]{2}", LBIterator, entryIndex, LE_PLATFORM_USER_UID),
                    typeof(string));

                entry.m_hasBeenPostedToServers = (bool) info.GetValue(
                    String.Format("[{0}][{1}]{2}", LBIterator, entryIndex, LE_HASBEENPOSTEDTOSERVER),
                    typeof(bool));

                leaderboardToAdd.Add(entry);
            }

            m_listOfLeaderboards.Add(leaderboardToAdd);
        }

    }
    
    // --------------------------------------------------------
    // Functions: serialisation
    // --------------------------------------------------------

    public static byte[] SerialiseToBytes(SaveData cDataToSerialise)
    {
        // ToArray copies the stream's contents into a new array sized to the data written.
        MemoryStream cStream = new MemoryStream();

        BinaryFormatter cFormatter = new BinaryFormatter();
        // VersionDeserializationBinder is the same binder type that SaveDataOnlyBinder wraps on
        // the reading side.
        cFormatter.Binder = new VersionDeserializationBinder();

        cFormatter.Serialize(cStream, cDataToSerialise);

        return cStream.ToArray();
    }

    public static SaveData DeserialiseFromBytes(byte[] aBytes)
    {
        MemoryStream cStream = new MemoryStream(aBytes);

        BinaryFormatter cFormatter = new BinaryFormatter();
        // Any type in the stream other than SaveData makes the binder throw SerializationException
        // out of Deserialize. This method does not call CheckDataOnLoad, so the caller has to.
        cFormatter.Binder = new SaveDataOnlyBinder();

        return (SaveData)cFormatter.Deserialize(cStream);
    }

    // Resolves types through the version binder and accepts only SaveData.
    public sealed class SaveDataOnlyBinder : SerializationBinder
    {
        /// <summary>
        /// Tried first for every type name. Its result is then checked against SaveData.
        /// </summary>
        private readonly SerializationBinder m_inner = new VersionDeserializationBinder();

        public override Type BindToType(string assemblyName, string typeName)
        {
            // If the inner binder returns null, this falls back to Type.GetType with "typeName,
            // assemblyName". That returns null for unknown types, and null then fails the check
            // below.
            Type type = m_inner.BindToType(assemblyName, typeName)
                ?? Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

            if (type != typeof(SaveData))
            {
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }

            return type;
        }
    }
    
    /// <summary>
    /// Meant to run on freshly deserialized data. It gives weapons with no type a type and adds
    /// entries for levels that the stored list lacks.
    /// </summary>
    public void CheckDataOnLoad()
    {
        if (this.m_playersAttributes != null)
        {
            foreach (PlayerAttributeLevels playerLevel in this.m_playersAttributes)
            {
                // Counts list positions. A weapon whose type is None gets its position as its
                // type, e.g. the weapon at index 2 becomes (Enums.WeaponTypes)2. The counter
                // advances for every weapon, typed or not.
                int currentType = 0;
                
                foreach (WeaponAttributeLevel weaponAttributes in playerLevel.m_weaponLevels)
                {
                    // Backwards compatibility fix for previous versions
                    if (weaponAttributes.WeaponType == Enums.WeaponTypes.None)
                    {
                        weaponAttributes.WeaponType = (Enums.WeaponTypes)currentType;
                    }

                    currentType++;
                }
            }
        }

        // Returns early only for the level pass. The weapon pass above has already run.
        if (this.m_levelAttributes == null)
        {
          return;
        }
        
        // Each level value with no stored entry gets a new default entry appended at the end, so
        // the list may not follow enum order afterwards.
        foreach (Enums.Levels level in Enum.GetValues(typeof(Enums.Levels)))
        {
            bool found = false;
            
            foreach (GameLevelAttributes gameLevelAttribute in this.m_levelAttributes)
            {
                if (gameLevelAttribute.m_levelId == level)
                {
                    found = true;
                    break;
                }
            }
            
            if (!found)
            {
                GameLevelAttributes newAttributes = new GameLevelAttributes();
                newAttributes.m_levelId = level;
                
                this.m_levelAttributes.Add(newAttributes);
            }
        }
    }

    /// <summary>
    /// Marks Normal difficulty completed for every stored level and sets XP to exactly 1000,
    /// replacing the current amount rather than adding to it. m_unlockedLevelMask is left
    /// unchanged.
    /// </summary>
    public void UnlockAllLevelsAndGive1000XP()
    {
        foreach (GameLevelAttributes levelAttributes in this.m_levelAttributes)
        {
            levelAttributes.SetCompletedInDifficulty(Enums.DifficultyModes.Normal, true);
        }

        this.m_xpAmount = 1000;
    }

    // --------------------------------------------------------
    // Functions: private
    // --------------------------------------------------------

    /// <summary>
    /// Compiled conditionally so not available by default (see "Scripting Define Symbol", under
    /// "Other Settings" in the player settings).
    /// </summary>
    /// <param name="strOut"></param>
    [System.Diagnostics.Conditional("SAVEDATA_DEBUGLOG")]
    private void DEBUGLog(string strOut)
    {
    	UnityEngine.Debug.Log(strOut);
    }
}
