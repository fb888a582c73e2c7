using UnityEngine;

public class Action_InvokeSystemUserSignInUI : ActionBase
{
    //Use to call functions on other objects
    public ActionCallNamedFunctionOfMonobehaviour m_ActionOnSignInUIClosed;

    //Use this one to execute an action once and then remove itself.
    private ActionCallNamedFunctionOfMonobehaviour m_ActionOnSignInUIClosedOverride = null;

    /// <summary>
    /// When true and a user is already active, sign-in goes through the warning flow instead of
    /// opening the picker directly.
    /// </summary>
    public bool m_WarnActiveUser = true;
    /// <summary>
    /// UserService sets this before its warning flow runs this action, so the picker's close result
    /// goes to UserService rather than to m_ActionOnSignInUIClosed. Once set, it stays set for
    /// later runs.
    /// </summary>
    public UserService.CB_OnSystemSignInUIClose m_CBOnSystemSignInClose_Custom { get; set; }

    public override void Execute()
    {
        if (UserService.ThereIsAnActiveUser() == true && m_WarnActiveUser == true)
        {
            UserService.RequestUserSignInWithUserWarning();
        }
        else
        {
            //Mostly used to override the callback which in this case is another action...
            if (m_CBOnSystemSignInClose_Custom != null)
            {
                // The picker is opened for the active pad's system id, so it appears for whoever
                // holds that pad.
                UserService.RequestUserSignIn(UserService.GetActivePadSystemID(), m_CBOnSystemSignInClose_Custom);
            }
            else
            {
                UserService.RequestUserSignIn(UserService.GetActivePadSystemID(), CB_OnSystemSignInUIClose);
            }
        }
    }

    private void CB_OnSystemSignInUIClose(int iUserId)
    {
        if (null != m_ActionOnSignInUIClosed)
        {
            m_ActionOnSignInUIClosed.Execute();
        }
    }


    private void CB_OnSystemSignInUICloseOverride(int iUserId)
    {
        if (null != m_ActionOnSignInUIClosedOverride)
        {
            m_ActionOnSignInUIClosedOverride.Execute();

            //Do once
            m_ActionOnSignInUIClosedOverride = null;
        }
    }

}
