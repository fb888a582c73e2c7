/// <summary>
/// The platform's user and pad layer behind UserService: who the active user is, which pad they
/// use, sign-in and the engage button.
/// </summary>
public interface IUserServiceImpl
{
    /// <summary>
    /// Called every frame by UserService.
    /// </summary>
    void Update();

    /// <summary>
    /// The callback runs when the active user's display info changes.
    /// </summary>
    void RegisterOnActiveUserDisplayInfoChangedCallBack(UserService.CB_OnActiveUserDisplayInfoChanged callback);

    /// <summary>
    /// True when a pad pressed the button that engages a user.
    /// </summary>
    bool AnEngageUserButtonWasPressed();

    /// <summary>
    /// The pad that pressed the engage button; UserService.k_uPadId_Invalid when none did.
    /// </summary>
    uint GetPadIdThatPressedTheEngageUserButton();

    /// <summary>
    /// The user signed in on the pad; UserService.k_iUserId_Invalid when none is.
    /// </summary>
    int GetUserIdOfPad(uint uPadId);

    /// <summary>
    /// Opens the sign-in UI for the controller; the callback gets the chosen user id when it
    /// closes.
    /// </summary>
    void RequestUserSignIn(ulong uSystemControllerId, UserService.CB_OnSystemSignInUIClose callback);

    /// <summary>
    /// Makes the pad the active one; the callback runs when it disconnects.
    /// </summary>
    void SetActivePad(uint uPadIndex, UserService.CB_OnActivePadDisconnect callback);

    /// <summary>
    /// Makes the user the active one; the callback runs when they sign out.
    /// </summary>
    void SetActiveUser(int iUserId, UserService.CB_OnActiveUserSignOut callback);

    /// <summary>
    /// The active user's id; UserService.k_iUserId_Invalid when there is none.
    /// </summary>
    int GetActiveUserId();

    /// <summary>
    /// The active user's platform id as text.
    /// </summary>
    string GetActiveUserPlatformGUID();

    /// <summary>
    /// The active pad's id; UserService.k_uPadId_Invalid when there is none.
    /// </summary>
    uint GetActivePadId();

    /// <summary>
    /// The active pad's system id; UserService.k_ulPadSystemId_Invalid when there is none.
    /// </summary>
    ulong GetActivePadSystemID();

    /// <summary>
    /// True when a user is active.
    /// </summary>
    bool ThereIsAnActiveUser();

    /// <summary>
    /// True when a pad is active.
    /// </summary>
    bool ThereIsAnActivePad();

    /// <summary>
    /// The active user's display name.
    /// </summary>
    string GetActiveUsersGameDisplayName();

    /// <summary>
    /// Told when the game resumes after a pause.
    /// </summary>
    void InformGameHasResumed();
}
