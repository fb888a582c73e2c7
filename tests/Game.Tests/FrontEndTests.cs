using System.Collections.Generic;
using UnityEngine;
using Xunit;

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
        public readonly List<KeyValuePair<Enums.InputMenuMessageID, object>> m_received = new List<KeyValuePair<Enums.InputMenuMessageID, object>>();

        public void OnInputEvent(Enums.InputMenuMessageID messageID, object parameter)
        {
            m_received.Add(new KeyValuePair<Enums.InputMenuMessageID, object>(messageID, parameter));
        }

        public bool Has(Enums.InputMenuMessageID messageID)
        {
            return m_received.Exists(m => m.Key == messageID);
        }
    }

    private readonly MenuMessages m_messages = new MenuMessages();

    public FrontEndTests()
    {
        GameInput.RegisterMenuListener(m_messages);
    }

    // ---------------------------------------------------------------- city map

    [Fact]
    public void CityMapLocksMissionsByProgressAndAPickGoesToCopSelection()
    {
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();
        SaveLoad.GetLevelAttributes(Enums.Levels.DonutStore).SetCompletedInDifficulty(Enums.DifficultyModes.Normal, true);
        StageSceneLevels stage = BuildCityMap("DonutStore", "Bauhaus", "Mansion", "OldHouse", "Tutorial");
        EngineHost.Step();
        stage.InitialiseLevels();
        stage.EnableStage(null);

        Assert.Equal(UtilsMenu.States.Unselected, Button("DonutStore").CurrentState);
        Assert.Equal(UtilsMenu.States.Unselected, Button("Bauhaus").CurrentState);
        Assert.Equal(UtilsMenu.States.Locked, Button("Mansion").CurrentState);
        Assert.Equal(UtilsMenu.States.Locked, Button("OldHouse").CurrentState);

        Button("Mansion").SetState(UtilsMenu.States.Selected);
        Assert.False(m_messages.Has(Enums.InputMenuMessageID.Show_PlayersSelection));

        Button("Bauhaus").SetState(UtilsMenu.States.Selected);
        Assert.True(m_messages.Has(Enums.InputMenuMessageID.Show_PlayersSelection));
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

        Assert.Contains(m_messages.m_received, m => m.Key == Enums.InputMenuMessageID.LoadTutorial && (string)m.Value == "Tutorial");
        Assert.False(m_messages.Has(Enums.InputMenuMessageID.Show_PlayersSelection));
        Assert.Equal(new[] { "Kowalski", "Murphy" }, GameManager.SelectedCharacters);
    }

    // ---------------------------------------------------------------- cop selection

    [Fact]
    public void CopSelectionTakesTwoCopsShowsTheCountThenAsksForTheMission()
    {
        StageScenePlayers stage = BuildCopSelection("Murphy", "Kowalski");
        EngineHost.Step();
        stage.EnableStage(null);
        TextMesh count = stage.m_noofSelectedPlayersText.GetComponent<TextMesh>();

        Button("Murphy").SetState(UtilsMenu.States.Selected);
        Assert.Equal(new[] { "Murphy" }, GameManager.SelectedCharacters);
        Assert.Equal("1/2", count.text);

        Button("Kowalski").SetState(UtilsMenu.States.Selected);
        Assert.Equal(new[] { "Murphy", "Kowalski" }, GameManager.SelectedCharacters);
        Assert.Equal("2/2", count.text);

        stage.m_nextButton.SetState(UtilsMenu.States.Selected);
        Assert.True(m_messages.Has(Enums.InputMenuMessageID.LoadSelectedLevel));
    }

    // ---------------------------------------------------------------- helpers

    private static GameMenuItem Button(string name)
    {
        return GameObject.Find(name).GetComponent<GameMenuItem>();
    }

    private static GameMenuItem AddMenuItem(GameObject go)
    {
        GameMenuItem item = go.AddComponent<GameMenuItem>();
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        item.m_mainTextColourSwap = new TextColourSwapHelper[0];
        item.m_textColourSwap = new TextColourSwapHelper[0];
        item.m_meshSwaps = new GameObject[0];
        item.m_info = go.AddComponent<MenuItemInfo>();
        return item;
    }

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

    private static LocalisedText Text(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<TextMesh>();
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<LocalisedText>();
    }

    private static MoveOverTime Mover()
    {
        GameObject go = Inactive("Mover");
        MoveOverTime mover = go.AddComponent<MoveOverTime>();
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
        stage.m_playerSelectionActions = actions.ToArray();
        stage.m_backButton = MenuButton("Back");
        stage.m_nextButton = MenuButton("Next");
        root.SetActive(true);
        return stage;
    }
}
