using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : TestWorld
{
    public MenuTests()
    {
        new GameObject("GameInput").AddComponent<GameInput>();
        EngineHost.Step();
    }

    /// <summary>
    /// A menu item as a scene holds it: a collider for the mouse and its slot in the menu.
    /// </summary>
    private static GameMenuItem Item(int index, Transform parent)
    {
        GameObject go = Inactive("Item" + index, parent);
        go.AddComponent<BoxCollider>();
        GameMenuItem item = go.AddComponent<GameMenuItem>();
        item.m_invisibleForPlatforms = new RuntimePlatform[0];
        item.m_materialSwaps = new MaterialSwapHelper[0];
        item.m_info = go.AddComponent<MenuItemInfo>();
        item.m_info.m_index = index;
        go.SetActive(true);
        return item;
    }

    private static MenuControllerVertical VerticalMenu(int items)
    {
        GameObject go = Inactive("Menu");
        MenuControllerVertical menu = go.AddComponent<MenuControllerVertical>();
        menu.m_enableOnAwake = true;
        menu.m_markerHighlightInfo.m_default = new GameObject("Highlight");
        menu.m_markerSelectionInfo.m_default = new GameObject("Selection");
        for (int i = 0; i < items; i++)
        {
            menu.m_menuItems.Add(Item(i, go.transform));
        }
        go.SetActive(true);
        EngineHost.StepSeconds(0.15f);
        return menu;
    }

    private static void Tap(string button)
    {
        EngineHost.SetButton(button, true);
        EngineHost.Step();
        EngineHost.SetButton(button, false);
        EngineHost.Step();
    }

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
        Assert.Equal(menu.m_menuItems[1], Assert.Single(selected.Distinct()));

        EngineHost.MousePosition = new Vector3(100f, 100f, 0f);
        EngineHost.Step();
        EngineHost.SendMouseEnter(menu.m_menuItems[2].gameObject);
        Assert.Equal(2, menu.GetHighlightedItemIndex());
        EngineHost.SendMouseUp(menu.m_menuItems[2].gameObject);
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
        locked.SetState(UtilsMenu.States.Selected);
        Assert.Equal(UtilsMenu.States.Locked, locked.CurrentState);

        toggle.SetState(UtilsMenu.States.Selected);
        Assert.Equal(UtilsMenu.States.Unselected, toggle.CurrentState);
        toggle.SetState(UtilsMenu.States.Selected);
        Assert.Equal(0, turnedOff);
        EngineHost.StepSeconds(0.5f);
        toggle.SetState(UtilsMenu.States.Selected);
        Assert.Equal(1, turnedOff);
    }

    [Fact]
    public void TheHighlightWrapsOnlyWhenTheMenuWraps()
    {
        MenuControllerVertical menu = VerticalMenu(2);
        Push("Menu_Vertical", -1f);
        Assert.Equal(1, menu.GetHighlightedItemIndex());

        menu.m_wrap = false;
        Push("Menu_Vertical", 1f);
        Assert.Equal(1, menu.GetHighlightedItemIndex());
    }

    [Fact]
    public void TheAimCheckDialogClosesWhenThePauseMenuOpens()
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

        check.ShowControllerIsDefaultErrorMessage();
        Assert.True(PromptDialog.IsDialogVisible);
        Assert.True(check.m_mouseIcon.activeSelf);

        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Pause, null);
        Assert.False(PromptDialog.IsDialogVisible);
        Assert.False(check.m_dialogCamera.enabled);
        Assert.False(check.m_mouseIcon.activeSelf);
    }
}
