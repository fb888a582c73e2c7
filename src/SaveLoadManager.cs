using UnityEngine;
using System.Reflection;

//-----------------------------------------------------------------------------

// Class that is a MonoBehaviour to contain the save loading of everything - its global and performed
// by the service.
public class SaveLoadManager : MonoBehaviour
{
  
  #region Static

  // Interface to manager for events
  public static void OnQuitGame_SaveData() // static
  {
    OnScreenLog.Add(string.Concat("[", Time.time, "] ", MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name, " - shutting down storage"));

    SaveLoad.StorageShutdown();
  }

  public static void OnActiveUserWasSet()
  {
    // Storage is started only for a valid user id. That puts SaveLoad into User_AttemptingLoad, so
    // a load follows on the next Update frames.
    if(UserService.UserIdIsValid(UserService.GetActiveUsersId()))
    {
      // Create and initialise save/load for this user id
      SaveLoad.StorageInitialiseForUserId(UserService.GetActiveUsersId());
    }
  }

  public static void OnActiveUserSignedOut()
  {
    // Shut down save/load for the signed out user
    SaveLoad.StorageShutdown();
  }

  // Valid data?
  public static bool ValidSaveGameDataHasBeenObtained()
  {
    // All three must hold: a valid active user, loaded data, and permission to save for that user.
    if (UserService.UserIdIsValid(UserService.GetActiveUsersId()) && SaveLoad.HasValidSaveData() && SaveLoad.CanSaveForUserId(UserService.GetActiveUsersId()))
    {
      return true;
    }
    else
    {
      return false;
    }
  }


  // What it sez on the tin.
  public static bool AutoSaveIconIsActive()
  {
    // This requires a manager to have run Awake; sm_Instance stays null before that.
    return sm_Instance.m_SavingUI.activeSelf;
  }


  // What it sez on the tin... completes asynchronously.
  public static bool RequestSave()
  {
    // The result is always false. The save itself runs on later Update frames.
    if(SaveLoad.CanSaveForUserId(UserService.GetActiveUsersId()))
    {
      SaveLoad.ONLYCallFromSaveLoadManager_Save();
    }
    return false;
  }


  // What it sez on the tin... completes asynchronously.
  public static bool RequestLoad()
  {
    if(SaveLoad.CanLoadForUserId(UserService.GetActiveUsersId()))
    {
      SaveLoad.ONLYCallFromSaveLoadManager_Load();
    }
    return false;
  }

  // Used for an action event in the Inspector.
  public void CBForAction_LoadFailed_OnRetryLoad()
  {
    RequestLoad();
  }
  
  // Used for an action event in the Inspector.
  public void CBForAction_LoadFailed_OnCreateNewSave()
  {
    // The defaults replace whatever is in memory and are then written over the save file.
    SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
    RequestSave();
  }

  // Used for an action event in the Inspector.
  public void CBForAction_SaveFailed_OnRetrySave()
  {
    RequestSave();
  }

  // Used for an action event in the Inspector.
  public void CBForAction_SaveFailed_ContinueAnyway()
  {
    SaveLoad.IgnoreFailedSaveStateAndContinue();
  }

  #endregion Static


  //-----------------------------------------------------------------------------
  #region MonoBehaviour
  void Awake()
  {
    // Only the first manager survives; any later copy destroys its whole GameObject.
    if (null != sm_Instance)
    {
      Destroy(gameObject);
      return;
    }

    sm_Instance = this;
    DontDestroyOnLoad(this);

    // Set up all the save/load work
    SaveLoad.Initialise();

    // Always hide the saving icon  initially
    m_SavingUI.SetActive(false);
    // Starting the timestamp at minus the minimum puts the first check already past it. With 1.0,
    // at real time 0.5 the elapsed time is 1.5.
    m_fTimeSaveUIStartedBeingDisplayed = -m_MinimumSaveIconDisplayTime;
  }
  

  void Update()
  {
    // Update the save/load system
    switch(SaveLoad.Update())
    {
      // No user stuff
      case SaveLoad.State.NoUser_Uninitialised:
      case SaveLoad.State.NoUser_WaitingForUser:
      {
        break;
      }

      case SaveLoad.State.User_AttemptingLoad:
      case SaveLoad.State.User_NoSave_CheckingSpace:
      {
        break;
      }


      // Ready for a save..
      case SaveLoad.State.User_Ready:
      {
        // The icon stays up for at least m_MinimumSaveIconDisplayTime of real time, so a 0.2
        // second save still shows it for 1.0 second.
        if(m_SavingUI.activeSelf && 
           GetCurrentSaveUIDisplayTime() > m_MinimumSaveIconDisplayTime)
        {
          m_SavingUI.SetActive(false);
        }
        break;
      }

      case SaveLoad.State.User_Load_Requested:
      case SaveLoad.State.User_Loading:
      {
        // The icon is shown only on entry, so the timestamp is not reset on every frame of a load.
        if(SaveLoad.IsFirstFrameOfState())
        {
          DisplaySaveUI(m_LoadingTextKey);
        }
        break;
      }
      case SaveLoad.State.User_Loaded_OK:
      {
        break;
      }


      case SaveLoad.State.User_NoSave_CreatingNew:
      case SaveLoad.State.User_Save_Requested:
      case SaveLoad.State.User_Saving:
      {
        if(SaveLoad.IsFirstFrameOfState())
        {
          DisplaySaveUI(m_SavingTextKey);
        }
        break;
      }
      case SaveLoad.State.User_Saved_OK:
      {
        break;
      }


      // Errors
      case SaveLoad.State.Error_NoSave_NoSpace:
      {
        // The first-frame check means the dialog opens once per entry into the error state, not
        // every frame.
        if(null != m_DialogSaveErrorNoSpace && SaveLoad.IsFirstFrameOfState())
        {
          m_SavingUI.SetActive(false);
          m_DialogSaveErrorNoSpace.Execute();
          // and when the user chooses a button back to e.g. User_Ready
        }
        break;
      }
      case SaveLoad.State.Error_User_LoadFailed:
      {
        if(null != m_DialogLoadError && SaveLoad.IsFirstFrameOfState())
        {
          m_SavingUI.SetActive(false);
          m_DialogLoadError.Execute();
          // and when the user chooses a button back to e.g. User_Ready
        }
        break;
      }
      case SaveLoad.State.Error_User_SaveFailed:
      {
        if(null != m_DialogSaveError && SaveLoad.IsFirstFrameOfState())
        {
          m_SavingUI.SetActive(false);
          m_DialogSaveError.Execute();
          // and when the user chooses a button back to e.g. User_Ready
        }
        break;
      }


      case SaveLoad.State.DEBUG_DeletingSave:
      {
        break;
      }


      default:
      {
        Debug.LogError("Unexpected State");
        break;
      }
    } // switch( State )
  }
  #endregion MonoBehaviour

  public GameObject m_SavingUI;
  public LocalisedText m_DisplayTextObject;
  public ActionShowDialog m_DialogLoadError;
  public ActionShowDialog m_DialogSaveError;
  public ActionShowDialog m_DialogSaveErrorNoSpace;
  public float m_MinimumSaveIconDisplayTime = 1.0f;
  public string m_LoadingTextKey = "LOAD_MSG_LOADING";
  public string m_SavingTextKey = "SAVE_MSG_AUTOSAVE";

  private float m_fTimeSaveUIStartedBeingDisplayed;

  private static SaveLoadManager sm_Instance = null;

  private void DisplaySaveUI(string strTextKeyForSaveUI)
  {
    // Real time keeps counting while timeScale is 0, so pausing does not stretch the minimum
    // display time.
    m_fTimeSaveUIStartedBeingDisplayed = Time.realtimeSinceStartup;
    m_DisplayTextObject.FormatText(strTextKeyForSaveUI);
    m_SavingUI.SetActive(true);
  }

  private float GetCurrentSaveUIDisplayTime()
  {
    return Time.realtimeSinceStartup - m_fTimeSaveUIStartedBeingDisplayed;
  }

} // public class SaveLoadManager : MonoBehaviour
