using System.Diagnostics;
using UnityEngine;

public class UserService : MonoBehaviour
{
    /// <summary>
    /// Invalid sentinels: -1 for user ids. The unsigned ids use all bits set, for example
    /// 0xFFFFFFFF for pad ids.
    /// </summary>
    public const int k_iUserId_Invalid = -1;
    public const uint k_uPadId_Invalid = unchecked((uint)(-1));
    public const ulong k_ulPadSystemId_Invalid = unchecked((ulong)(-1));

    /// <summary>
    /// Default trim length for display names, as used by the bottom button prompts.
    /// </summary>
    public const int k_iPlatformDefaultUsernameLengthMax = 32;

    public delegate void CB_OnSystemSignInUIClose(int iUserId);
    public delegate void CB_OnActiveUserNameChanged(string newName);
    public delegate void CB_OnActiveUserSignOut();
    public delegate void CB_OnActivePadDisconnect();
    public delegate void CB_OnActiveUserDisplayInfoChanged();

    /// <summary>
    /// Raised with the active user's display name, both when the active user is set and when the
    /// platform reports a display info change.
    /// </summary>
    public event CB_OnActiveUserNameChanged m_onActiveUserNameChangedEvent;

    public enum SimulatedUserPickerBehaviour
    {
        SignIn,
        CloseWithoutSignIn,
    };

    public ActionBase m_ActionOnActiveUserSignInChanged;
    public ActionBase m_ActionOnActiveUserPadDisconnect;

    public ActionBase m_ActionOnSignInRequestedWithUserWarning;
    public Action_InvokeSystemUserSignInUI m_ActionInvokeSignInUIAfterUserWarning;

    public SimulatedUserPickerBehaviour m_DEBUGSimulatedUserPickerSignIn = SimulatedUserPickerBehaviour.SignIn;
    public float m_DEBUGUserPickerSimulationTime = 0.5f;
    public bool m_DEBUGToggleUserSignInStatus = false;
    public bool m_DEBUGToggleActivePadConnection = false;
    private IUserServiceImpl m_cUserInfo;




    //Singleton-ish object
    private static UserService sm_cSingleton = null;

    /// <summary>
    /// Only the first instance registers for display info changes; duplicates destroy only this
    /// component.
    /// </summary>
    void Awake()
    {
        //Singleton-ish object
        if (null == sm_cSingleton)
        {
            sm_cSingleton = this;
            DontDestroyOnLoad(this);

            m_cUserInfo = new UserServiceImpl_Standalone();
            m_cUserInfo.RegisterOnActiveUserDisplayInfoChangedCallBack(CBOnActiveUserDisplayInfoChanged);
        }
        else
        {
            Destroy(this);
        }


    }

    void Update()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            sm_cSingleton.m_cUserInfo.Update();
        }
    }

    static public bool AnEngageUserButtonWasPressed()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.AnEngageUserButtonWasPressed();
        }

        return false;
    }

    /// <summary>
    /// Returns the invalid pad id when no instance exists.
    /// </summary>
    static public uint GetPadIdThatPressedTheEngageUserButton()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.GetPadIdThatPressedTheEngageUserButton();
        }

        return k_uPadId_Invalid;
    }


    static public int GetUserIdFromPadId(uint uPadId)
    {
        // An invalid pad maps to the invalid user id without asking the platform layer.
        if (uPadId != k_uPadId_Invalid && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.GetUserIdOfPad(uPadId);
        }

        return k_iUserId_Invalid;
    }

    static public void RequestUserSignIn(ulong uSystemControllerId, CB_OnSystemSignInUIClose delCallbackOnUserSignInSystemUIClose)
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            sm_cSingleton.m_cUserInfo.RequestUserSignIn(uSystemControllerId, delCallbackOnUserSignInSystemUIClose);
        }
    }

    /// <summary>
    /// Points the sign-in action's close callback at UserService before running the warning action.
    /// A picker opened after the warning then reports to CBOnUserRequestedSignInUICloses.
    /// </summary>
    static public void RequestUserSignInWithUserWarning()
    {
        if (null != sm_cSingleton)
        {
            sm_cSingleton.m_ActionInvokeSignInUIAfterUserWarning.m_CBOnSystemSignInClose_Custom = sm_cSingleton.CBOnUserRequestedSignInUICloses;
            sm_cSingleton.m_ActionOnSignInRequestedWithUserWarning.Execute();
        }
    }

    /// <summary>
    /// Returns false and stores nothing when no instance exists yet.
    /// </summary>
    static public bool RegisterUserNameChangedEvent(CB_OnActiveUserNameChanged callback)
    {
        if (sm_cSingleton == null)
        {
            return false;
        }

        sm_cSingleton.m_onActiveUserNameChangedEvent += callback;
        return true;
    }

    /// <summary>
    /// Returns false when no instance exists. Removing a callback that was never added has no
    /// effect.
    /// </summary>
    static public bool UnRegisterUserNameChangedEvent(CB_OnActiveUserNameChanged callback)
    {
        if (sm_cSingleton == null)
        {
            return false;
        }

        sm_cSingleton.m_onActiveUserNameChangedEvent -= callback;
        return true;
    }

    static public void SetActivePad(uint uPadIndex)
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            sm_cSingleton.m_cUserInfo.SetActivePad(uPadIndex, sm_cSingleton.CBOnActivePadDisconnected);
        }
    }

    /// <summary>
    /// The pad is set before the user. Listeners get the new name, and SaveLoadManager is told even
    /// when no instance exists.
    /// </summary>
    static public void SetActiveUserAndPad(int iUserId, uint uPadIndex)
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            sm_cSingleton.m_cUserInfo.SetActivePad(uPadIndex, sm_cSingleton.CBOnActivePadDisconnected);
            sm_cSingleton.m_cUserInfo.SetActiveUser(iUserId, sm_cSingleton.CBOnActiveUserSignedOut);
   
            if (sm_cSingleton.m_onActiveUserNameChangedEvent != null)
            {
                sm_cSingleton.m_onActiveUserNameChangedEvent.Invoke(GetActiveUsersGameDisplayName());
            }
        }

        SaveLoadManager.OnActiveUserWasSet();
    }

    static public int GetActiveUsersId()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.GetActiveUserId();
        }

        return k_iUserId_Invalid;
    }

    static public string GetActiveUserPlatformGUID()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.GetActiveUserPlatformGUID();
        }

        return string.Empty;
    }

    static public uint GetActivePad()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.GetActivePadId();
        }

        return k_uPadId_Invalid;
    }

    static public ulong GetActivePadSystemID()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.GetActivePadSystemID();
        }

        return k_ulPadSystemId_Invalid;
    }

    static public bool ThereIsAnActiveUser()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.ThereIsAnActiveUser();
        }

        return false;
    }

    static public bool ThereIsAnActivePad()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.ThereIsAnActivePad();
        }

        return false;
    }

    static public string GetActiveUsersGameDisplayName()
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            return sm_cSingleton.m_cUserInfo.GetActiveUsersGameDisplayName();
        }

        return string.Empty;
    }

    /// <summary>
    /// The name is trimmed to the given length with an ellipsis by UtilsText. The result is empty
    /// when no instance exists.
    /// </summary>
    static public string GetActiveUsersGameDisplayName_ValidateAndTrim(int iLengthToTrimTo)
    {
        if (null != sm_cSingleton && sm_cSingleton.m_cUserInfo != null)
        {
            string pszUserName = sm_cSingleton.m_cUserInfo.GetActiveUsersGameDisplayName();
            pszUserName = UtilsText.TrimWithEllipsis(pszUserName, iLengthToTrimTo);
            return pszUserName;
        }

        return string.Empty;
    }

    static public bool UserIdIsValid(int iUserId)
    {
        if(null == sm_cSingleton || sm_cSingleton.m_cUserInfo == null)
        {
            return true;
        }

        return (iUserId == k_iUserId_Invalid) ? false : true;
    }

    static public void InformGameHasResumed()
    {
        sm_cSingleton.m_cUserInfo.InformGameHasResumed();
    }

    //Outsource Functionality.
    void CBOnUserRequestedSignInUICloses(int iUserIdChosenInUserPicker)
    {
        // A cancelled picker (invalid id) or re-choosing the current user changes nothing. Picking
        // a different user is handled like a sign-out of the current one.
        if (iUserIdChosenInUserPicker == k_iUserId_Invalid ||
            GetActiveUsersId() == iUserIdChosenInUserPicker)
        {
            //Nothing to do
            return;
        }

        CBOnActiveUserSignedOut();
    }

    /// <summary>
    /// The save system is told first, then the configured sign-in changed action runs. Also reached
    /// when a different user is picked.
    /// </summary>
    void CBOnActiveUserSignedOut()
    {
        SaveLoadManager.OnActiveUserSignedOut();

        if (null != m_ActionOnActiveUserSignInChanged)
        {
            m_ActionOnActiveUserSignInChanged.Execute();
        }
    }

    /// <summary>
    /// Called by the platform layer for the pad set through SetActivePad or SetActiveUserAndPad.
    /// </summary>
    void CBOnActivePadDisconnected()
    {
        if (null != m_ActionOnActiveUserPadDisconnect)
        {
            m_ActionOnActiveUserPadDisconnect.Execute();
        }
    }

    void CBOnActiveUserDisplayInfoChanged()
    {
        if (m_onActiveUserNameChangedEvent != null)
        {
            m_onActiveUserNameChangedEvent.Invoke(GetActiveUsersGameDisplayName());
        }
    }

    /// <summary>
    /// Calls, including their argument evaluation, are removed unless USER_SERVICE_DEBUG_LOG is
    /// defined.
    /// </summary>
    [Conditional("USER_SERVICE_DEBUG_LOG")]
    void DEBUGLog(string strOutput)
    {
        OnScreenLog.Add(strOutput);
    }
}
