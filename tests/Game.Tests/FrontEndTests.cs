using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneBuilders;

/// <summary>
/// The front end: the city map, cop selection, upgrades, the loading screen and localised text.
/// </summary>
public class FrontEndTests : TestWorld
{
    /// <summary>
    /// Records the menu messages the front end sends, as the main menu's scene manager receives them.
    /// </summary>
    private sealed class MenuMessages : IMenuInputListener
    {
        /// <summary>
        /// Every message in arrival order with its parameter, so a test can check what came with it
        /// as well as the id.
        /// </summary>
        public readonly List<KeyValuePair<Enums.InputMenuMessageID, object>> m_received = new List<KeyValuePair<Enums.InputMenuMessageID, object>>();

        public void OnInputEvent(Enums.InputMenuMessageID messageID, object parameter)
        {
            m_received.Add(new KeyValuePair<Enums.InputMenuMessageID, object>(messageID, parameter));
        }

        /// <summary>
        /// True if the id arrived at least once, whatever its parameter.
        /// </summary>
        public bool Has(Enums.InputMenuMessageID messageID)
        {
            return m_received.Exists(m => m.Key == messageID);
        }
    }

    private readonly MenuMessages m_messages = new MenuMessages();

    public FrontEndTests()
    {
        // xUnit builds a new instance for each test, so each test registers its own recorder and
        // starts with no messages.
        GameInput.RegisterMenuListener(m_messages);
    }

    // ---------------------------------------------------------------- city map

    [Fact]
    public void CityMapLocksMissionsByProgressAndAPickGoesToCopSelection()
    {
        // Fresh default save data, so progress made by another test cannot open missions here.
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        // The asserts below expect this to leave DonutStore and Bauhaus open and Mansion and
        // OldHouse locked.
        SaveLoad.GetLevelAttributes(Enums.Levels.DonutStore).SetCompletedInDifficulty(Enums.DifficultyModes.Normal, true);
        StageSceneLevels stage = BuildCityMap("DonutStore", "Bauhaus", "Mansion", "OldHouse", "Tutorial");
        // One frame first, so the buttons and the stage run their start-up before InitialiseLevels
        // reads the save data.
        EngineHost.Step();
        stage.InitialiseLevels();
        stage.EnableStage(null);

        Assert.Equal(UtilsMenu.States.Unselected, Button("DonutStore").CurrentState);
        Assert.Equal(UtilsMenu.States.Unselected, Button("Bauhaus").CurrentState);
        Assert.Equal(UtilsMenu.States.Locked, Button("Mansion").CurrentState);
        Assert.Equal(UtilsMenu.States.Locked, Button("OldHouse").CurrentState);

        // Picking a locked mission must not open cop selection.
        Button("Mansion").SetState(UtilsMenu.States.Selected);
        Assert.False(m_messages.Has(Enums.InputMenuMessageID.Show_PlayersSelection));

        Button("Bauhaus").SetState(UtilsMenu.States.Selected);
        Assert.True(m_messages.Has(Enums.InputMenuMessageID.Show_PlayersSelection));
        // An open mission is recorded as the current level, which cop selection later loads.
        Assert.Equal("Bauhaus", GameManager.CurrentLevel);
    }

    [Fact]
    public void CityMapTutorialEntryLoadsTheTutorialWithTheTwoTutorialCops()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        StageSceneLevels stage = BuildCityMap("Tutorial");
        EngineHost.Step();
        stage.InitialiseLevels();
        stage.EnableStage(null);

        Button("Tutorial").SetState(UtilsMenu.States.Selected);

        // The message carries the tutorial level's name as its parameter.
        Assert.Contains(m_messages.m_received, m => m.Key == Enums.InputMenuMessageID.LoadTutorial && (string)m.Value == "Tutorial");
        Assert.False(m_messages.Has(Enums.InputMenuMessageID.Show_PlayersSelection));
        // The tutorial fixes its two cops, in this order, and skips cop selection.
        Assert.Equal(new[] { "Kowalski", "Murphy" }, GameManager.SelectedCharacters);
    }

    // ---------------------------------------------------------------- cop selection

    [Fact]
    public void CopSelectionTakesTwoCopsShowsTheCountThenAsksForTheMission()
    {
        StageScenePlayers stage = BuildCopSelection("Murphy", "Kowalski");
        EngineHost.Step();
        stage.EnableStage(null);
        // The count text reads as picked over the two allowed, such as "1/2".
        TextMesh count = stage.m_noofSelectedPlayersText.GetComponent<TextMesh>();

        Button("Murphy").SetState(UtilsMenu.States.Selected);
        Assert.Equal(new[] { "Murphy" }, GameManager.SelectedCharacters);
        Assert.Equal("1/2", count.text);

        Button("Kowalski").SetState(UtilsMenu.States.Selected);
        Assert.Equal(new[] { "Murphy", "Kowalski" }, GameManager.SelectedCharacters);
        Assert.Equal("2/2", count.text);

        // Only the message is checked here; TheMissionLoadsAfterCopSelection covers the load
        // itself.
        stage.m_nextButton.SetState(UtilsMenu.States.Selected);
        Assert.True(m_messages.Has(Enums.InputMenuMessageID.LoadSelectedLevel));
    }

    [Fact]
    public void CopSelectionDropsTheOldestPickOnAThirdAndAPickedCopPickedAgainLeaves()
    {
        StageScenePlayers stage = BuildCopSelection("Murphy", "Kowalski", "Williams");
        EngineHost.Step();
        stage.EnableStage(null);

        Button("Murphy").SetState(UtilsMenu.States.Selected);
        Button("Kowalski").SetState(UtilsMenu.States.Selected);
        Button("Williams").SetState(UtilsMenu.States.Selected);
        // At most two cops are held: a third pick drops the oldest, Murphy.
        Assert.Equal(new[] { "Kowalski", "Williams" }, GameManager.SelectedCharacters);

        // Picking a held cop again removes it from the selection.
        Button("Williams").SetState(UtilsMenu.States.Selected);
        Assert.Equal(new[] { "Kowalski" }, GameManager.SelectedCharacters);
    }

    // ---------------------------------------------------------------- upgrades

    [Fact]
    public void UpgradesSpendXPOnABarAndAWeaponAndConfirmSavesThem()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        // AddXP takes a change rather than a total, so this sets the balance to exactly 5 whatever
        // the defaults hold.
        SaveLoad.AddXP(5 - SaveLoad.GetXP());
        // Speed starts at 0 so that one SpeedAdd gives level 1.
        SaveLoad.GetPlayerAttributes("Murphy").m_speedLevel = 0;
        // Shotgun at 2 XP: 5 - 1 (health) - 2 (shotgun) - 1 (speed) leaves 1 pending.
        AttributesScreen screen = BuildAttributesScreen(2);
        PlayerAttributesHUD hud = BuildCopAttributesHud("Murphy");
        EngineHost.Step();

        // Choosing the cop's HUD sends Show_Attributes with the cop's name, which is passed on to
        // the screen here.
        hud.GetComponent<GameMenuItem>().SetState(UtilsMenu.States.Selected);
        KeyValuePair<Enums.InputMenuMessageID, object> show = m_messages.m_received.Find(m => m.Key == Enums.InputMenuMessageID.Show_Attributes);
        screen.SetEnabled((string)show.Value);

        Button("HealthAdd").SetState(UtilsMenu.States.Selected);
        Button("Shotgun").SetState(UtilsMenu.States.Selected);
        Button("SpeedAdd").SetState(UtilsMenu.States.Selected);
        // Pending XP is what would be left once confirmed; nothing is saved yet.
        Assert.Equal("1", screen.m_xpHUD.m_pendingXPText.text);
        Assert.Equal(WeaponHud.States.SelectedToBuy, screen.m_weaponItems[0].CurrentState);

        screen.m_confirmButton.SetState(UtilsMenu.States.Selected);
        // Only confirm writes the save: 5 - 4 = 1.
        Assert.Equal(1, SaveLoad.GetXP());
        Assert.Equal(2, SaveLoad.GetPlayerAttributes("Murphy").GetLevel(Enums.PlayerAtrributeType.Health));
        Assert.Equal(1, SaveLoad.GetPlayerAttributes("Murphy").GetLevel(Enums.PlayerAtrributeType.Speed));
        Assert.True(SaveLoad.GetPlayerAttributes("Murphy").IsWeaponOwned(Enums.WeaponTypes.Shotgun));
        // The HUD redraws only when asked; health level 2 fills the second segment, index 1.
        hud.UpdateAttributes();
        Assert.Equal(BarMaterials.States.Purchased, hud.m_healthBars[1].GetCurrentState());
    }

    [Fact]
    public void UpgradeSpendingStopsAtTheXPHeld()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        // 3 XP against a shotgun that costs 3.
        SaveLoad.AddXP(3 - SaveLoad.GetXP());
        AttributesScreen screen = BuildAttributesScreen(3);
        EngineHost.Step();
        screen.SetEnabled("Murphy");

        Button("HealthAdd").SetState(UtilsMenu.States.Selected);
        // After two picks, health is at 3 of its 3 segments with 1 XP left, and its add button is
        // disabled.
        Button("HealthAdd").SetState(UtilsMenu.States.Selected);
        Assert.Equal(UtilsMenu.States.Disabled, Button("HealthAdd").CurrentState);
        // The shotgun costs 3, more than the 1 left, so it stays unowned.
        Button("Shotgun").SetState(UtilsMenu.States.Selected);
        Assert.Equal(WeaponHud.States.NotOwned, screen.m_weaponItems[0].CurrentState);
        // The last XP goes to speed, and with none left its add button disables as well.
        Button("SpeedAdd").SetState(UtilsMenu.States.Selected);
        Assert.Equal("0", screen.m_xpHUD.m_pendingXPText.text);
        Assert.Equal(UtilsMenu.States.Disabled, Button("SpeedAdd").CurrentState);
    }

    [Fact]
    public void UpgradeBarPickRefusedForWantOfXPIsUndoneSoRemovalsRefundOnlyPaidPicks()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        SaveLoad.AddXP(3 - SaveLoad.GetXP());
        AttributesScreen screen = BuildAttributesScreen(2);
        EngineHost.Step();
        screen.SetEnabled("Murphy");
        // The saved level before any pick, for comparison after confirm.
        int health = SaveLoad.GetPlayerAttributes("Murphy").GetLevel(Enums.PlayerAtrributeType.Health);

        Button("HealthAdd").SetState(UtilsMenu.States.Selected);
        Button("Shotgun").SetState(UtilsMenu.States.Selected);
        // With 0 XP left after health (1) and the shotgun (2), this pick is refused and undone, so
        // it must never be refunded.
        Button("HealthAdd").SetState(UtilsMenu.States.Selected);
        Button("HealthRemove").SetState(UtilsMenu.States.Selected);
        // The first removal refunds the one paid pick; the second finds none, so health ends at
        // its saved level and XP at 3 - 2 = 1.
        Button("HealthRemove").SetState(UtilsMenu.States.Selected);
        screen.m_confirmButton.SetState(UtilsMenu.States.Selected);

        Assert.Equal(1, SaveLoad.GetXP());
        Assert.Equal(health, SaveLoad.GetPlayerAttributes("Murphy").GetLevel(Enums.PlayerAtrributeType.Health));
        Assert.True(SaveLoad.GetPlayerAttributes("Murphy").IsWeaponOwned(Enums.WeaponTypes.Shotgun));
    }

    // ---------------------------------------------------------------- loading screen

    [Fact]
    public void LoadingScreenShowsAHintWithItsInputPromptThenLoadsTheAskedScene()
    {
        bool built = false;
        // The engine host calls this builder when it loads the scene, which is how the test sees
        // the load happen.
        EngineHost.RegisterScene("Bauhaus", () => built = true);
        LoadingScreen loading = BuildLoadingScreen();
        EngineHost.Step();
        // A fixed seed makes the randomly chosen hint the same on every run; with this seed it is
        // HINT_ARRESTS.
        UnityEngine.Random.seed = 1;

        loading.Load("Bauhaus", false);
        // A tenth of a second in, the blackout is up, game input is off, and the hint with its
        // prompt is shown.
        EngineHost.StepSeconds(0.1f);
        Assert.True(loading.m_loadingScene.activeSelf);
        Assert.False(GameInput.Enabled);
        Assert.Equal(LocalisationManager.GetText("HINT_ARRESTS"), loading.m_hintText.GetComponent<TextMesh>().text);
        // The prompt shows its keyboard key as PC text, with the renderer on.
        Assert.Equal("F", loading.m_hudActionInput.m_pcText.GetComponent<TextMesh>().text);
        Assert.True(loading.m_hudActionInput.m_pcText.GetComponent<MeshRenderer>().enabled);

        Assert.True(StepUntil(() => Application.loadedLevelName == "Bauhaus"));
        // Two more frames for the new scene to build, after which the screen hides and input comes
        // back on.
        EngineHost.Step(2);
        Assert.True(built);
        Assert.False(loading.m_loadingScene.activeSelf);
        Assert.True(GameInput.Enabled);
    }

    // ---------------------------------------------------------------- localised text

    [Fact]
    public void LocalisedTextReadsTheLanguageFileAndFitsOrWrapsItInItsBounds()
    {
        LocalisedText title = Text("Title");
        // The mesh starts with the language key, and LocalisedText replaces it with the language
        // file's text on its first frame.
        title.GetComponent<TextMesh>().text = "LEVEL_NAME_OLD_HOUSE";
        // Without wrapping, the text is scaled so that its width matches the bound of 2 units.
        title.m_boundsWidth = 2f;
        LocalisedText hint = Text("Hint");
        hint.m_wrapText = true;
        hint.m_boundsWidth = 7f;
        hint.m_boundsHeight = 10f;
        EngineHost.Step();

        Assert.Equal("Old House", title.GetComponent<TextMesh>().text);
        // Checked to 3 decimal places.
        Assert.Equal(2f, title.GetComponent<MeshRenderer>().bounds.size.x, 3);

        hint.FormatText("HINT_CIVILIANS");
        // Wrapping breaks the lines with CRLF to fit 7 units across and leaves the scale at 1
        // instead of shrinking the text.
        Assert.Equal("Keep civilians\r\nout of the\r\ncrossfire.", hint.GetComponent<TextMesh>().text);
        Assert.Equal(1f, hint.transform.localScale.x, 3);
    }

    // ---------------------------------------------------------------- scenes after the menus

    [Fact]
    public void CityMapLeaderboardsAndCreditsEntriesLoadTheirScenes()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        // The main menu's scene manager and its loading screen carry out the load that the entry
        // asks for.
        BuildMainMenu();
        StageSceneLevels stage = BuildCityMap("Leaderboards", "Credits");
        EngineHost.Step();
        stage.InitialiseLevels();
        stage.EnableStage(null);

        Button("Leaderboards").SetState(UtilsMenu.States.Selected);
        Assert.True(StepUntil(() => Application.loadedLevelName == "Leaderboards"));

        // After the first scene load, the menu and the map are built again before the second entry
        // is picked.
        BuildMainMenu();
        stage = BuildCityMap("Leaderboards", "Credits");
        EngineHost.Step();
        stage.InitialiseLevels();
        stage.EnableStage(null);
        Button("Credits").SetState(UtilsMenu.States.Selected);
        Assert.True(StepUntil(() => Application.loadedLevelName == "Credits"));
    }

    [Fact]
    public void EarlyAccessLocksMainMissionsPastItsLastUnlockedOne()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        SaveLoad.GetLevelAttributes(Enums.Levels.DonutStore).SetCompletedInDifficulty(Enums.DifficultyModes.Normal, true);
        StageSceneLevels stage = BuildCityMap("DonutStore", "Bauhaus");
        GameObject banner = new GameObject("FullGameBanner");
        // Built inactive so that all its fields are set before it wakes.
        GameObject go = Inactive("EarlyAccess");
        EarlyAccessSteam earlyAccess = go.AddComponent<EarlyAccessSteam>();
        earlyAccess.m_earlyAccessActive = true;
        // Missions past DonutStore stay locked, although the save data would open Bauhaus.
        earlyAccess.m_lastUnlockedLevel = Enums.Levels.DonutStore;
        earlyAccess.m_levelsStage = stage;
        // Objects listed here are hidden while early access is on; the asserts check the banner.
        earlyAccess.m_itemsToDisable.Add(banner);
        go.SetActive(true);
        EngineHost.Step();
        stage.InitialiseLevels();
        stage.EnableStage(null);

        // The component publishes its last unlocked level as a static value.
        Assert.Equal(Enums.Levels.DonutStore, EarlyAccessSteam.LastUnlockedLevel);
        Assert.False(banner.activeSelf);
        Assert.Equal(UtilsMenu.States.Unselected, Button("DonutStore").CurrentState);
        Assert.Equal(UtilsMenu.States.Locked, Button("Bauhaus").CurrentState);
    }

    [Fact]
    public void TheMissionLoadsAfterCopSelection()
    {
        bool built = false;
        EngineHost.RegisterScene("CopStation", () => built = true);
        BuildMainMenu();
        StageScenePlayers stage = BuildCopSelection("Murphy", "Kowalski");
        EngineHost.Step();
        // Set after the first frame and before the stage is enabled; the scene loaded afterwards
        // is the one named here.
        GameManager.CurrentLevel = "CopStation";
        stage.EnableStage(null);

        Button("Murphy").SetState(UtilsMenu.States.Selected);
        Button("Kowalski").SetState(UtilsMenu.States.Selected);
        stage.m_nextButton.SetState(UtilsMenu.States.Selected);

        Assert.True(StepUntil(() => Application.loadedLevelName == "CopStation"));
        Assert.True(built);
    }

    // ---------------------------------------------------------------- helpers

    /// <summary>The main menu's scene manager with the loading screen it finds.</summary>
    private static MainMenuSceneManager BuildMainMenu()
    {
        // Built first so the menu finds the loading screen when it wakes.
        BuildLoadingScreen();
        GameObject clips = Inactive("FadeClips");
        clips.AddComponent<FadeClips>().m_audioSources = new List<AudioSource> { clips.AddComponent<AudioSource>() };
        clips.SetActive(true);
        GameObject go = Inactive("MainMenu");
        MainMenuSceneManager menu = go.AddComponent<MainMenuSceneManager>();
        menu.m_mainCamera = Part<Camera>("MainCamera");
        menu.m_moveIntroToCityMap = Mover();
        menu.m_fadeBetweenClips = new List<FadeBetweenClips>();
        menu.m_scrollScene.m_leftScroll = Part<TriggerEvent>("LeftScroll");
        menu.m_scrollScene.m_rightScroll = Part<TriggerEvent>("RightScroll");
        go.SetActive(true);
        return menu;
    }

    /// <summary>The loading screen with its hint text, icon and input prompt.</summary>
    private static LoadingScreen BuildLoadingScreen()
    {
        GameObject promptGo = Inactive("Prompt");
        HudActionInput prompt = promptGo.AddComponent<HudActionInput>();
        prompt.m_mouseKeyboardParent = new GameObject("MouseKeyboard");
        prompt.m_mouseIcon = new GameObject("MouseIcon");
        prompt.m_keyIcon = new GameObject("KeyIcon");
        prompt.m_keyboardAlternative = new GameObject("Alternative");
        prompt.m_keyboardAlternativeIcon = new GameObject("AlternativeIcon");
        prompt.m_pcText = Text("PcText");
        prompt.m_orText = Text("OrText");
        prompt.m_keyboardAlternativeText = Text("AlternativeText");
        prompt.m_singleIcon = Part<MeshRenderer>("SingleIcon");
        prompt.m_rightIcon = Part<MeshRenderer>("RightIcon");
        prompt.m_iconMiddle_RB_LB = Part<MeshRenderer>("MiddleBumpers");
        prompt.m_iconAlternative_RB_LB = Part<MeshRenderer>("AlternativeBumpers");
        promptGo.SetActive(true);
        GameObject go = Inactive("LoadingScreen");
        LoadingScreen loading = go.AddComponent<LoadingScreen>();
        loading.m_loadingScene = new GameObject("Blackout");
        loading.m_hintText = Text("HintText");
        loading.m_hintIcon = Part<MeshRenderer>("HintIcon");
        loading.m_hudActionInput = prompt;
        // The blackout, hint, icon and prompt go under the screen's own object.
        foreach (Component part in new Component[] { loading.m_loadingScene.transform, loading.m_hintText, loading.m_hintIcon, prompt })
        {
            part.transform.parent = go.transform;
        }
        go.SetActive(true);
        return loading;
    }

    /// <summary>A bar of three segments with its add and remove buttons in one menu.</summary>
    private static AttributeBar BuildBar(string name, Enums.PlayerAtrributeType type)
    {
        GameObject go = Inactive(name);
        AttributeBar bar = go.AddComponent<AttributeBar>();
        bar.m_type = type;
        for (int i = 0; i < 3; i++)
        {
            bar.m_bars.Add(Segment(name + i));
        }
        bar.m_buttonAdd = MenuButton(name + "Add");
        bar.m_buttonRemove = MenuButton(name + "Remove");
        // Each index matches the button's position in the vertical menu built below.
        bar.m_buttonAdd.m_info.m_index = 0;
        bar.m_buttonRemove.m_info.m_index = 1;
        bar.m_buttonAdd.m_info.m_hoverHighlight = new GameObject(name + "AddGlow");
        bar.m_buttonRemove.m_info.m_hoverHighlight = new GameObject(name + "RemoveGlow");
        GameObject menuGo = Inactive(name + "Menu");
        MenuControllerVertical menu = menuGo.AddComponent<MenuControllerVertical>();
        menu.m_menuItems.Add(bar.m_buttonAdd);
        menu.m_menuItems.Add(bar.m_buttonRemove);
        menuGo.SetActive(true);
        bar.m_menuContainingButtons = menu;
        go.SetActive(true);
        return bar;
    }

    private static BarMaterials Segment(string name)
    {
        GameObject go = Inactive(name);
        // Each state gets its own material instance, so the three states never share one.
        Material plain = go.AddComponent<MeshRenderer>().material;
        BarMaterials segment = go.AddComponent<BarMaterials>();
        segment.m_normal = plain;
        segment.m_purchased = new Material(plain);
        segment.m_selected = new Material(plain);
        go.SetActive(true);
        return segment;
    }

    /// <summary>The upgrades screen: health and speed bars, a shotgun at the cost given.</summary>
    private static AttributesScreen BuildAttributesScreen(int shotgunCost)
    {
        GameObject weaponGo = Inactive("Shotgun");
        AddMenuItem(weaponGo);
        WeaponHud weapon = weaponGo.AddComponent<WeaponHud>();
        weapon.m_weaponType = Enums.WeaponTypes.Shotgun;
        weapon.m_xpCost = shotgunCost;
        weapon.m_xpCostText = Text("ShotgunCost");
        weapon.m_ownedBackground = new GameObject("Owned");
        weapon.m_notOwnedBackground = new GameObject("NotOwned");
        weapon.m_selectedToBuyBackground = new GameObject("SelectedToBuy");
        weapon.m_equippedBackground = new GameObject("Equipped");
        weaponGo.SetActive(true);
        GameObject xpGo = Inactive("XP");
        XPHud xp = xpGo.AddComponent<XPHud>();
        xp.m_pendingXPText = xpGo.AddComponent<TextMesh>();
        xpGo.SetActive(true);
        GameObject go = Inactive("Attributes");
        AttributesScreen screen = go.AddComponent<AttributesScreen>();
        screen.m_camera = Part<Camera>("AttributesCamera");
        screen.m_confirmButton = MenuButton("Confirm");
        screen.m_resetButton = MenuButton("Reset");
        screen.m_xpHUD = xp;
        screen.m_attributeBars.Add(BuildBar("Health", Enums.PlayerAtrributeType.Health));
        screen.m_attributeBars.Add(BuildBar("Speed", Enums.PlayerAtrributeType.Speed));
        screen.m_weaponItems.Add(weapon);
        go.SetActive(true);
        return screen;
    }

    /// <summary>A cop's attribute bars on the selection screen, whose button opens the upgrades.</summary>
    private static PlayerAttributesHUD BuildCopAttributesHud(string cop)
    {
        GameObject go = Inactive(cop + "Attributes");
        AddMenuItem(go);
        go.AddComponent<ActionShowAttributesScreen>().m_playerName = cop;
        PlayerAttributesHUD hud = go.AddComponent<PlayerAttributesHUD>();
        for (int i = 0; i < 3; i++)
        {
            hud.m_healthBars.Add(Segment(cop + "HealthBar" + i));
        }
        go.SetActive(true);
        return hud;
    }


    private static GameMenuItem Button(string name)
    {
        // Finds objects by name, so names must be unique within a test's scene.
        return GameObject.Find(name).GetComponent<GameMenuItem>();
    }

    private static GameMenuItem AddMenuItem(GameObject go)
    {
        GameMenuItem item = AddGameMenuItem(go);
        item.m_info = go.AddComponent<MenuItemInfo>();
        return item;
    }

    /// <summary>
    /// A new active object carrying just one T.
    /// </summary>
    private static T Part<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        return go.AddComponent<T>();
    }

    /// <summary>A menu manager with its (empty) controllers, held but not yet woken.</summary>
    private static MenusManager Menus(string name)
    {
        GameObject go = Inactive(name);
        MenusManager menus = go.AddComponent<MenusManager>();
        // Two controllers, menu indices 0 and 1, each with two buttons named name + item + index.
        foreach (int index in new[] { 0, 1 })
        {
            MenuControllerVertical controller = go.AddComponent<MenuControllerVertical>();
            controller.m_menuIndex = index;
            for (int item = 0; item < 2; item++)
            {
                GameMenuItem entry = MenuButton(name + item + index);
                entry.m_info.m_index = item;
                controller.m_menuItems.Add(entry);
            }
            menus.m_controllers.Add(controller);
        }
        go.SetActive(true);
        return menus;
    }

    private static MoveOverTime Mover()
    {
        GameObject go = Inactive("Mover");
        MoveOverTime mover = go.AddComponent<MoveOverTime>();
        // The mover moves its own object.
        mover.m_objectToMove = go;
        go.SetActive(true);
        return mover;
    }

    private static GameMenuItem MenuButton(string name)
    {
        GameObject go = Inactive(name);
        GameMenuItem item = AddMenuItem(go);
        go.SetActive(true);
        return item;
    }

    /// <summary>The city map stage with a mission button (ActionSelectLevel) a level.</summary>
    private static StageSceneLevels BuildCityMap(params string[] levels)
    {
        foreach (string level in levels)
        {
            GameObject go = Inactive(level);
            AddMenuItem(go);
            go.AddComponent<ActionSelectLevel>().m_levelName = level;
            go.SetActive(true);
        }
        GameObject root = Inactive("CityMap");
        StageSceneLevels stage = root.AddComponent<StageSceneLevels>();
        stage.m_levelsMenuController = Menus("LevelsMenu");
        stage.m_settingsButton = Part<Animator>("Settings");
        stage.m_settingsMenuItemButton = MenuButton("SettingsButton");
        stage.m_moveWithinCityMap = Mover();
        stage.m_nextButton = MenuButton("Next");
        GameObject dialogs = Inactive("Dialogs");
        stage.m_showQuitDialogAction = dialogs.AddComponent<ActionShowDialog>();
        stage.m_leaderboardsOffLineDialog = dialogs.AddComponent<PromptDialog>();
        root.SetActive(true);
        return stage;
    }

    /// <summary>The cop selection stage with a cop button (ActionSelectCharacter) a name.</summary>
    private static StageScenePlayers BuildCopSelection(params string[] cops)
    {
        List<ActionSelectCharacter> actions = new List<ActionSelectCharacter>();
        foreach (string cop in cops)
        {
            GameObject go = Inactive(cop);
            AddMenuItem(go);
            ActionSelectCharacter action = go.AddComponent<ActionSelectCharacter>();
            action.m_characterName = cop;
            actions.Add(action);
            go.SetActive(true);
        }
        GameObject root = Inactive("CopSelection");
        StageScenePlayers stage = root.AddComponent<StageScenePlayers>();
        stage.m_camera = Part<Camera>("CopsCamera");
        stage.m_noofSelectedPlayersText = Text("Count");
        stage.m_scaleUpDownButton = Part<ScaleUpDown>("PlayPulse");
        stage.m_playGameButton = MenuButton("Play");
        stage.m_moveWithinScene = Mover();
        stage.m_playersMenuController = Menus("CopsMenu");
        // The stage receives the cop actions in the order given.
        stage.m_playerSelectionActions = actions.ToArray();
        stage.m_backButton = MenuButton("Back");
        stage.m_nextButton = MenuButton("Next");
        root.SetActive(true);
        return stage;
    }
}
