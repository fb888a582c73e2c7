#define WAIT_FOR_USER_DEBUG

using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

public class WaitForUserButtonPress : MonoBehaviour
{
    enum State
    {
        LastStateInitialValue = 0,
        NoActiveGamePads,
        WaitingForButtonPress,
        ButtonPressed_NoUser_InformMustSignIn, // inform user that they must sign in to continue
        ButtonPressed_ValidUser_Ready, // in order to play music and show key art, we need to know who owns this pad
    }
    State m_eLastState;
    State m_eState = State.NoActiveGamePads;

    UInt32 m_uPadIndexOfPressedButton = uint.MaxValue;
    /// <summary>
    /// Equals int.MinValue; kept apart from -1, which marks a cancelled sign-in.
    /// </summary>
    const int km_UserId_InitialisationValue = -2147483648;
    const int km_UserId_SignInUIWasCancelled = -1;
    int m_iSignedInUserId = km_UserId_InitialisationValue;

    enum InformMustSignIn
    {
        InitialisationValue = 0,
        DialogInvoked,
        DialogClosed_Ok,
    }
    InformMustSignIn m_eInformMustSignInState;

    public ActionShowDialog m_ActionShowMustSignInDialog;   // unique(ish) dialog for this specific time when the system tells us the game MUST have a valid user signed in
    public ActionBase m_ActionOnActiveUserConfirmed;        // fire this when we have a logged in player ready to carry on a bit further down the flow


    public void CB_OnInformSignInDialogClosed()
    {
        m_eInformMustSignInState = InformMustSignIn.DialogClosed_Ok;
    }

    /// <summary>
    /// True for exactly one Update after SetNewState changed the state, because Update ends by
    /// calling SetNewState again with the same value when nothing changes.
    /// </summary>
    bool IsFirstFrameOfState()
    {
        return !(m_eLastState == m_eState);
    }
    void SetNewState(State eNewState)
    {
        m_eLastState = m_eState;
        m_eState = eNewState;
    }
    State GetCurrentState()
    {
        return m_eState;
    }

    void Awake()
    {}
    void OnEnable()
    {
        // Setting a throwaway state first makes the last state differ from NoActiveGamePads, so
        // re-enabling the component always counts as the first frame of that state.
        SetNewState(State.LastStateInitialValue);
        SetNewState(State.NoActiveGamePads);
    }

    void Update()
    {
        if (IsFirstFrameOfState())
        {
            DEBUGScreenLog("[" + Time.time + "] > WaitForUserButtonPress: State Changed to " + m_eState + " (last state: " + m_eLastState + ")");
        }

        State eNewState = GetCurrentState();

        // Only "progress" the state if we have an active pad/controller
        if (GetCurrentState() != State.NoActiveGamePads && !GameInput.AtLeastOnePadIsActive())
        {
            eNewState = State.NoActiveGamePads;
        }
        else
        {
            switch (GetCurrentState())
            {
                case State.NoActiveGamePads:
                    {
                        eNewState = Update_NoActiveGamePads();
                        break;
                    }
                case State.WaitingForButtonPress:
                    {
                        eNewState = Update_WaitingForButtonPress();
                        break;
                    }
                case State.ButtonPressed_NoUser_InformMustSignIn:
                    {
                        eNewState = Update_ButtonPressed_NoUser_InformMustSignIn();
                        break;
                    }
                case State.ButtonPressed_ValidUser_Ready:
                    {
                        // Runs once per entry into this state; the state has no exit, so the
                        // active user is set and the next action fired only once per entry.
                        if (IsFirstFrameOfState())
                        {
                            DEBUGScreenLog("[" + Time.time + "] " + GetType().Name + "(" + gameObject.GetInstanceID() + ")." + MethodInfo.GetCurrentMethod().Name + " Setting Active User...");
                            UserService.SetActiveUserAndPad(m_iSignedInUserId, m_uPadIndexOfPressedButton);
                            FriendService.SetPresenceForActiveUser(FriendService.UserPresence.MainMenu);
                            
                            DEBUGScreenLog("[" + Time.time + "] " + GetType().Name + "(" + gameObject.GetInstanceID() + ")." + MethodInfo.GetCurrentMethod().Name + "... XUID of Active user is: " + UserService.GetActiveUserPlatformGUID());

                            m_ActionOnActiveUserConfirmed.Execute();
                        }
                        break;
                    }
            }
        }

        // Always called, even when the state is unchanged, so the last state catches up and the
        // first-frame check turns false from the next frame on.
        SetNewState(eNewState);
    }

    State Update_NoActiveGamePads()
    {
        if (GameInput.AtLeastOnePadIsActive())
        {
            return State.WaitingForButtonPress;
        }

        return GetCurrentState();
    }
    State Update_WaitingForButtonPress()
    {
        if (IsFirstFrameOfState())
        {
            // Cleared on each entry so a pad index from an earlier press cannot leak into this
            // attempt.
            m_uPadIndexOfPressedButton = uint.MaxValue;
        }

        if (UserService.AnEngageUserButtonWasPressed())
        {
            m_uPadIndexOfPressedButton = UserService.GetPadIdThatPressedTheEngageUserButton();
            // A bad or inactive pad is only logged; the flow carries on with that index and relies
            // on the user lookup to find no valid user.
            if (m_uPadIndexOfPressedButton == uint.MaxValue || !GameInput.PadIsActive(m_uPadIndexOfPressedButton))
            {
                UnityEngine.Debug.LogError(string.Format("{0}::{1}.{2} - Pad {3} that pressed A appears to have a bad pad index, or to be inactive", gameObject.name, MethodInfo.GetCurrentMethod().DeclaringType.Name, MethodInfo.GetCurrentMethod().Name, m_uPadIndexOfPressedButton));
            }

            // We can't just show the user the main menu right now because we don't know who is signed in on this pad, if anyone
            int iUserId = UserService.GetUserIdFromPadId(m_uPadIndexOfPressedButton);
            if (UserService.UserIdIsValid(iUserId))
            {
                m_iSignedInUserId = iUserId;

                return State.ButtonPressed_ValidUser_Ready;
            }
            else
            {
                return State.ButtonPressed_NoUser_InformMustSignIn;
            }
        }
        else    // remain in the WaitingForButtonPress state
        {
            return GetCurrentState();
        }
    }
    State Update_ButtonPressed_NoUser_InformMustSignIn()
    {
        if (IsFirstFrameOfState())
        {
            // inform the user that they must be signed in to be able to play the
            //   game, stay here in this state until they confirm they have acknowledged
            UserService.SetActivePad(m_uPadIndexOfPressedButton);

            // Set before the dialog is shown so a close callback fired during Execute is not
            // overwritten.
            m_eInformMustSignInState = InformMustSignIn.DialogInvoked;

            m_ActionShowMustSignInDialog.Execute();     // Inform the user they MUST sign in, then we continue on with the flow
        }
        else
        {
            // After the dialog closes the player goes back to pressing the button again, rather
            // than straight on, so whoever owns the pad is looked up fresh.
            if (m_eInformMustSignInState == InformMustSignIn.DialogClosed_Ok)
            {
                return State.WaitingForButtonPress;
            }
        }
        
        return GetCurrentState();
    }


    /// <summary>
    /// Calls are compiled away when WAIT_FOR_USER_DEBUG is not defined, including building the
    /// string arguments.
    /// </summary>
    [Conditional("WAIT_FOR_USER_DEBUG")]
    void DEBUGScreenLog(string strLogString)
    {
        OnScreenLog.Add(strLogString);
    }

    public void OnGamepadStateChangeEvent(UInt32 ctrlIndex, Boolean isConnected)
    {
        DEBUGScreenLog("[" + Time.time + "]> pad state change detected! " + ctrlIndex + (isConnected == true ? " connected" : " disconnected"));
    }

}
