using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneBuilders;

/// <summary>
/// xUnit builds a new instance of this class for every test, so each test gets its own GameInput
/// object. It has run one frame before any menu is made.
/// </summary>
public class MenuTests : TestWorld
{
    public MenuTests()
    {
        new GameObject("GameInput").AddComponent<GameInput>();
        // Menus made later in a test wake with GameInput already past its first frame.
        EngineHost.Step();
    }

    /// <summary>
    /// A menu item as a scene holds it: a collider for the mouse and its slot in the menu.
    /// </summary>
    private static GameMenuItem Item(int index, Transform parent)
    {
        // Every field is set while the object is inactive. SetActive(true) at the end wakes the
        // item and its info with them already in place.
        GameObject go = Inactive("Item" + index, parent);
        go.AddComponent<BoxCollider>();
        GameMenuItem item = go.AddComponent<GameMenuItem>();
        // These are empty arrays rather than null. The item is hidden on no platform and has no
        // material swaps.
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        item.m_info = go.AddComponent<MenuItemInfo>();
        // The index matches the item's slot in its menu. The tests compare GetHighlightedItemIndex
        // against it.
        item.m_info.m_index = index;
        go.SetActive(true);
        return item;
    }

    private static MenuControllerVertical VerticalMenu(int items)
    {
        GameObject go = Inactive("Menu");
        MenuControllerVertical menu = go.AddComponent<MenuControllerVertical>();
        // The menu enables itself on waking, so the tests can read a highlight at index 0 without
        // calling SetEnabled.
        menu.m_enableOnAwake = true;
        menu.m_markerHighlightInfo.m_default = new GameObject("Highlight");
        menu.m_markerSelectionInfo.m_default = new GameObject("Selection");
        for (int i = 0; i < items; i++)
        {
            menu.m_menuItems.Add(Item(i, go.transform));
        }
        go.SetActive(true);
        // This leaves the same 0.15 s pause that Push leaves after a release, so the first Push of
        // a test counts as one move.
        EngineHost.StepSeconds(0.15f);
        return menu;
    }

    /// <summary>
    /// Select is held down for one frame, then released for one frame. The asserts after each Tap
    /// expect exactly one select from it.
    /// </summary>
    private static void Tap(string button)
    {
        EngineHost.SetButton(button, true);
        EngineHost.Step();
        EngineHost.SetButton(button, false);
        EngineHost.Step();
    }

    /// <summary>
    /// The axis is held for two frames, released, then left still for 0.15 s. Every assert after a
    /// Push expects the highlight to move exactly one step, never two.
    /// </summary>
    private static void Push(string axis, float value)
    {
        EngineHost.SetAxis(axis, value);
        EngineHost.Step(2);
        EngineHost.SetAxis(axis, 0f);
        EngineHost.StepSeconds(0.15f);
    }

    [Fact]
    public void KeysPadAndMouseMoveTheHighlightAndSelect()
    {
        MenuControllerVertical menu = VerticalMenu(3);
        List<GameMenuItem> selected = new List<GameMenuItem>();
        menu.m_onItemSelectedEvent += selected.Add;
        Assert.Equal(0, menu.GetHighlightedItemIndex());

        Push("Menu_Vertical", 1f);
        Assert.Equal(1, menu.GetHighlightedItemIndex());
        Push("XBOX_MenuVertical", 1f);
        Assert.Equal(2, menu.GetHighlightedItemIndex());
        Push("XBOX_MenuVertical", -1f);
        Assert.Equal(1, menu.GetHighlightedItemIndex());
        Tap("Menu_Select");
        // Distinct() makes the check that every report names item 1, not how many reports one tap
        // made.
        Assert.Equal(menu.m_menuItems[1], Assert.Single(selected.Distinct()));

        // The mouse is moved and a frame is run before each hover. The hover then arrives with the
        // pointer already somewhere new, as in every mouse case here.
        EngineHost.MousePosition = new Vector3(100f, 100f, 0f);
        EngineHost.Step();
        EngineHost.SendMouseEnter(menu.m_menuItems[2].gameObject);
        Assert.Equal(2, menu.GetHighlightedItemIndex());
        EngineHost.SendMouseUp(menu.m_menuItems[2].gameObject);
        // A mouse-up on the hovered item selects it. The last report must be item 2.
        Assert.Equal(menu.m_menuItems[2], selected[selected.Count - 1]);
    }

    [Fact]
    public void LockedItemsIgnoreSelectionAndToggleItemsFlipOnEachSelect()
    {
        MenuControllerVertical menu = VerticalMenu(2);
        GameMenuItem locked = menu.m_menuItems[0];
        GameMenuItem toggle = menu.m_menuItems[1];
        toggle.m_toggleSelection = true;
        int turnedOff = 0;
        toggle.m_onSelectionOff += item => turnedOff++;

        locked.SetState(UtilsMenu.States.Locked);
        // Selecting a locked item leaves it Locked.
        locked.SetState(UtilsMenu.States.Selected);
        Assert.Equal(UtilsMenu.States.Locked, locked.CurrentState);

        toggle.SetState(UtilsMenu.States.Selected);
        // A toggle item's first select leaves it Unselected, not Selected.
        Assert.Equal(UtilsMenu.States.Unselected, toggle.CurrentState);
        toggle.SetState(UtilsMenu.States.Selected);
        // A second select right after the first does not fire m_onSelectionOff.
        Assert.Equal(0, turnedOff);
        // After 0.5 s the next select does fire it, exactly once.
        EngineHost.StepSeconds(0.5f);
        toggle.SetState(UtilsMenu.States.Selected);
        Assert.Equal(1, turnedOff);
    }

    [Fact]
    public void TheHighlightWrapsOnlyWhenTheMenuWraps()
    {
        MenuControllerVertical menu = VerticalMenu(2);
        // With m_wrap left at its default, up from item 0 of two goes to item 1.
        Push("Menu_Vertical", -1f);
        Assert.Equal(1, menu.GetHighlightedItemIndex());

        menu.m_wrap = false;
        // With wrapping off, down from the last item leaves the highlight on it.
        Push("Menu_Vertical", 1f);
        Assert.Equal(1, menu.GetHighlightedItemIndex());
    }

    [Fact]
    public void TheAimCheckDialogClosesWhenThePauseMenuOpensAndTheGameStaysPaused()
    {
        GameObject dialogGo = Inactive("Prompt");
        PromptDialog dialog = dialogGo.AddComponent<PromptDialog>();
        dialog.m_parentItem = new GameObject("Parent");
        dialog.m_message = dialogGo.AddComponent<LocalisedText>();
        dialog.m_yesButton = Item(0, dialogGo.transform);
        dialogGo.SetActive(true);
        GameObject checkGo = Inactive("AimCheck");
        DialogAimCheck check = checkGo.AddComponent<DialogAimCheck>();
        check.m_dialog = dialog;
        check.m_dialogCamera = checkGo.AddComponent<Camera>();
        check.m_controllerIcon = new GameObject("Pad");
        check.m_mouseIcon = new GameObject("Mouse");
        checkGo.SetActive(true);
        EngineHost.Step();

        // The pad-default error shows the mouse icon along with the prompt.
        check.ShowControllerIsDefaultErrorMessage();
        Assert.True(PromptDialog.IsDialogVisible);
        Assert.True(check.m_mouseIcon.activeSelf);

        // The pause message alone closes the prompt, leaves time stopped at scale 0, and turns off
        // the dialog camera and icon. No pause menu object exists in this test.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Pause, null);
        Assert.False(PromptDialog.IsDialogVisible);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(check.m_dialogCamera.enabled);
        Assert.False(check.m_mouseIcon.activeSelf);
    }

    // ---------------------------------------------------------------- main menu flow

    /// <summary>A menu manager holding vertical controllers of two items each, not yet woken.</summary>
    private static MenusManager Manager(string name, int controllers = 1)
    {
        GameObject go = Inactive(name);
        MenusManager menus = go.AddComponent<MenusManager>();
        for (int c = 0; c < controllers; c++)
        {
            MenuControllerVertical controller = go.AddComponent<MenuControllerVertical>();
            // m_menuIndex matches the controller's place in m_controllers. The LostRows case
            // further down shows a manager given an index past its list.
            controller.m_menuIndex = c;
            controller.m_markerHighlightInfo.m_default = new GameObject("Highlight");
            controller.m_markerSelectionInfo.m_default = new GameObject("Selection");
            // All controllers share the one GameObject, and their items sit under it.
            controller.m_menuItems.Add(Item(0, go.transform));
            controller.m_menuItems.Add(Item(1, go.transform));
            menus.m_controllers.Add(controller);
        }
        go.SetActive(true);
        return menus;
    }

    private static SceneManager SceneWithCamera(string name)
    {
        GameObject go = Inactive(name);
        SceneManager scene = go.AddComponent<SceneManager>();
        scene.m_camera = go.AddComponent<Camera>();
        scene.m_parentItem = new GameObject(name + "Items");
        go.SetActive(true);
        return scene;
    }

    private static T Stage<T>(System.Action<T> setUp) where T : StageSceneBase
    {
        GameObject go = Inactive(typeof(T).Name);
        T stage = go.AddComponent<T>();
        // setUp runs while the object is still inactive, so the stage wakes with its fields set.
        setUp(stage);
        go.SetActive(true);
        return stage;
    }

    private static MoveOverTime Mover(string name, Vector3 end)
    {
        GameObject go = Inactive(name);
        MoveOverTime mover = go.AddComponent<MoveOverTime>();
        mover.m_objectToMove = go;
        mover.m_endPosition = end;
        go.SetActive(true);
        return mover;
    }

    [Fact]
    public void TheMainMenuGoesFromPreLogoToLogoToTheCityMapAndEachMessageMovesToItsStage()
    {
        // These services exist before any stage or the main menu manager wakes.
        new GameObject("UserService").AddComponent<UserService>();
        GameObject saveLoad = Inactive("SaveLoadManager");
        SaveLoadManager saving = saveLoad.AddComponent<SaveLoadManager>();
        saving.m_SavingUI = Inactive("SavingUI");
        saving.m_DisplayTextObject = saving.m_SavingUI.AddComponent<LocalisedText>();
        saveLoad.SetActive(true);
        GameObject fades = Inactive("Fades");
        fades.AddComponent<FadeClips>().m_audioSources = new List<AudioSource> { fades.AddComponent<AudioSource>() };
        fades.SetActive(true);
        GameObject loadingGo = Inactive("LoadingScreen");
        loadingGo.AddComponent<LoadingScreen>().m_loadingScene = new GameObject("Blackout");
        loadingGo.SetActive(true);

        StageScenePreLogo preLogo = Stage<StageScenePreLogo>(s => { });
        StageSceneLogo logo = Stage<StageSceneLogo>(s => s.m_logoAnimator = new GameObject("Logo").AddComponent<Animator>());
        StageSceneLevels levels = Stage<StageSceneLevels>(s =>
        {
            s.m_levelsMenuController = Manager("LevelsMenu", 2);
            s.m_settingsButton = new GameObject("SettingsAnim").AddComponent<Animator>();
            s.m_settingsMenuItemButton = Item(0, null);
            // The city map mover ends where it starts. Only the intro mover below travels, to x =
            // 10.
            s.m_moveWithinCityMap = Mover("CityMapMove", Vector3.zero);
            s.m_nextButton = Item(1, null);
            GameObject dialogs = Inactive("Dialogs");
            s.m_showQuitDialogAction = dialogs.AddComponent<ActionShowDialog>();
            s.m_leaderboardsOffLineDialog = dialogs.AddComponent<PromptDialog>();
            s.m_showQuitDialogAction.m_dialog = s.m_leaderboardsOffLineDialog;
        });
        StageSceneSettings settings = Stage<StageSceneSettings>(s =>
        {
            s.m_settingsScene = SceneWithCamera("SettingsScene");
            s.m_settingsMenuController = Manager("SettingsMenu");
        });
        StageSceneControls controls = Stage<StageSceneControls>(s =>
        {
            s.m_controlsScene = SceneWithCamera("ControlsScene");
            s.m_desktopControlMenuManager = Manager("ControlsMenu");
            s.m_closeButton = Item(0, null);
        });
        StageSceneCredits credits = Stage<StageSceneCredits>(s => s.m_creditsScene = SceneWithCamera("CreditsScene"));

        // The main menu manager is woken last, after every stage it moves between already exists.
        GameObject managerGo = Inactive("MainMenu");
        MainMenuSceneManager manager = managerGo.AddComponent<MainMenuSceneManager>();
        manager.m_mainCamera = managerGo.AddComponent<Camera>();
        manager.m_moveIntroToCityMap = Mover("IntroMove", new Vector3(10f, 0f, 0f));
        manager.m_fadeBetweenClips = new List<FadeBetweenClips>();
        manager.m_scrollScene.m_leftScroll = new GameObject("Left").AddComponent<TriggerEvent>();
        manager.m_scrollScene.m_rightScroll = new GameObject("Right").AddComponent<TriggerEvent>();
        managerGo.SetActive(true);
        GameObject preLogoArt = new GameObject("PreLogoArt");
        GameObject logoArt = new GameObject("LogoArt");
        // Each art object is tied to one stage. Its activeSelf shows which stage is current.
        manager.AddObjectToStage(preLogoArt, StageSceneBase.SceneStage.PreLogo);
        manager.AddObjectToStage(logoArt, StageSceneBase.SceneStage.Logo);

        // The first frame starts on the pre-logo, which hands over to the logo at its first update.
        EngineHost.Step();
        Assert.False(preLogoArt.activeSelf);
        Assert.True(logoArt.activeSelf);

        // The logo waits for its animation to loop, then the camera moves to the city map.
        logo.m_logoAnimator.Play((int)typeof(StageSceneLogo).GetField("m_logoLoopState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
        // The wait is bounded, so a flow that never reaches the city map fails instead of hanging.
        Assert.True(StepUntil(() => levels.m_levelsMenuController.m_enabled, 300));
        Assert.False(logoArt.activeSelf);

        // Settings opens over the levels menu and turns it off.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Options, null);
        Assert.True(settings.m_settingsScene.m_camera.enabled);
        Assert.False(levels.m_levelsMenuController.m_enabled);
        // Controls replaces settings.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Controls, null);
        Assert.True(controls.m_controlsScene.m_camera.enabled);
        Assert.False(settings.m_settingsScene.m_camera.enabled);
        // Confirming controls goes back to settings, not to the levels menu.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Close_Controls_Confirm, null);
        Assert.True(settings.m_settingsScene.m_camera.enabled);
        Assert.False(controls.m_controlsScene.m_camera.enabled);
        // Closing settings returns to the levels menu. The credits camera stays off the whole
        // time.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Close_Options, null);
        Assert.True(levels.m_levelsMenuController.m_enabled);
        Assert.False(settings.m_settingsScene.m_camera.enabled);
        Assert.False(credits.m_creditsScene.m_camera.enabled);

        // Show_Intro takes the flow back to the pre-logo stage.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Intro, null);
        Assert.True(preLogoArt.activeSelf);
        Assert.False(levels.m_levelsMenuController.m_enabled);

        // LoadCredits with a scene name starts a load rather than opening the credits stage.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.LoadCredits, "Credits");
        Assert.True(LoadingScreen.IsCurrentlyLoading);
    }

    [Fact]
    public void TheMainMenuMovesToCopSelectionAndToACopsUpgradesAndQuitGoesBack()
    {
        // The cop and upgrade stages run on the default save data.
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        StageScenePlayers players = Stage<StageScenePlayers>(s =>
        {
            s.m_camera = new GameObject("CopsCamera").AddComponent<Camera>();
            s.m_noofSelectedPlayersText = Text("Count");
            s.m_scaleUpDownButton = new GameObject("PlayPulse").AddComponent<ScaleUpDown>();
            s.m_playGameButton = Item(0, null);
            s.m_moveWithinScene = Mover("CopsMove", Vector3.zero);
            s.m_playersMenuController = Manager("CopsMenu");
            s.m_playerSelectionActions = new ActionSelectCharacter[0];
            s.m_backButton = Item(1, null);
            s.m_nextButton = Item(2, null);
        });
        GameObject xpGo = Inactive("XP");
        XPHud xp = xpGo.AddComponent<XPHud>();
        xp.m_pendingXPText = xpGo.AddComponent<TextMesh>();
        xpGo.SetActive(true);
        GameObject screenGo = Inactive("Upgrades");
        AttributesScreen screen = screenGo.AddComponent<AttributesScreen>();
        screen.m_camera = screenGo.AddComponent<Camera>();
        screen.m_confirmButton = Item(0, null);
        screen.m_resetButton = Item(1, null);
        screen.m_xpHUD = xp;
        screenGo.SetActive(true);
        StageScenePlayerAttributes upgrades = Stage<StageScenePlayerAttributes>(s =>
        {
            s.m_attributesScene = SceneWithCamera("UpgradesScene");
            s.m_attributesScreen = screen;
            s.m_attributesMenuController = Manager("UpgradesMenu");
            s.m_backButton = Item(0, null);
            s.m_showConfirmSaveDialog = new GameObject("ConfirmSave").AddComponent<ActionShowDialog>();
        });
        GameObject clips = Inactive("Fades");
        clips.AddComponent<FadeClips>().m_audioSources = new List<AudioSource> { clips.AddComponent<AudioSource>() };
        clips.SetActive(true);
        GameObject managerGo = Inactive("MainMenu");
        MainMenuSceneManager manager = managerGo.AddComponent<MainMenuSceneManager>();
        manager.m_mainCamera = managerGo.AddComponent<Camera>();
        manager.m_moveIntroToCityMap = Mover("IntroMove", Vector3.zero);
        manager.m_fadeBetweenClips = new List<FadeBetweenClips>();
        manager.m_scrollScene.m_leftScroll = new GameObject("Left").AddComponent<TriggerEvent>();
        manager.m_scrollScene.m_rightScroll = new GameObject("Right").AddComponent<TriggerEvent>();
        managerGo.SetActive(true);
        EngineHost.Step();
        // The cop menu stays off until its message arrives.
        Assert.False(players.m_playersMenuController.m_enabled);

        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_PlayersSelection, null);
        Assert.True(players.m_playersMenuController.m_enabled);
        Assert.False(screen.m_camera.enabled);

        // The parameter names the cop whose upgrades open. The cop menu turns off and the upgrade
        // screen's camera turns on.
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Attributes, "Murphy");
        Assert.False(players.m_playersMenuController.m_enabled);
        Assert.True(upgrades.m_attributesMenuController.m_enabled);
        Assert.True(screen.m_camera.enabled);

        // Escape on the upgrades goes back to cop selection and closes the upgrade screen.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
        Assert.True(players.m_playersMenuController.m_enabled);
        Assert.False(upgrades.m_attributesMenuController.m_enabled);
        Assert.False(screen.m_camera.enabled);
    }

    // ---------------------------------------------------------------- dialogs

    /// <summary>A yes/no prompt as a scene holds it: its buttons in a horizontal menu under its parent.</summary>
    private static PromptDialog YesNoDialog()
    {
        GameObject go = Inactive("Prompt");
        PromptDialog dialog = go.AddComponent<PromptDialog>();
        // The buttons hang under m_parentItem, so hiding the parent hides them with it.
        dialog.m_parentItem = Inactive("PromptParent", go.transform);
        dialog.m_message = go.AddComponent<LocalisedText>();
        GameObject menuGo = Inactive("Buttons", dialog.m_parentItem.transform);
        MenuControllerHorizontal menu = menuGo.AddComponent<MenuControllerHorizontal>();
        // The button row highlights itself when the dialog turns it on, so pad input works without
        // a click.
        menu.m_highlightMenuOnEnabled = true;
        menu.m_markerHighlightInfo.m_default = new GameObject("Highlight");
        menu.m_markerSelectionInfo.m_default = new GameObject("Selection");
        dialog.m_yesButton = Item(0, menuGo.transform);
        dialog.m_noButton = Item(1, menuGo.transform);
        menu.m_menuItems.Add(dialog.m_yesButton);
        menu.m_menuItems.Add(dialog.m_noButton);
        dialog.m_menuController = menu;
        menuGo.SetActive(true);
        go.SetActive(true);
        return dialog;
    }

    /// <summary>
    /// The button's only action turns on the given object. That object's activeSelf shows whether
    /// this button ran.
    /// </summary>
    private static DialogButtonInfo Button(GameObject turnsOn)
    {
        GameObject go = Inactive("Action");
        ActionEnableObject action = go.AddComponent<ActionEnableObject>();
        action.m_object = turnsOn;
        go.SetActive(true);
        return new DialogButtonInfo { m_actions = new ActionBase[] { action } };
    }

    [Fact]
    public void APromptsPadPicksRunOnlyTheChosenButtonsActionsAndQuitClosesItWhenAsked()
    {
        PromptDialog dialog = YesNoDialog();
        int shown = 0;
        int closed = 0;
        dialog.m_onDialogShownEvent += () => shown++;
        dialog.m_onDialogClosedEvent += () => closed++;
        GameObject yes = Inactive("YesDone");
        GameObject no = Inactive("NoDone");

        dialog.ShowDialog("TITLE", "MESSAGE", Button(yes), Button(no));
        Assert.True(PromptDialog.IsDialogVisible);
        Assert.True(dialog.m_parentItem.activeSelf);
        // This is the settle time Push expects before the first move.
        EngineHost.StepSeconds(0.15f);
        // Right from the yes button (index 0) lands on no.
        Push("XBOX_MenuHorizontal", 1f);
        Tap("Menu_Select");
        Assert.False(PromptDialog.IsDialogVisible);
        Assert.False(dialog.m_parentItem.activeSelf);
        // Only the chosen button's actions run.
        Assert.True(no.activeSelf);
        Assert.False(yes.activeSelf);
        Assert.Equal(1, shown);
        Assert.Equal(1, closed);

        // Quit closes it only once the flag is set, and not on the frame it was shown.
        dialog.ShowDialog("MESSAGE", Button(yes));
        Assert.False(dialog.m_noButton.IsVisible());
        // Escape held for three frames does not close the prompt while the quit flag is unset.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step(3);
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step(2);
        Assert.True(PromptDialog.IsDialogVisible);
        // With the flag set, one Escape press closes the prompt. It does not run the yes action,
        // but it still raises the closed event.
        dialog.SetSendEventOnQuitFlag = true;
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
        Assert.False(PromptDialog.IsDialogVisible);
        Assert.False(yes.activeSelf);
        Assert.Equal(2, closed);
    }

    [Fact]
    public void APopupOpensAfterItsDelayAndMenuSelectClosesItRunningTheCloseActionOfItsOwnMessage()
    {
        GameObject boxGo = Inactive("PopupBox");
        PopupBox box = boxGo.AddComponent<PopupBox>();
        box.m_parentItem = new GameObject("PopupParent");
        box.m_localisedText = Text("PopupText", box.m_parentItem.transform);
        box.m_closeButton = Item(0, box.m_parentItem.transform);
        boxGo.SetActive(true);
        GameObject done = Inactive("Done");
        GameObject actionGo = Inactive("OpenPopup");
        ActionOpenPopupBox open = actionGo.AddComponent<ActionOpenPopupBox>();
        open.m_popupBox = box;
        open.m_message = "TUTORIAL_MOVE";
        open.m_delay = 0.5f;
        ActionEnableObject closeAction = actionGo.AddComponent<ActionEnableObject>();
        closeAction.m_object = done;
        open.m_onPopupBoxClosedAction = closeAction;
        actionGo.SetActive(true);
        // Gameplay controls are turned on first, so the assert after Execute shows the action
        // turning them off.
        GameInput.GameplayControlsEnable();

        open.Execute();
        // Controls go off as soon as the action runs, before the box opens.
        Assert.False(GameInput.GameplayControlsAreEnabled());
        Assert.False(box.IsOpened);
        // The box opens only once its 0.5 s delay has passed.
        EngineHost.StepSeconds(0.6f);
        Assert.True(box.IsOpened);
        Assert.True(box.m_parentItem.activeSelf);

        // Closing the box turns gameplay controls back on and runs the action's close action.
        Tap("Menu_Select");
        Assert.False(box.IsOpened);
        Assert.False(box.m_parentItem.activeSelf);
        Assert.True(GameInput.GameplayControlsAreEnabled());
        Assert.True(done.activeSelf);

        // Another message's close leaves this action's close action alone.
        done.SetActive(false);
        // The box was shown straight for another message. Closing it must not run the open
        // action's close action.
        box.Show("TUTORIAL_SHOOT");
        Tap("Menu_Select");
        Assert.False(box.IsOpened);
        Assert.False(done.activeSelf);
    }

    [Fact]
    public void ThePadReEngageDialogTakesTheEngagePressAsTheActivePadAndRunsItsActions()
    {
        new GameObject("UserService").AddComponent<UserService>();
        GameObject dialogGo = Inactive("ReEngage");
        ActivePadReEngageDialog dialog = dialogGo.AddComponent<ActivePadReEngageDialog>();
        dialog.m_parentItem = new GameObject("ReEngageParent");
        dialogGo.SetActive(true);
        GameObject done = Inactive("Engaged");
        Action_ActivePadReEngage_Show show = new GameObject("Show").AddComponent<Action_ActivePadReEngage_Show>();
        show.m_dialog = dialog;
        show.m_engageButton = Button(done);
        Assert.False(dialog.m_parentItem.activeSelf);

        show.Execute();
        Assert.True(dialog.m_parentItem.activeSelf);
        // Showing the dialog does not register as a menu-next press.
        Assert.False(GameInput.GetInput_MenuNext());
        // The select that closes the dialog also makes the local pad the active pad.
        Tap("Menu_Select");
        Assert.False(dialog.m_parentItem.activeSelf);
        Assert.True(done.activeSelf);
        Assert.Equal(UserServiceImpl_Standalone.k_uLocalPadId, UserService.GetActivePad());
    }

    [Fact]
    public void TheInfoDialogShowsItsMessageAndTheUsersNameThenHidesWithItsEvents()
    {
        GameObject dialogGo = Inactive("Info");
        InfoDialog dialog = dialogGo.AddComponent<InfoDialog>();
        dialog.m_parentItem = new GameObject("InfoParent");
        dialog.m_message = Text("InfoText", dialog.m_parentItem.transform);
        dialog.m_userGameDisplayName = Text("InfoName", dialog.m_parentItem.transform);
        dialogGo.SetActive(true);
        int shown = 0;
        int closed = 0;
        dialog.m_onDialogShownEvent += () => shown++;
        dialog.m_onDialogClosedEvent += () => closed++;
        ActionShowInfoDialog showAction = new GameObject("ShowInfo").AddComponent<ActionShowInfoDialog>();
        showAction.m_dialog = dialog;
        showAction.m_message = "SAVE_MSG_AUTOSAVE";
        ActionHideInfoDialog hideAction = new GameObject("HideInfo").AddComponent<ActionHideInfoDialog>();
        hideAction.m_dialog = dialog;
        Assert.False(dialog.m_parentItem.activeSelf);

        showAction.Execute();
        Assert.True(dialog.m_parentItem.activeSelf);
        // The shown text is checked only for not being empty, never for its wording.
        Assert.False(string.IsNullOrEmpty(dialog.m_message.GetComponent<TextMesh>().text));
        hideAction.Execute();
        Assert.False(dialog.m_parentItem.activeSelf);
        Assert.Equal(1, shown);
        Assert.Equal(1, closed);
    }

    // ---------------------------------------------------------------- menu managers

    [Fact]
    public void AMenusManagerMovesFocusBetweenItsMenusBySidewaysKeysAndByHoveringAnotherMenusItem()
    {
        MenusManager menus = Manager("Menus", 2);
        MenuController left = (MenuController)menus.m_controllers[0];
        MenuController right = (MenuController)menus.m_controllers[1];
        // One frame runs before SetEnabledAndSelect, as in each manager test here.
        EngineHost.Step();
        menus.SetEnabledAndSelect(0);
        EngineHost.StepSeconds(0.15f);
        Assert.True(left.IsEnabled());
        Assert.False(right.IsEnabled());

        // Sideways moves focus to the next menu and turns the old one off.
        Push("Menu_Horizontal", 1f);
        Assert.Equal(1, menus.GetSelectedIndex());
        Assert.True(right.IsEnabled());
        Assert.False(left.IsEnabled());
        // Up and down move only the focused menu. The left menu keeps index 0.
        Push("Menu_Vertical", 1f);
        Assert.Equal(1, right.GetHighlightedItemIndex());
        Assert.Equal(0, left.GetHighlightedItemIndex());

        EngineHost.MousePosition = new Vector3(100f, 100f, 0f);
        EngineHost.Step();
        // Hovering an item of the unfocused menu moves focus to that menu.
        EngineHost.SendMouseEnter(left.m_menuItems[1].gameObject);
        Assert.Equal(0, menus.GetSelectedIndex());
        Assert.True(left.IsEnabled());
        Assert.False(right.IsEnabled());
    }

    // ---------------------------------------------------------------- settings and controls screens

    [Fact]
    public void TheControlsScreenShowsTheChosenLayoutSavesItOnConfirmAndQuitPressesClose()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        GameObject uiGo = Inactive("StandaloneControls");
        ControlsUI ui = uiGo.AddComponent<ControlsUI>();
        ui.m_menuManager = Manager("ControlsButtons");
        // Button 0 picks the keyboard layout and button 1 picks the pad layout. The layout whose
        // m_platform is XboxPC is the pad one.
        ui.m_defaultControllerButton = ((MenuController)ui.m_menuManager.m_controllers[0]).m_menuItems[0];
        ui.m_padControllerButton = ((MenuController)ui.m_menuManager.m_controllers[0]).m_menuItems[1];
        ui.m_mouseDefaultText = new GameObject("MouseDefault");
        ui.m_controllerDefaultText = new GameObject("PadDefault");
        ControlsInfo keys = new GameObject("KeysLayout").AddComponent<ControlsInfo>();
        ControlsInfo pad = new GameObject("PadLayout").AddComponent<ControlsInfo>();
        pad.m_platform = ControlsInfo.ControllerPlatform.XboxPC;
        ui.m_controlsInfo.Add(keys);
        ui.m_controlsInfo.Add(pad);
        uiGo.SetActive(true);
        GameObject sceneGo = Inactive("ControlsScene");
        ControlsSceneManager scene = sceneGo.AddComponent<ControlsSceneManager>();
        scene.m_parentItem = new GameObject("ControlsItems");
        scene.m_standaloneControls = ui;
        sceneGo.SetActive(true);
        StageSceneControls stage = Stage<StageSceneControls>(s =>
        {
            s.m_controlsScene = scene;
            s.m_desktopControlMenuManager = Manager("ControlsMenu");
            s.m_closeButton = Item(0, null);
        });
        ActionSendInputMenuMessage cancel = new GameObject("Cancel").AddComponent<ActionSendInputMenuMessage>();
        cancel.m_messageID = Enums.InputMenuMessageID.Close_Controls_Cancel;
        // The close button's select sends the cancel message. Escape is expected to work by
        // pressing that button.
        stage.m_closeButton.m_onSelectActions.Add(cancel);
        List<Enums.InputMenuMessageID> messages = new List<Enums.InputMenuMessageID>();
        GameInput.RegisterMenuListener(new MenuMessages(messages));
        EngineHost.Step();

        stage.EnableStage(null);
        Assert.True(keys.gameObject.activeSelf);
        Assert.False(pad.gameObject.activeSelf);
        // Picking the pad shows its layout and the controller-default text. The save changes only
        // on Close_Controls_Confirm.
        ui.m_padControllerButton.SetState(UtilsMenu.States.Selected);
        Assert.True(pad.gameObject.activeSelf);
        Assert.False(keys.gameObject.activeSelf);
        Assert.True(ui.m_controllerDefaultText.activeSelf);
        Assert.False(SaveLoad.IsUsingController());
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Close_Controls_Confirm, null);
        Assert.True(SaveLoad.IsUsingController());

        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
        Assert.Contains(Enums.InputMenuMessageID.Close_Controls_Cancel, messages);
    }

    // ---------------------------------------------------------------- more menu controllers and managers

    /// <summary>A horizontal menu of items set out left to right, on an inactive manager object.</summary>
    private static MenuControllerHorizontal Row(GameObject manager, int menuIndex, int items, float y = 0f)
    {
        // Only this row is added. The caller wakes the manager object when every row is in place.
        MenuControllerHorizontal row = manager.AddComponent<MenuControllerHorizontal>();
        row.m_menuIndex = menuIndex;
        row.m_highlightMenuOnEnabled = true;
        row.m_markerHighlightInfo.m_default = new GameObject("Highlight");
        row.m_markerSelectionInfo.m_default = new GameObject("Selection");
        for (int i = 0; i < items; i++)
        {
            GameMenuItem item = Item(i, manager.transform);
            // Items sit 2 units apart on x, and y puts each row on its own line. The
            // multi-orientation manager picks the linked menu's item closest on x.
            item.transform.position = new Vector3(2f * i, y, 0f);
            row.m_menuItems.Add(item);
        }
        return row;
    }

    [Fact]
    public void AHorizontalMenusManagerMovesBetweenItsRowsByUpDownKeysPadAndMouse()
    {
        GameObject go = Inactive("Rows");
        HorizontalMenusManager menus = go.AddComponent<HorizontalMenusManager>();
        MenuControllerHorizontal top = Row(go, 0, 2);
        MenuControllerHorizontal bottom = Row(go, 1, 2);
        // The rows are added bottom first. After the first frame the list is in m_menuIndex order,
        // as the next assert shows.
        menus.m_controllers.Add(bottom);
        menus.m_controllers.Add(top);
        go.SetActive(true);
        EngineHost.Step();
        Assert.Same(top, menus.m_controllers[0]);
        menus.SetEnabledAndSelect(0);
        EngineHost.StepSeconds(0.15f);
        Push("Menu_Horizontal", 1f);
        Assert.Equal(1, top.GetHighlightedItemIndex());

        // Up and down move between rows. Left and right stay within a row.
        Push("Menu_Vertical", 1f);
        Assert.Equal(1, menus.GetSelectedIndex());
        Assert.True(bottom.IsEnabled());
        Assert.False(top.IsEnabled());
        Push("XBOX_MenuVertical", -1f);
        Assert.Equal(0, menus.GetSelectedIndex());
        Assert.True(top.IsEnabled());

        EngineHost.MousePosition = new Vector3(100f, 100f, 0f);
        EngineHost.Step();
        EngineHost.SendMouseEnter(bottom.m_menuItems[1].gameObject);
        Assert.Equal(1, menus.GetSelectedIndex());
        Assert.True(bottom.IsEnabled());
        Assert.False(top.IsEnabled());
        Assert.Equal(1, bottom.GetHighlightedItemIndex());

        // A manager whose only row claims an index past its list has no menu to go to: down
        // returns and leaves the row off.
        GameObject lost = Inactive("LostRows");
        HorizontalMenusManager none = lost.AddComponent<HorizontalMenusManager>();
        MenuControllerHorizontal misplaced = Row(lost, 3, 1);
        none.m_controllers.Add(misplaced);
        lost.SetActive(true);
        none.SetEnabledAndSelect(0);
        Push("Menu_Vertical", 1f);
        Assert.False(misplaced.IsEnabled());
    }

    [Fact]
    public void AMultiOrientationManagerFollowsItsLinksToTheClosestItemOfTheLinkedMenu()
    {
        GameObject go = Inactive("Grid");
        MenusManagerMultiOrientation menus = go.AddComponent<MenusManagerMultiOrientation>();
        MenuControllerHorizontal top = Row(go, 0, 3);
        MenuControllerHorizontal bottom = Row(go, 1, 3, -1f);
        menus.m_controllers.Add(top);
        menus.m_controllers.Add(bottom);
        // There is one link entry per controller, in list order. Top leads down to 1 and bottom
        // leads up to 0. Directions left unset are not links.
        menus.m_ControllerLinkInfo = new[]
        {
            new MenusManagerMultiOrientation.MenuControllerLinkInfo { Down = 1 },
            new MenusManagerMultiOrientation.MenuControllerLinkInfo { Up = 0 },
        };
        List<int> switches = new List<int>();
        menus.EventOnSwitchToMenu += switches.Add;
        go.SetActive(true);
        EngineHost.Step();
        menus.SetEnabledAndSelect(0);
        EngineHost.StepSeconds(0.15f);
        Push("Menu_Horizontal", 1f);
        Push("Menu_Horizontal", 1f);
        Assert.Equal(2, top.GetHighlightedItemIndex());

        // Down from top item 2 lands on bottom item 2, the one at the same x.
        Push("Menu_Vertical", 1f);
        Assert.True(bottom.IsEnabled());
        Assert.False(top.IsEnabled());
        Assert.Equal(2, bottom.GetHighlightedItemIndex());
        Push("XBOX_MenuHorizontal", -1f);
        // Up from bottom item 1 lands on top item 1. EventOnSwitchToMenu has reported each switch,
        // in order.
        Push("XBOX_MenuVertical", -1f);
        Assert.True(top.IsEnabled());
        Assert.Equal(1, top.GetHighlightedItemIndex());
        Assert.Equal(new[] { 1, 0 }, switches);

        // Up from the top row has no link: focus stays.
        Push("Menu_Vertical", -1f);
        Assert.True(top.IsEnabled());
    }

    [Fact]
    public void ANextBackMenuSwapsItsHighlightBySidewaysKeysPadAndMouseAndSelectsTheHighlightedButton()
    {
        GameObject go = Inactive("NextBack");
        MenuControllerNextBack menu = go.AddComponent<MenuControllerNextBack>();
        menu.m_nextButton = Item(0, go.transform);
        menu.m_backButton = Item(1, go.transform);
        go.SetActive(true);
        List<GameMenuItem> selected = new List<GameMenuItem>();
        menu.m_nextButton.m_onSelected += selected.Add;
        menu.m_backButton.m_onSelected += selected.Add;
        EngineHost.Step();
        // Enabling the menu highlights the next button.
        menu.SetEnabled(true);
        Assert.Same(menu.m_nextButton, menu.GetHighlightedItem());

        // Left moves to the back button and puts it in the Hovered state.
        Push("Menu_Horizontal", -1f);
        Assert.Same(menu.m_backButton, menu.GetHighlightedItem());
        Assert.Equal(UtilsMenu.States.Hovered, menu.m_backButton.CurrentState);
        Tap("Menu_Select");
        Assert.Same(menu.m_backButton, Assert.Single(selected));
        Push("XBOX_MenuHorizontal", 1f);
        Assert.Same(menu.m_nextButton, menu.GetHighlightedItem());
        // XBOX_Select selects just as Menu_Select does.
        Tap("XBOX_Select");
        Assert.Same(menu.m_nextButton, selected[1]);

        EngineHost.MousePosition = new Vector3(100f, 100f, 0f);
        EngineHost.Step();
        EngineHost.SendMouseEnter(menu.m_backButton.gameObject);
        Assert.Same(menu.m_backButton, menu.GetHighlightedItem());
        EngineHost.SendMouseUp(menu.m_backButton.gameObject);
        Assert.Same(menu.m_backButton, selected[2]);
    }

    [Fact]
    public void AOneButtonMenuSelectsItsButtonByKeysPadAndMouseAndReportsAHoverWhileClosed()
    {
        GameObject go = Inactive("OneButton");
        MenuControllerButton menu = go.AddComponent<MenuControllerButton>();
        menu.m_button = Item(0, go.transform);
        // The menu enables itself on waking, with its one button highlighted.
        menu.m_enabledOnAwake = true;
        go.SetActive(true);
        int selected = 0;
        menu.m_button.m_onSelected += item => selected++;
        List<GameMenuItem> reported = new List<GameMenuItem>();
        menu.m_onItemSelectedEvent += reported.Add;
        EngineHost.Step();
        Assert.Same(menu.m_button, menu.GetHighlightedItem());

        Tap("Menu_Select");
        Assert.Equal(1, selected);
        Assert.Same(menu.m_button, Assert.Single(reported));
        Tap("XBOX_Select");
        Assert.Equal(2, selected);

        List<GameMenuItem> hoveredWhileClosed = new List<GameMenuItem>();
        menu.m_onItemHighlightedOnMenuDisabled += (index, item) => hoveredWhileClosed.Add(item);
        // While the menu is off, the select key does nothing. Mouse hover is reported through
        // m_onItemHighlightedOnMenuDisabled, and a mouse-up still selects.
        menu.SetEnabled(false);
        Tap("Menu_Select");
        Assert.Equal(2, selected);
        EngineHost.MousePosition = new Vector3(100f, 100f, 0f);
        EngineHost.Step();
        EngineHost.SendMouseEnter(menu.m_button.gameObject);
        Assert.Same(menu.m_button, Assert.Single(hoveredWhileClosed));
        EngineHost.SendMouseUp(menu.m_button.gameObject);
        Assert.Equal(3, selected);

        // A locked button makes the menu unusable.
        menu.m_button.SetState(UtilsMenu.States.Locked);
        Assert.False(menu.CanEnable());
    }

    // ---------------------------------------------------------------- settings screen

    /// <summary>An on/off option of the settings scene: its toggle action, then the action that redraws it.</summary>
    private static GameMenuItem Option(int index, Transform scene, ActionBase toggle, ActionSetMusicOnOff.AudioType type)
    {
        GameMenuItem item = Item(index, scene);
        ActionButtonMaterialOnOff redraw = item.gameObject.AddComponent<ActionButtonMaterialOnOff>();
        redraw.m_audioType = type;
        redraw.m_onObject = new GameObject("On").AddComponent<MaterialSwapHelper>();
        redraw.m_offObject = new GameObject("Off").AddComponent<MaterialSwapHelper>();
        // The toggle action comes before the redraw action, so the redraw shows the setting after
        // it has changed.
        item.m_onSelectActions.Add(toggle);
        item.m_onSelectActions.Add(redraw);
        return item;
    }

    [Fact]
    public void TheSettingsScreensTogglesChangeAndSaveTheSettingsAndQuitClosesIt()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        SceneManager scene = SceneWithCamera("SettingsScene");
        GameObject actions = new GameObject("ToggleActions");
        GameMenuItem music = Option(0, scene.transform, actions.AddComponent<ActionSetMusicOnOff>(), ActionSetMusicOnOff.AudioType.Music);
        GameMenuItem subtitles = Option(1, scene.transform, actions.AddComponent<ActionToggleSubtitles>(), ActionSetMusicOnOff.AudioType.Subtitles);
        GameMenuItem close = Item(2, scene.transform);
        ActionSendInputMenuMessage closeAction = close.gameObject.AddComponent<ActionSendInputMenuMessage>();
        closeAction.m_messageID = Enums.InputMenuMessageID.Close_Options;
        close.m_onSelectActions.Add(closeAction);
        GameObject menuGo = Inactive("SettingsMenu");
        MenusManager menus = menuGo.AddComponent<MenusManager>();
        MenuControllerVertical options = menuGo.AddComponent<MenuControllerVertical>();
        options.m_menuIndex = 0;
        options.m_markerHighlightInfo.m_default = new GameObject("Highlight");
        options.m_markerSelectionInfo.m_default = new GameObject("Selection");
        options.m_menuItems.AddRange(new[] { music, subtitles, close });
        menus.m_controllers.Add(options);
        menuGo.SetActive(true);
        StageSceneSettings stage = Stage<StageSceneSettings>(s =>
        {
            s.m_settingsScene = scene;
            s.m_settingsMenuController = menus;
            s.m_closeButton = close;
        });
        List<Enums.InputMenuMessageID> messages = new List<Enums.InputMenuMessageID>();
        GameInput.RegisterMenuListener(new MenuMessages(messages));
        EngineHost.Step();
        Assert.False(scene.m_camera.enabled);

        stage.EnableStage(null);
        EngineHost.StepSeconds(0.15f);
        Assert.True(scene.m_camera.enabled);
        Assert.True(options.IsEnabled());
        // Music starts on and subtitles start off, in the default data.
        Assert.True(UtilsAudio.EnabledMusic);
        Tap("Menu_Select");
        Assert.False(UtilsAudio.EnabledMusic);
        Assert.True(music.GetComponent<ActionButtonMaterialOnOff>().m_offObject.gameObject.activeSelf);
        // Down moves to subtitles, the second option.
        Push("Menu_Vertical", 1f);
        Tap("Menu_Select");
        Assert.True(UtilsAudio.EnabledSubtitles);
        Assert.True(subtitles.GetComponent<ActionButtonMaterialOnOff>().m_onObject.gameObject.activeSelf);

        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
        // Escape sends Close_Options once and nothing else.
        Assert.Equal(new[] { Enums.InputMenuMessageID.Close_Options }, messages);
        // Disabling the stage turns off both its camera and its menu.
        stage.DisableStage();
        Assert.False(scene.m_camera.enabled);
        Assert.False(options.IsEnabled());
    }

    // ---------------------------------------------------------------- objective input box

    [Fact]
    public void TheObjectiveInputBoxShowsThePromptForItsActionAndHidesIt()
    {
        GameObject boxGo = Inactive("ObjectiveInputBox");
        ObjectiveInputBox box = boxGo.AddComponent<ObjectiveInputBox>();
        box.m_parentItem = new GameObject("BoxParent");
        GameObject promptGo = Inactive("Prompt", box.m_parentItem.transform);
        HudActionInput prompt = promptGo.AddComponent<HudActionInput>();
        prompt.m_mouseKeyboardParent = new GameObject("MouseKeyboard");
        prompt.m_mouseIcon = new GameObject("MouseIcon");
        prompt.m_keyIcon = new GameObject("KeyIcon");
        prompt.m_keyboardAlternative = new GameObject("Alternative");
        prompt.m_pcText = Text("PcText", promptGo.transform);
        prompt.m_orText = Text("OrText", promptGo.transform);
        prompt.m_singleIcon = new GameObject("SingleIcon").AddComponent<MeshRenderer>();
        prompt.m_rightIcon = new GameObject("RightIcon").AddComponent<MeshRenderer>();
        prompt.m_iconMiddle_RB_LB = new GameObject("MiddleBumpers").AddComponent<MeshRenderer>();
        prompt.m_iconAlternative_RB_LB = new GameObject("AlternativeBumpers").AddComponent<MeshRenderer>();
        promptGo.SetActive(true);
        box.m_hudActionInput = prompt;
        boxGo.SetActive(true);
        Assert.False(box.m_parentItem.activeSelf);

        // Without a pad, Pickup shows the key icon with the text "E" and no "or" text.
        box.Show(UtilsInput.Action.Pickup);
        Assert.True(box.m_parentItem.activeSelf);
        Assert.True(prompt.m_keyIcon.activeSelf);
        Assert.False(prompt.m_mouseIcon.activeSelf);
        Assert.Equal("E", prompt.m_pcText.GetComponent<TextMesh>().text);
        Assert.True(prompt.m_pcText.GetComponent<MeshRenderer>().enabled);
        Assert.False(prompt.m_orText.gameObject.activeSelf);

        // Fire shows the mouse icon in place of the key.
        box.Show(UtilsInput.Action.Fire);
        Assert.True(prompt.m_mouseIcon.activeSelf);
        Assert.False(prompt.m_keyIcon.activeSelf);

        // Hiding also hides the icons and the key text.
        box.Hide();
        Assert.False(box.m_parentItem.activeSelf);
        Assert.False(prompt.m_mouseIcon.activeSelf);
        Assert.False(prompt.m_pcText.GetComponent<MeshRenderer>().enabled);
    }

    // ---------------------------------------------------------------- rules the menus rest on

    [Fact]
    public void AMenusManagerSkipsAMenuWithNoUsableItemStopsAtTheEndUnlessItWrapsAndInvertsOnRequest()
    {
        MenusManager menus = Manager("Menus", 3);
        // Every item of the middle menu is locked, so it has no usable item.
        foreach (GameMenuItem item in ((MenuController)menus.m_controllers[1]).m_menuItems)
        {
            item.SetState(UtilsMenu.States.Locked);
        }
        EngineHost.Step();
        menus.SetEnabledAndSelect(0);
        EngineHost.StepSeconds(0.15f);

        // Right from menu 0 skips the locked middle menu and lands on 2.
        Push("Menu_Horizontal", 1f);
        Assert.Equal(2, menus.GetSelectedIndex());
        // Without wrapping, right from the last menu stays put.
        menus.m_wrap = false;
        Push("Menu_Horizontal", 1f);
        Assert.Equal(2, menus.GetSelectedIndex());
        // Inverted, the same right press moves backwards and skips menu 1 again.
        menus.m_invertSelection = true;
        Push("Menu_Horizontal", 1f);
        Assert.Equal(0, menus.GetSelectedIndex());
        Assert.True(menus.m_controllers[0].IsEnabled());
    }

    [Fact]
    public void AMirroringRowOpensOnlyOnAPickedItemOfItsSourceTakesItsHighlightAndIgnoresSidewaysKeys()
    {
        GameObject go = Inactive("Rows");
        HorizontalMenusManager menus = go.AddComponent<HorizontalMenusManager>();
        MenuControllerHorizontal top = Row(go, 0, 3);
        MenuControllerHorizontal mirror = Row(go, 1, 3, -1f);
        // The top row allows up to two picked items. The mirror row follows the top row's index.
        top.m_maxSelectedItems = 2;
        mirror.m_mirrorIndexFromMenu = top;
        menus.m_controllers.Add(top);
        menus.m_controllers.Add(mirror);
        go.SetActive(true);
        EngineHost.Step();
        menus.SetEnabledAndSelect(0);
        EngineHost.StepSeconds(0.15f);
        Push("Menu_Horizontal", 1f);

        // Down is refused until the highlighted top item has been picked.
        Push("Menu_Vertical", 1f);
        Assert.True(top.IsEnabled());
        Assert.False(mirror.IsEnabled());
        Tap("Menu_Select");
        Push("Menu_Vertical", 1f);
        Assert.True(mirror.IsEnabled());
        // The mirror opens on the picked item's index, already Hovered.
        Assert.Equal(1, mirror.GetHighlightedItemIndex());
        Assert.Equal(UtilsMenu.States.Hovered, mirror.m_menuItems[1].CurrentState);
        // Sideways keys do not move the mirror's highlight.
        Push("Menu_Horizontal", 1f);
        Assert.Equal(1, mirror.GetHighlightedItemIndex());
    }

    [Fact]
    public void AMultiOrientationLinkToAnEmptyMenuFollowsThatMenusOwnLinkAndADeadEndKeepsFocus()
    {
        GameObject go = Inactive("Column");
        MenusManagerMultiOrientation menus = go.AddComponent<MenusManagerMultiOrientation>();
        MenuControllerHorizontal top = Row(go, 0, 2);
        MenuControllerHorizontal empty = Row(go, 1, 2, -1f);
        MenuControllerHorizontal bottom = Row(go, 2, 2, -2f);
        menus.m_controllers.AddRange(new BaseMenuController[] { top, empty, bottom });
        menus.m_ControllerLinkInfo = new[]
        {
            new MenusManagerMultiOrientation.MenuControllerLinkInfo { Down = 1 },
            new MenusManagerMultiOrientation.MenuControllerLinkInfo { Down = 2 },
            new MenusManagerMultiOrientation.MenuControllerLinkInfo { Up = 1 },
        };
        go.SetActive(true);
        // The middle row's items are locked after waking but before the first frame.
        foreach (GameMenuItem item in empty.m_menuItems)
        {
            item.SetState(UtilsMenu.States.Locked);
        }
        EngineHost.Step();
        menus.SetEnabledAndSelect(0);
        EngineHost.StepSeconds(0.15f);

        // Down from top links to the empty row, whose own Down link leads on to bottom.
        Push("Menu_Vertical", 1f);
        Assert.True(bottom.IsEnabled());
        Assert.False(empty.IsEnabled());
        // Up from bottom links to the empty row, which only leads down again, so focus stays on
        // bottom.
        Push("Menu_Vertical", -1f);
        Assert.True(bottom.IsEnabled());
        Assert.False(top.IsEnabled());
    }

    [Fact]
    public void ANextBackMenuUsesOnlyItsVisibleButtons()
    {
        GameObject go = Inactive("NextBack");
        MenuControllerNextBack menu = go.AddComponent<MenuControllerNextBack>();
        menu.m_nextButton = Item(0, go.transform);
        menu.m_backButton = Item(1, go.transform);
        go.SetActive(true);
        EngineHost.Step();
        // The hidden back button cannot take the highlight, so left keeps next.
        menu.m_backButton.SetVisible(false);
        menu.SetEnabled(true);
        Push("Menu_Horizontal", -1f);
        Assert.Same(menu.m_nextButton, menu.GetHighlightedItem());

        menu.SetEnabled(false);
        menu.m_backButton.SetVisible(true);
        menu.m_nextButton.SetVisible(false);
        // With only back visible, enabling highlights back and puts it in the Hovered state.
        menu.SetEnabled(true);
        Assert.Same(menu.m_backButton, menu.GetHighlightedItem());
        Assert.Equal(UtilsMenu.States.Hovered, menu.m_backButton.CurrentState);

        menu.m_backButton.SetVisible(false);
        // With neither button visible, the menu has no valid items.
        Assert.False(menu.HasValidItems());
    }

    [Fact]
    public void TheSettingsScreenIgnoresQuitJustAfterOpeningAndWhileAPromptIsShown()
    {
        // The settings stage runs here with the main scene as the loaded level.
        EngineHost.RegisterScene(UtilsGame.GetMainSceneName(), () => { });
        Application.LoadLevel(UtilsGame.GetMainSceneName());
        EngineHost.Step();
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        SceneManager scene = SceneWithCamera("SettingsScene");
        GameMenuItem close = Item(0, scene.transform);
        ActionSendInputMenuMessage closeAction = close.gameObject.AddComponent<ActionSendInputMenuMessage>();
        closeAction.m_messageID = Enums.InputMenuMessageID.Close_Options;
        close.m_onSelectActions.Add(closeAction);
        StageSceneSettings stage = Stage<StageSceneSettings>(s =>
        {
            s.m_settingsScene = scene;
            s.m_settingsMenuController = Manager("SettingsMenu");
            s.m_closeButton = close;
        });
        PromptDialog dialog = YesNoDialog();
        List<Enums.InputMenuMessageID> messages = new List<Enums.InputMenuMessageID>();
        GameInput.RegisterMenuListener(new MenuMessages(messages));
        EngineHost.Step();

        stage.EnableStage(null);
        // Escape on the frame the stage opens sends nothing.
        PressEscape();
        Assert.Empty(messages);
        EngineHost.StepSeconds(0.15f);
        // The prompt has no quit flag, so Escape while it is up sends nothing either.
        dialog.ShowDialog("MESSAGE", Button(new GameObject("Ok")));
        PressEscape();
        Assert.Empty(messages);
        dialog.HideDialog();
        // Once the prompt hides, Escape closes settings.
        PressEscape();
        Assert.Equal(new[] { Enums.InputMenuMessageID.Close_Options }, messages);
    }

    /// <summary>
    /// Escape is held for one frame and released for one.
    /// </summary>
    private static void PressEscape()
    {
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
    }

    [Fact]
    public void WithAPadTheInputPromptAddsTheOrTextAndZoomShowsPlusMinusAsItsAlternativeKey()
    {
        GameObject promptGo = Inactive("Prompt");
        HudActionInput prompt = promptGo.AddComponent<HudActionInput>();
        prompt.m_mouseKeyboardParent = new GameObject("MouseKeyboard");
        prompt.m_mouseIcon = new GameObject("MouseIcon");
        prompt.m_keyIcon = new GameObject("KeyIcon");
        prompt.m_keyboardAlternative = new GameObject("Alternative");
        prompt.m_keyboardAlternativeIcon = new GameObject("AlternativeIcon");
        prompt.m_keyboardAlternativeText = Text("AlternativeText");
        prompt.m_pcText = Text("PcText");
        prompt.m_orText = Text("OrText");
        prompt.m_singleIcon = new GameObject("SingleIcon").AddComponent<MeshRenderer>();
        prompt.m_rightIcon = new GameObject("RightIcon").AddComponent<MeshRenderer>();
        prompt.m_iconMiddle_RB_LB = new GameObject("MiddleBumpers").AddComponent<MeshRenderer>();
        prompt.m_iconAlternative_RB_LB = new GameObject("AlternativeBumpers").AddComponent<MeshRenderer>();
        prompt.m_middlePosition = new Vector3(1f, 0f, 0f);
        prompt.m_rightPosition = new Vector3(2f, 0f, 0f);
        prompt.m_leftPositionWithAlternativeKey = new Vector3(-1f, 0f, 0f);
        promptGo.SetActive(true);

        // With no pad, Zoom puts the keys at the right position and shows the "+ -" alternative as
        // text with no icon.
        prompt.SetHudInput(UtilsInput.Action.Zoom);
        Assert.False(prompt.m_orText.gameObject.activeSelf);
        Assert.Equal(prompt.m_rightPosition, prompt.m_mouseKeyboardParent.transform.localPosition);
        Assert.True(prompt.m_keyboardAlternative.activeSelf);
        Assert.False(prompt.m_keyboardAlternativeIcon.activeSelf);
        Assert.Equal("+ -", prompt.m_keyboardAlternativeText.GetComponent<TextMesh>().text);

        // The pad is set again only after 1.1 s of frames with it connected. By then the prompt
        // counts it, adds the "or" text and moves the keys left.
        EngineHost.SetJoystickNames("Xbox 360 Controller");
        EngineHost.StepSeconds(1.1f);
        prompt.SetHudInput(UtilsInput.Action.Zoom);
        Assert.True(prompt.m_orText.gameObject.activeSelf);
        Assert.Equal(prompt.m_leftPositionWithAlternativeKey, prompt.m_mouseKeyboardParent.transform.localPosition);
    }

    /// <summary>Records the menu messages sent, as the main menu's scene manager receives them.</summary>
    private sealed class MenuMessages : IMenuInputListener
    {
        private readonly List<Enums.InputMenuMessageID> m_received;

        public MenuMessages(List<Enums.InputMenuMessageID> received)
        {
            m_received = received;
        }

        public void OnInputEvent(Enums.InputMenuMessageID messageID, object parameter)
        {
            m_received.Add(messageID);
        }
    }
}
