using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Collections.Generic;

//-----------------------------------------------------------------------------

public static class SaveLoad
{
  /// The static things
  public enum State
  {
    // Top-level manager states
    NoUser_Uninitialised,
    NoUser_WaitingForUser,
    User_AttemptingLoad,
    User_NoSave_CheckingSpace,
    User_NoSave_CreatingNew,
    User_Ready,

    // Lowlevel save/load state machine
    User_Load_Requested,
    User_Loading,
    User_Loaded_OK,
    User_Save_Requested,
    User_Saving,
    User_Saved_OK,

    // Errors - which require some sort of user response
    Error_NoSave_NoSpace,
    Error_User_LoadFailed,
    Error_User_SaveFailed,

    // DEBUG
    DEBUG_DeletingSave,

  } // enum State


  /// <summary>
  /// This stays null until a load, a debug initialise or a failed-load fallback creates it. Most
  /// accessors log an error and return a default while it is null.
  /// </summary>
  private static SaveData m_gameData;

  private const string c_noSaveDataError = "This function MUST NOT be called unless valid save data is loaded";


  private static readonly string m_path;
  /// <summary>
  /// Runs once, before SaveLoad is first used. The file lives in a Save folder beside the executing
  /// assembly, and the folder is created if missing.
  /// </summary>
  static SaveLoad()
  {
    m_saveFilename = "LACopsSave";
    // Call the common stuff.
    ConstructionCommonToAllPlatforms();
    // Build internal path to data file
    string filePath = null;
    Assembly assem = Assembly.GetExecutingAssembly();
    string assempath = assem.Location;
    string assemFolder = Path.GetDirectoryName(assempath);
    filePath = assemFolder + "/Save";
    if (!Directory.Exists(filePath))
    {
      Directory.CreateDirectory(filePath);
    }
    // With an online service active, the Steam ID is appended to the file name, so each account
    // gets its own save file.
    if (OnlineService.ActiveInstance != null)
    {
      m_saveFilename += Steamworks.SteamUser.GetSteamID().ToString();
    }
    m_path = Path.Combine(filePath, m_saveFilename);
  }

  // The static things
  private static State m_eStateCurrent;
  private static State m_eStateLast;
  private static readonly string m_saveFilename;




  //-----------------------------------------------------------------------------
  // External interface used by SaveLoadManager to control the storage/player profiles

  // Access to the save state.
  public static State CurrentState 
  {
    get { return m_eStateCurrent; }
    // Every assignment, even of the same value, copies the previous state into m_eStateLast.
    // Update assigns every frame, so an unchanged state reads as not first-frame on the next call.
    private set
    {
      // Store last update's state
      m_eStateLast = m_eStateCurrent;
      // Set the new state
      m_eStateCurrent = value;
    }
  }

  // Has save data been loaded/created for a valid user?
  public static bool HasValidSaveData()
  {
    return (null != m_gameData);
  }

  // Is this the first frame of a new state?
  public static bool IsFirstFrameOfState()
  {
    // This is true only when the latest assignment changed the state.
    return (m_eStateLast != m_eStateCurrent);
  }

  public static SaveData CreateDefaultSaveGameData()
  {
    return new SaveData();
  }


  public static void DEBUGONLY_InitialiseWithDefaultData()
  {
    m_gameData = CreateDefaultSaveGameData();
  }




  
  public static void Initialise()
  {
    // Pass through to the platform specific things
    Platform_Initialise();

    // No user, and no persistent storage available
    CurrentState = State.NoUser_WaitingForUser;
  }


  public static void Shutdown()
  {
    // Pass through to the platform specific things
    Platform_Shutdown();

    // No user, and no persistent storage available
    m_eStateCurrent = State.NoUser_Uninitialised;
    m_eStateLast = State.NoUser_Uninitialised;
  }


  public static void StorageInitialiseForUserId(int iUserId)
  {
    // Pass through to the platform specific things
    Platform_StorageInitialiseForUserId(iUserId);
  }

  public static bool CanLoadForUserId(int iUserId)
  {
    return Platform_CanLoadForUserId(iUserId);
  }

  public static bool CanSaveForUserId(int iUserId)
  {
    return Platform_CanSaveForUserId(iUserId);
  }


  public static void StorageShutdown()
  {
    // Pass through to the platform specific things
    Platform_StorageShutdown();

    // Tidy up local user data
    m_gameData = null;
  }


  public static void IgnoreFailedSaveStateAndContinue()
  {
    Platform_ContinueFromFailedSaveState();
  }




  public static State Update()
  {
    // Pass through to the platform specific things
    CurrentState = Platform_Update();

    return CurrentState;
  }


  // Only the SaveLoadManager should request a save
  public static void ONLYCallFromSaveLoadManager_Save()
  {
    CurrentState = State.User_Save_Requested;
  }

  // Only the SaveLoadManager should request a load
  public static void ONLYCallFromSaveLoadManager_Load()
  {
    CurrentState = State.User_Load_Requested;
  }


  //-----------------------------------------------------------------------------
  // Access to the game data

  public static void ResetData()
  {
    if (m_gameData != null)
    {
      m_gameData.Reset();
      SaveLoadManager.RequestSave();
    }
  }

  public static GameLevelAttributes GetLevelAttributes(Enums.Levels level)
  {
    if (m_gameData == null)
    {
      return null;
    }

    return m_gameData.GetLevelAttributes(level);
  }

  public static void SetLevelAttributes(GameLevelAttributes attributes)
  {
    if (m_gameData == null)
    {
      return;
    }

    m_gameData.SetLevelAttributes(attributes);
  }

  public static int GetPlayerIndex(string playerName)
  {
    return UtilsGame.GetCharacterIndex(playerName);
  }

  public static PlayerAttributeLevels GetPlayerAttributes(int index)
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return null;
    }

    return m_gameData.GetPlayerAttributes(index);
  }

  public static PlayerAttributeLevels GetPlayerAttributes(string playerName)
  {
    int index = UtilsGame.GetCharacterIndex(playerName);
    // -1 means the name matched no character.
    if (index == -1)
    {
      return null;
    }

    return GetPlayerAttributes(index);
  }

  public static void SetPlayerAttributes(string playerName, PlayerAttributeLevels attributes)
  {
    int index = UtilsGame.GetCharacterIndex(playerName);
    if (index == -1)
    {
      return;
    }

    m_gameData.SetPlayerAttributes(index, attributes);
  }

  public static void AddXP(int xp)
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return;
    }

    m_gameData.m_xpAmount += xp;
  }

  public static void RemoveXP(int xp)
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return;
    }

    // Never let the amount drop below nothing or rise above the cap
    m_gameData.m_xpAmount = Mathf.Clamp(m_gameData.m_xpAmount - xp, 0, 10000);
  }

  public static int GetXP()
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return 0;
    }

    return m_gameData.m_xpAmount;
  }

  public static bool IsUsingController()
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return false;
    }

    return m_gameData.m_usingController;
  }

  public static int GetLevelsUnlockedMask()
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return 0;
    }

    return m_gameData.m_unlockedLevelMask;
  }

  public static void SaveUsingController(bool usingController)
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return;
    }

    m_gameData.m_usingController = usingController;
    SaveLoadManager.RequestSave();
  }

  public static void SaveMusicSettings()
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return;
    }

    m_gameData.m_musicOn = UtilsAudio.EnabledMusic;
  }

  public static void SaveAudioSFXSettings()
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return;
    }

    m_gameData.m_soundFXOn = UtilsAudio.EnabledSoundFX;
  }

  public static void SaveSubtitlesSettings()
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return;
    }

    m_gameData.m_subtitles = UtilsAudio.EnabledSubtitles;
  }

  public static void SaveMinimapSettings()
  {
    if (m_gameData == null)
    {
      Debug.LogError(c_noSaveDataError);
      return;
    }

    m_gameData.m_minimapOnScreen = UtilsCamera.m_minimapOnScreen;
  }

  public static void MergeScoreWithLocalLeaderboards(LeaderboardID eLeaderboard, LeaderboardEntry cEntryToMerge)
  {
    if (m_gameData != null)
    {
      m_gameData.Leaderboard_MergeEntry(eLeaderboard, cEntryToMerge);
    }
  }

  public static List<LeaderboardEntry> GetLocalLeaderboard(LeaderboardID eLeaderboard)
  {
    if (m_gameData != null)
    {
      return m_gameData.Leaderboard_Get(eLeaderboard);
    }

    return new List<LeaderboardEntry>();
  }

  public static void UnlockAllLevelsAndGive1000XP()
  {
    if (m_gameData != null)
    {
      m_gameData.UnlockAllLevelsAndGive1000XP();
    }
  }


  //-----------------------------------------------------------------------------
  // The save/load state machine itself

  #region DEBUG INTERFACE

  [System.Diagnostics.Conditional("SAVELOAD_DEBUG")]
  public static void DEBUGOnTriggerFakeError_Load()
  {
  }

  [System.Diagnostics.Conditional("SAVELOAD_DEBUG")]
  public static void DEBUGOnTriggerFakeError_Save()
  {
  }
  
  [System.Diagnostics.Conditional("SAVELOAD_DEBUG")]
  public static void DEBUGOnTriggerFakeError_NoSpace()
  {
  }
  #endregion DEBUG INTERFACE


  #region DEBUG SAVE/LOAD STATE MACHINE
  [System.Diagnostics.Conditional("SAVELOAD_DEBUG")]
  private static void DEBUGOnUpdateFakeError()
  {
  }
  #endregion DEBUG


  //-----------------------------------------------------------------------------
  // Platform specific calls (which have to mak similar responses to get the overall thing working)
  static private void ConstructionCommonToAllPlatforms()
  {
    CurrentState = State.NoUser_Uninitialised;
  }


  static private void Platform_Initialise()
  {
  }


  static private void Platform_Shutdown()
  {
  }


  static private void Platform_StorageInitialiseForUserId(int iUserId)
  {
    // Starting storage for a user always begins with an attempt to load.
    CurrentState = State.User_AttemptingLoad;
  }


  static private void Platform_StorageShutdown()
  {
  }


  static private bool Platform_CanLoadForUserId(int iUserId)
  {
    // Locally can always load
    return true;
  }

  
  static private bool Platform_CanSaveForUserId(int iUserId)
  {
    // Locally can always save
    return true;
  }

  /// <summary>
  /// This leaves the error state without retrying and keeps the data already in memory.
  /// </summary>
  public static void Platform_ContinueFromFailedSaveState()
  {
    // Resume with base
    CurrentState = State.User_Ready;
  }


  static private State Platform_Update()
  {
    // Each state advances at most one step per call. A request therefore spends one frame in its
    // Requested state before the file work runs, and the manager shows its icon on that frame.
    switch(CurrentState)
    {
      // No user
    case State.NoUser_Uninitialised:
    // These states stay put until something outside Update sets a new state, such as a request or
    // Platform_ContinueFromFailedSaveState.
    case State.NoUser_WaitingForUser:
    {
      break;
    }
    case State.User_AttemptingLoad:
    {
      // Storage device selector launching...
      return State.User_Loading;
    }

    case State.User_NoSave_CheckingSpace:
    case State.User_NoSave_CreatingNew:
    {
      // No space check or file creation happens here; both states pass straight to User_Ready.
      return State.User_Ready;
    }


    // Valid user
    case State.User_Ready:
    {
      State eStateHasntChanged = CurrentState;
      return eStateHasntChanged;
    }

    case State.User_Load_Requested:
    {
      return State.User_Loading;
    }
    case State.User_Loading:
    {
      // PlatformLoad sets Error_User_LoadFailed itself when deserialization throws, and that is
      // how failure is detected here.
      PlatformLoad(m_path);
      return (CurrentState == State.Error_User_LoadFailed) ? State.Error_User_LoadFailed : State.User_Loaded_OK;
    }

    case State.User_Save_Requested:
    {
      return State.User_Saving;
    }
    case State.User_Saving:
    {
      PlatformSave(m_path);
      return State.User_Saved_OK;
    }

    case State.User_Loaded_OK:
    case State.User_Saved_OK:
    {
      return State.User_Ready;
    }



    // *** ERRORS (for some of them at least, we'll need some sort of dialog presented to the user)
    case State.Error_NoSave_NoSpace:
    case State.Error_User_LoadFailed:
    case State.Error_User_SaveFailed:
    {
      break;
    }

    case State.DEBUG_DeletingSave:
      break;


    } // switch( State )
    
    // If no explicit return to break us out above, stay in the current state.
    return CurrentState;
  }




  static private void PlatformSave(string filePath)
  {
    CurrentState = State.User_Saving;

    // FileMode.Create replaces any existing file, so the previous save is overwritten.
    Stream stream = File.Open(filePath, FileMode.Create);
    BinaryFormatter bformatter = new BinaryFormatter();
    bformatter.Binder = new VersionDeserializationBinder();
    bformatter.Serialize(stream, m_gameData);
    stream.Close();
  }




  //---------------------------------------

  static private void PlatformLoad(string filePath)
  {
    CurrentState = State.User_Loading;
    // OpenOrCreate makes an empty file on first run, and a zero-length stream then yields default
    // data.
    Stream stream = File.Open(filePath, FileMode.OpenOrCreate);
    if (null == stream || 0 == stream.Length)
    {
      m_gameData = CreateDefaultSaveGameData();
    }
    else
    {
      BinaryFormatter bformatter = new BinaryFormatter();
      // Loading resolves types through SaveData.SaveDataOnlyBinder, not the
      // VersionDeserializationBinder used when saving.
      bformatter.Binder = new SaveData.SaveDataOnlyBinder();
      try
      {
        m_gameData = (SaveData)bformatter.Deserialize(stream);
      }
      catch
      {
        // Any deserialization failure leaves default data in memory and flags the error state for
        // the manager.
        m_gameData = CreateDefaultSaveGameData();
        CurrentState = State.Error_User_LoadFailed;
      }
    }

    if (null != stream)
    {
      stream.Close();
    }

    if (null != m_gameData)
    {
      // Stored settings are pushed to the global audio and camera flags, including the defaults
      // after a failed load.
      UtilsAudio.EnabledMusic = m_gameData.m_musicOn;
      UtilsAudio.EnabledSoundFX = m_gameData.m_soundFXOn;
      UtilsAudio.EnabledSubtitles = m_gameData.m_subtitles;
      UtilsCamera.m_minimapOnScreen = m_gameData.m_minimapOnScreen;

      m_gameData.CheckDataOnLoad();
    }
  }

  /// <summary>
  /// Calls to this method are compiled in only when SAVELOAD_STANDALONE_DEBUG is defined.
  /// </summary>
  [System.Diagnostics.Conditional("SAVELOAD_STANDALONE_DEBUG")]
  private static void DEBUGCheckForAndHandleCheatButtons(ref State eState)
  {
    // If pickup is held and fire is pressed - request a load.
    if (UnityEngine.Input.GetButton("Pickup")
      && UnityEngine.Input.GetButtonDown("Fire"))
    {
      eState = State.User_Load_Requested;
    }
    else
      // If pickup is held and melee attack is pressed - request a save.
      if (UnityEngine.Input.GetButton("Pickup")
      && UnityEngine.Input.GetButtonDown("MeleeAttack"))
      {
        eState = State.User_Save_Requested;
      }
  }



} // public static class SaveLoad
