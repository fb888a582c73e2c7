using System.Reflection;
using UnityEngine;

public class Action_ShowGamerCard : ActionBase
{
    public string m_PlatformUIDOfUserToShow = string.Empty;

    public override void Execute()
    {
        // An empty id only logs a warning; the request below is still made.
        if (m_PlatformUIDOfUserToShow == string.Empty)
        {
            Debug.LogWarning("[" + Time.time + "] " + this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " m_PlatformUIDOfUserToShow is unset! This action will fail");
        }

        // With no active user, nothing is shown.
        if (UserService.ThereIsAnActiveUser() == true)
        {
            FriendService.ShowGamerCardForUser(UserService.GetActiveUsersId(), m_PlatformUIDOfUserToShow);
        }
    }
}
