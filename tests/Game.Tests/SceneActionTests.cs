using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneBuilders;

/// <summary>
/// The Action* scripts that stages, triggers and menu items run, each through its Execute.
/// </summary>
public class SceneActionTests : TestWorld
{
    /// <summary>
    /// Records the menu messages GameInput sends, as the menu scenes' listeners receive them.
    /// </summary>
    private class MenuMessages : IMenuInputListener
    {
        /// <summary>
        /// The two lists line up by index: entry i of each is one message and its parameter.
        /// </summary>
        public readonly List<Enums.InputMenuMessageID> m_ids = new List<Enums.InputMenuMessageID>();
        public readonly List<object> m_parameters = new List<object>();

        public void OnInputEvent(Enums.InputMenuMessageID ID, object parameter)
        {
            m_ids.Add(ID);
            m_parameters.Add(parameter);
        }
    }

    /// <summary>
    /// The setup runs while the object is inactive, so the action's start-up code sees the fields
    /// it sets. System.Action is written in full because this method's name hides it.
    /// </summary>
    private static T Action<T>(string name, System.Action<T> setUp = null) where T : ActionBase
    {
        GameObject go = Inactive(name);
        T action = go.AddComponent<T>();
        if (setUp != null)
        {
            setUp(action);
        }
        go.SetActive(true);
        return action;
    }

    /// <summary>A menu item with a collider and a localised text mesh, as the menus hold it.</summary>
    private static GameMenuItem MenuItem(string name)
    {
        GameObject go = Inactive(name);
        go.AddComponent<BoxCollider>();
        // The text is a child of the item, and its colour swap helper is the item's main text
        // swap.
        GameObject text = Text(name + "Text", go.transform).gameObject;
        GameMenuItem item = go.AddComponent<GameMenuItem>();
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        item.m_mainTextColourSwap = new[] { text.AddComponent<TextColourSwapHelper>() };
        go.SetActive(true);
        return item;
    }

    private static Camera TaggedCamera(string tag)
    {
        GameObject go = new GameObject(tag);
        // The camera setters find cameras by tag, so each camera gets its tag as well as its name.
        go.tag = tag;
        return go.AddComponent<Camera>();
    }

    [Fact]
    public void ATriggerRunsItsActionAShortTimeAfterTheCopEnters()
    {
        GameObject door = new GameObject("Door");
        GameObject triggerObject = Inactive("Trigger");
        triggerObject.AddComponent<BoxCollider>();
        ActionSetObjectsActive hide = triggerObject.AddComponent<ActionSetObjectsActive>();
        hide.m_platform = Enums.Platforms.Standalone;
        hide.m_active = false;
        hide.m_objects.Add(door);
        triggerObject.AddComponent<Trigger_Actions>();
        triggerObject.SetActive(true);
        GameObject cop = Inactive("Cop");
        cop.tag = "Player";
        cop.AddComponent<Animator>();
        cop.AddComponent<Rigidbody>();
        cop.AddComponent<Health>();
        cop.AddComponent<CapsuleCollider>();
        cop.AddComponent<PlayerWithGun>();
        cop.SetActive(true);
        // Only the cop's tag, health and collider matter here: it stands still.
        cop.GetComponent<PlayerWithGun>().enabled = false;
        EngineHost.Step();

        EngineHost.SendTriggerEnter(triggerObject, cop.GetComponent<Collider>());
        // Entering does not hide the door at once; the action runs within 0.2 s.
        Assert.True(door.activeSelf);
        EngineHost.StepSeconds(0.2f);
        Assert.False(door.activeSelf);
    }

    [Fact]
    public void ObjectSettersShowHideScaleAndReparentAndOnlyTheDesktopPlatformsSwitchObjects()
    {
        GameObject door = new GameObject("Door");
        GameObject hudItem = new GameObject("HudItem");
        GameObject hudGo = Inactive("Hud");
        HudGameItems hud = hudGo.AddComponent<HudGameItems>();
        hud.m_hudItemsToDisable.Add(hudItem);
        hudGo.SetActive(true);
        // PC counts as a desktop platform: the null entry is skipped, the door is hidden, and the
        // HUD items listed in m_hudItems are turned off too.
        Action<ActionSetObjectsActive>("HideOnPC", a => { a.m_platform = Enums.Platforms.PC; a.m_active = false; a.m_objects.Add(null); a.m_objects.Add(door); a.m_hudItems = hud; }).Execute();
        Assert.False(door.activeSelf);
        Assert.False(hudItem.activeSelf);
        Action<ActionSetObjectsActive>("ShowOnIOS", a => { a.m_platform = Enums.Platforms.IOS; a.m_objects.Add(door); }).Execute();
        // An IOS setter does nothing on this platform, so the door stays hidden.
        Assert.False(door.activeSelf);

        GameObject markerGo = Inactive("Marker");
        ScaleUpDown marker = markerGo.AddComponent<ScaleUpDown>();
        marker.m_scaleOnAwake = false;
        marker.m_scaleType = ScaleUpDown.ScaleType.OnceAndStay;
        marker.m_scale = Vector3.one;
        marker.m_markerSpeed = 10f;
        markerGo.SetActive(true);
        Action<ActionSetScale>("Grow", a => a.m_scaleScript = marker).Execute();
        EngineHost.StepSeconds(1f);
        // After a second of growing the x scale is past 1.9, and after a second of shrinking it is
        // back under 1.1.
        Assert.True(markerGo.transform.localScale.x > 1.9f);
        Action<ActionSetScale>("Shrink", a => { a.m_scaleScript = marker; a.m_scaleMode = ScaleUpDown.ScaleState.Down; }).Execute();
        EngineHost.StepSeconds(1f);
        Assert.True(markerGo.transform.localScale.x < 1.1f);

        GameObject from = new GameObject("From");
        GameObject to = new GameObject("To");
        new GameObject("A").transform.parent = from.transform;
        new GameObject("B").transform.parent = from.transform;
        Action<ActionSetNewParentObject>("Move", a => { a.m_fromObject = from; a.m_newParentObject = to; }).Execute();
        // Every child moves, not only the first.
        Assert.Equal(0, from.transform.childCount);
        Assert.Equal(2, to.transform.childCount);
    }

    [Fact]
    public void CameraSettersSwitchTheTaggedCameraAndADelayedOneOnlyWhenItsTimeComes()
    {
        Camera gui = TaggedCamera("GUICamera");
        Action<ActionSetCameraActive>("GuiOff", a => { a.m_cameraType = UtilsCamera.CameraType.Gui; a.m_activate = false; }).Execute();
        Assert.False(gui.enabled);

        Camera cutscene = new GameObject("CutsceneCamera").AddComponent<Camera>();
        ActionSetCameraActive2 later = Action<ActionSetCameraActive2>("Later", a => { a.m_camera = cutscene; a.m_activate = false; a.m_delay = 1f; });
        later.Execute();
        EngineHost.StepSeconds(0.5f);
        // Half a second into a 1 s delay the camera is still on; it turns off only after the
        // delay.
        Assert.True(cutscene.enabled);
        EngineHost.StepSeconds(0.6f);
        Assert.False(cutscene.enabled);
        // A negative delay applies at once, and m_activate left at its default turns the camera
        // back on.
        Action<ActionSetCameraActive2>("NegativeIsNow", a => { a.m_camera = cutscene; a.m_delay = -1f; }).Execute();
        Assert.True(cutscene.enabled);
    }

    [Fact]
    public void AnimatorSettersSetEachParameterTypeAndTheButtonFiresItsOffTrigger()
    {
        Animator animator = new GameObject("Animator").AddComponent<Animator>();
        // The default type is Bool, and a value of 1 gives true.
        Action<ActionSetAnimatorVariable>("Bool", a => { a.m_animator = animator; a.m_animatorPropertyNameToSet = "Open"; a.m_value = 1f; }).Execute();
        Action<ActionSetAnimatorVariable>("Int", a => { a.m_animator = animator; a.m_propertyType = ActionSetAnimatorVariable.PropertyType.Integer; a.m_animatorPropertyNameToSet = "Count"; a.m_value = 2.5f; }).Execute();
        Action<ActionSetAnimatorVariable>("Float", a => { a.m_animator = animator; a.m_propertyType = ActionSetAnimatorVariable.PropertyType.Float; a.m_animatorPropertyNameToSet = "Speed"; a.m_value = 0.5f; }).Execute();
        Action<ActionSetAnimatorVariable>("Trigger", a => { a.m_animator = animator; a.m_propertyType = ActionSetAnimatorVariable.PropertyType.Trigger; a.m_animatorPropertyNameToSet = "Pulse"; }).Execute();
        Assert.True(animator.GetBool("Open"));
        // A value of 2.5 set on an Integer parameter reads back as 2.
        Assert.Equal(2, animator.GetInteger("Count"));
        Assert.Equal(0.5f, animator.GetFloat("Speed"));
        Assert.True(animator.GetBool("Pulse"));
        EngineHost.StepSeconds(0.15f);
        // The trigger parameter is cleared again within 0.15 s.
        Assert.False(animator.GetBool("Pulse"));

        GameMenuItem button = MenuItem("Button");
        Animator buttonAnimator = new GameObject("ButtonAnimator").AddComponent<Animator>();
        Animator copAnimator = new GameObject("CopAnimator").AddComponent<Animator>();
        buttonAnimator.SetBool("On", true);
        Action<ActionSetButtonAnimatorVar>("ButtonAnim", a => { a.m_menuItem = button; a.m_animator = buttonAnimator; a.m_copAnimator = copAnimator; a.m_onTriggerVarName = "On"; a.m_offTriggerVarName = "Off"; }).Execute();
        // The button's On is cleared, and Off is set on both the button and cop animators.
        Assert.False(buttonAnimator.GetBool("On"));
        Assert.True(buttonAnimator.GetBool("Off"));
        Assert.True(copAnimator.GetBool("Off"));
    }

    [Fact]
    public void MenuItemSettersChangeStateTextAndVisibilityAndTheMenuRegistersAsADialog()
    {
        GameMenuItem item = MenuItem("Item");
        Action<ActionSetMenuItemState>("Disable", a => { a.m_MenuItemToSetStateOf = item; a.m_StateToSetItemTo = UtilsMenu.States.Disabled; }).Execute();
        Assert.Equal(UtilsMenu.States.Disabled, item.CurrentState);
        // Disabled also makes IsEnabled false.
        Assert.False(item.IsEnabled());

        Action<ActionSetMenuItemText>("Text", a => { a.m_menuItem = item; a.m_text = "LEVEL_NAME_BAUHAUS"; }).Execute();
        // The text is a localisation key and the item shows the localised name.
        Assert.Equal("Bauhaus", item.GetComponentInChildren<TextMesh>().text);

        // The null entry is skipped. Items stay visible until the 0.5 s delay has passed.
        Action<ActionSetMenuItemsVisibility>("Hide", a => { a.m_menuItems = new[] { item, null }; a.m_delay = 0.5f; }).Execute();
        EngineHost.StepSeconds(0.3f);
        Assert.True(item.IsVisible());
        EngineHost.StepSeconds(0.3f);
        Assert.False(item.IsVisible());

        GameObject menuGo = new GameObject("Dialog");
        BaseMenuController menu = menuGo.AddComponent<BaseMenuController>();
        // Only a menu marked as a pop-up dialog switches GameInput's dialog mode as it opens and
        // closes.
        menu.m_isAPopUpDialog = true;
        Action<ActionSetMenuActive>("Open", a => { a.m_controller = menu; a.m_active = true; }).Execute();
        Assert.True(GameInput.DialogModeIsActive());
        Action<ActionSetMenuActive>("Close", a => { a.m_controller = menu; a.m_active = false; }).Execute();
        Assert.False(GameInput.DialogModeIsActive());
    }

    [Fact]
    public void ChainedActionsRunInOrderAndTheNamedFunctionIsCalledOnItsInstance()
    {
        Camera gui = TaggedCamera("GUICamera");
        GameObject door = new GameObject("Door");
        ActionSetObjectsActive hide = Action<ActionSetObjectsActive>("Hide", a => { a.m_platform = Enums.Platforms.Standalone; a.m_active = false; a.m_objects.Add(door); });
        ActionCallNamedFunctionOfMonobehaviour call = Action<ActionCallNamedFunctionOfMonobehaviour>("Call", a => { a.m_InstanceToInvokeWith = hide; a.m_NameOfFunction = "Execute"; });
        ActionSetCameraActive guiOff = Action<ActionSetCameraActive>("GuiOff", a => a.m_activate = false);
        // Named-function calls chain like any action: the call runs hide's Execute, then guiOff
        // runs.
        Action<ActionExecuteMultipleActions>("Both", a => a.m_aActions = new ActionBase[] { call, guiOff }).Execute();
        Assert.False(door.activeSelf);
        Assert.False(gui.enabled);

        ActionCallNamedFunctionOfMonobehaviour missing = Action<ActionCallNamedFunctionOfMonobehaviour>("Missing", a => { a.m_InstanceToInvokeWith = hide; a.m_NameOfFunction = "NoSuchMethod"; });
        // The name is checked when the action starts up, not when it executes: the log line is
        // there although Execute is never called.
        Assert.Contains(EngineHost.Log, line => line.Contains("NoSuchMethod is not a public instance method of ActionSetObjectsActive"));
    }

    [Fact]
    public void DialogAndPauseActionsHideTheirDialogsRestoreThePopupCursorAndMuteTheLevel()
    {
        GameObject dialogGo = Inactive("Prompt");
        PromptDialog prompt = dialogGo.AddComponent<PromptDialog>();
        prompt.m_parentItem = new GameObject("PromptParent");
        prompt.m_message = new GameObject("Message").AddComponent<LocalisedText>();
        prompt.m_yesButton = MenuItem("Yes");
        dialogGo.SetActive(true);
        prompt.ShowDialog("LEVEL_NAME_BAUHAUS", new DialogButtonInfo());
        Action<ActionHideDialog>("HidePrompt", a => a.m_dialog = prompt).Execute();
        // Hiding clears the static IsDialogVisible as well as the dialog's parent.
        Assert.False(PromptDialog.IsDialogVisible);
        Assert.False(prompt.m_parentItem.activeSelf);

        GameObject padGo = Inactive("PadDialog");
        ActivePadReEngageDialog pad = padGo.AddComponent<ActivePadReEngageDialog>();
        pad.m_parentItem = new GameObject("PadParent");
        padGo.SetActive(true);
        pad.ShowDialog(null);
        Action<Action_ActivePadReEngage_Hide>("HidePad", a => a.m_dialog = pad).Execute();
        Assert.False(pad.m_parentItem.activeSelf);

        GameObject popupGo = Inactive("Popup");
        PopupBox popup = popupGo.AddComponent<PopupBox>();
        popup.m_parentItem = new GameObject("PopupParent");
        popup.m_localisedText = new GameObject("PopupText").AddComponent<LocalisedText>();
        popup.m_closeButton = MenuItem("Close");
        popupGo.SetActive(true);
        // With m_checkPauseButtonInUpdate off, this action pauses only when called, not from its
        // Update.
        ActionPauseGame pause = Action<ActionPauseGame>("Pause", a => a.m_checkPauseButtonInUpdate = false);
        Action<ActionNotifyPopupBoxGamePause>("Notify", a => { a.m_popupBox = popup; a.m_pauseGameAction = pause; }).Execute();
        popup.Show("LEVEL_NAME_BAUHAUS");
        pause.PauseGame(true);
        pause.PauseGame(false);
        // Once the popup is told about the pause action, a pause and unpause with the popup open
        // leaves the normal cursor.
        Assert.Equal(Enums.CursorType.Normal, GameCursor.GetCursorType());

        Camera gui = TaggedCamera("GUICamera");
        Camera score = TaggedCamera("ScoreCamera");
        GameObject retry = new GameObject("RetryMenu");
        // The GUI camera starts off and the game paused, so the asserts show that hiding the retry
        // menu resumes the game and switches the GUI camera back on and the score camera off.
        gui.enabled = false;
        UtilsMenu.PauseGame(true);
        Action<ActionHideRetryMenu>("HideRetry", a => a.m_retryMenu = retry).Execute();
        Assert.False(UtilsMenu.IsGamePaused());
        Assert.True(gui.enabled);
        Assert.False(score.enabled);
        Assert.False(retry.activeSelf);

        AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
        // The null entry is skipped; the music source is muted.
        Action<ActionMuteAudioSources>("Mute", a => { a.m_levelAudio.Add(music); a.m_levelAudio.Add(null); }).Execute();
        Assert.True(music.mute);
    }

    [Fact]
    public void MenuAndSceneOpenersSendTheirMessagesLoadTheLevelShowTheControlsAndQuit()
    {
        MenuMessages messages = new MenuMessages();
        GameInput.RegisterMenuListener(messages);
        Action<ActionShowCityMap>("CityMap").Execute();
        Action<ActionShowCredits>("Credits").Execute();
        ActionSelectLevelIfOnline select = Action<ActionSelectLevelIfOnline>("Select", a => a.m_levelName = "Bauhaus");
        select.Execute();
        Action<ActionCameraRotationZoom>("Zoom").Execute();
        Action<ActionTapButtonBase>("Tap").Execute();
        // Zoom and Tap send no menu message: only these three ids arrive, in this order.
        Assert.Equal(new[] { Enums.InputMenuMessageID.Show_CityMap, Enums.InputMenuMessageID.Show_CreditsFromLevels, Enums.InputMenuMessageID.SelectLevel }, messages.m_ids);
        // SelectLevel carries the action itself as its parameter.
        Assert.Same(select, messages.m_parameters[2]);

        GameObject controlsGo = Inactive("Controls");
        ControlsSceneManager controls = controlsGo.AddComponent<ControlsSceneManager>();
        controls.m_camera = new GameObject("ControlsCamera").AddComponent<Camera>();
        controls.m_parentItem = new GameObject("ControlsParent");
        GameObject standaloneGo = Inactive("StandaloneControls", controls.m_parentItem.transform);
        controls.m_standaloneControls = standaloneGo.AddComponent<ControlsUI>();
        ControlsInfo mouse = new GameObject("Mouse").AddComponent<ControlsInfo>();
        ControlsInfo pad = new GameObject("Pad").AddComponent<ControlsInfo>();
        pad.m_platform = ControlsInfo.ControllerPlatform.XboxPC;
        controls.m_standaloneControls.m_controlsInfo.AddRange(new[] { mouse, pad });
        controlsGo.SetActive(true);
        EngineHost.Step();
        Action<ActionActivateControlsMenu>("ShowControls", a => { a.m_controlsSceneManager = controls; a.m_active = true; }).Execute();
        Assert.True(controls.m_camera.enabled);
        Assert.True(mouse.gameObject.activeSelf);
        // With no pad choice saved, the mouse layout is shown and the pad layout hidden.
        Assert.False(pad.gameObject.activeSelf);

        // The scene is registered before loading, and the step after Execute lets the load finish.
        EngineHost.RegisterScene("Bauhaus", () => new GameObject("BauhausFloor"));
        Action<Action_DebugLoadLevel>("Load", a => a.m_LevelFileToLoad = "Bauhaus").Execute();
        EngineHost.Step();
        Assert.Equal("Bauhaus", Application.loadedLevelName);
        Action<ActionQuit>("Quit").Execute();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void PlatformServiceActionsOpenTheSignInFlowAndLeaveHelpAndTheGamerCardToThePlatform()
    {
        GameObject services = Inactive("Services");
        UserService users = services.AddComponent<UserService>();
        services.AddComponent<FriendService>();
        services.AddComponent<ConsoleUtilsService>();
        GameObject warning = new GameObject("Warning");
        users.m_ActionOnSignInRequestedWithUserWarning = Action<ActionSetObjectsActive>("WarnUser", a => { a.m_platform = Enums.Platforms.Standalone; a.m_active = false; a.m_objects.Add(warning); });
        users.m_ActionInvokeSignInUIAfterUserWarning = Action<Action_InvokeSystemUserSignInUI>("SignInAfterWarning", a => a.m_WarnActiveUser = false);
        services.SetActive(true);

        GameObject signedIn = new GameObject("SignedIn");
        ActionSetObjectsActive onClosed = Action<ActionSetObjectsActive>("OnClosed", a => { a.m_platform = Enums.Platforms.Standalone; a.m_active = false; a.m_objects.Add(signedIn); });
        ActionCallNamedFunctionOfMonobehaviour call = Action<ActionCallNamedFunctionOfMonobehaviour>("Call", a => { a.m_InstanceToInvokeWith = onClosed; a.m_NameOfFunction = "Execute"; });
        // With no warning, closing the sign-in UI runs m_ActionOnSignInUIClosed, here a named call
        // to onClosed's Execute.
        Action<Action_InvokeSystemUserSignInUI>("SignIn", a => { a.m_WarnActiveUser = false; a.m_ActionOnSignInUIClosed = call; }).Execute();
        Assert.False(signedIn.activeSelf);

        // Left at its defaults the action warns first: the user service runs its warning action
        // and gives the after-warning action a close callback.
        Action<Action_InvokeSystemUserSignInUI>("SignInWarned").Execute();
        Assert.False(warning.activeSelf);
        Assert.NotNull(users.m_ActionInvokeSignInUIAfterUserWarning.m_CBOnSystemSignInClose_Custom);
        users.m_ActionInvokeSignInUIAfterUserWarning.Execute();
        // Running the after-warning action signs in the local standalone user.
        Assert.Equal(UserServiceImpl_Standalone.k_iLocalUserId, UserService.GetActiveUsersId());

        Action<ActionXbone_InvokeSystemHelpUI>("Help").Execute();
        // On this platform help and the gamer card only log; with no user id set, the gamer card
        // logs that the id is unset.
        Assert.Contains(EngineHost.Log, line => line.Contains("no system help UI on this platform"));
        Action<Action_ShowGamerCard>("GamerCard").Execute();
        Assert.Contains(EngineHost.Log, line => line.Contains("m_PlatformUIDOfUserToShow is unset"));
    }
}
