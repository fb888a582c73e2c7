/*
 * Handles menu actions and pause state. Pausing sets Time.timeScale to 0 or 1 and switches the
 * cursor. The show and hide methods pair this with swapping the Gui camera for the Pause, Score or
 * GameOver camera, so each Show call needs its matching Hide to bring the Gui camera back. The
 * menu item and scene manager helpers silently ignore null references. Scene loads go through
 * LoadScene, which first clears the weapon and effect pools that InitialisePools builds.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------------Menu Utils---------------------------------------
public static class UtilsMenu
{
    //---------------------------INSTANCE VAR------------------------------------
    private static GameObject m_gameOverMenu = null;
    /// <summary>
    /// Only Exit and LoadScene trigger work in OnMenuItemSelected; Custom is accepted with no
    /// action, and None is reported as invalid.
    /// </summary>
    public enum MenuItemID
    {
        None,
        Exit,
        LoadScene,
        HUD,
        Custom,
    }
    /// <summary>
    /// Noof has the value 7, the number of states listed before it.
    /// </summary>
    public enum States : int
    {
        Selected = 0,
        Unselected,
        Hovered,
        Disabled,
        Locked,
        On,
        Unset,
        Noof,
    }
    //-------------------------Menu Methods--------------------------------------
    public static void OnMenuItemSelected(MenuItemID ID, string sender, string sceneName)
    {
        switch (ID)
        {
            case MenuItemID.Exit:
                QuitApplication();
                break;
            case MenuItemID.LoadScene:
                LoadScene(sender, sceneName);
                break;
            // HUD items are meant to be handled by their own item script; reaching here logs an
            // error and returns.
            case MenuItemID.HUD:
                {
                    Debug.LogError(string.Format("[OnMenuItemSelected Error] - {0} Base Menu Item class is trying to handle HUD item. Make sure th MenuITemHUD script is added instead..", sender));
                }
                return;
            case MenuItemID.Custom:
                break;
            // None and any out-of-range value land here.
            default:
                Debug.LogError(string.Format("[OnMenuItemSelected Error] - {0} has an in valid ID [{1}].", sender, ID));
                break;
        }
    }

    //-----------------------Game Pause------------------------------------------
    public static bool IsGamePaused()
    {
        // The paused state is read back from the time scale, so any code that sets timeScale to
        // exactly 0 also counts as paused.
        return (Time.timeScale == 0);
    }
    public static void PauseGame(bool paused)
    {
        // While a loading screen is up, pause requests are dropped entirely, including the cursor
        // change.
        if (LoadingScreen.IsCurrentlyLoading)
        {
            return;
        }

        Time.timeScale = (paused) ? 0f : 1f;

        if (paused)
        {
            // The HUD cursor is shown while paused; unpausing hands the cursor back through
            // RestoreTargetCursor.
            GameCursor.SetCursorType(Enums.CursorType.HUD);
            GameCursor.SetEnabled(true);
        }
        else
        {
            GameCursor.RestoreTargetCursor();
        }
    }
    /// <summary>
    /// Despite the parameter name, true silences all audio by setting the listener volume to 0, and
    /// false restores it to 1.
    /// </summary>
    public static void MuteAudio(bool paused)
    {
        AudioListener.volume = (paused) ? 0.0f : 1.0f;
    }
    public static void HandlePauseGame(bool paused)
    {
        PauseGame(paused);

        // The Gui camera is shown exactly when the Pause camera is hidden.
        UtilsCamera.EnableCamera(!paused, UtilsCamera.CameraType.Gui);
        UtilsCamera.EnableCamera(paused, UtilsCamera.CameraType.Pause);
    }
    public static void HandleCutScenePause(bool paused)
    {
        PauseGame(paused);
    }
    public static void ShowRetryMenu()
    {
        // PauseGame below then switches the cursor type to HUD unless a load is in progress, so
        // the Normal type set here persists only while loading.
        GameCursor.SetCursorType(Enums.CursorType.Normal);
        GameCursor.SetEnabled(true);

        PauseGame(true);

        UtilsCamera.EnableCamera(false, UtilsCamera.CameraType.Gui);
        UtilsCamera.EnableCamera(true, UtilsCamera.CameraType.Score);
    }
    public static void HideRetryMenu()
    {
        // The cursor is hidden first; PauseGame(false) then calls RestoreTargetCursor.
        GameCursor.SetEnabled(false);

        PauseGame(false);
        UtilsCamera.EnableCamera(true, UtilsCamera.CameraType.Gui);
        UtilsCamera.EnableCamera(false, UtilsCamera.CameraType.Score);
    }
    public static void ShowGameOverMenu()
    {
        // The menu is instantiated once and cached, and later calls only reactivate it. A
        // destroyed instance compares equal to null in Unity, so it is rebuilt if a scene change
        // destroyed it.
        if (m_gameOverMenu == null)
        {
            GameObject asset = Resources.Load("HUD/GameOver_Menu") as GameObject;
            if (asset == null)
            {
                // If the prefab cannot be loaded, the game is not paused and the cameras are not
                // switched.
                return;
            }
            m_gameOverMenu = (GameObject)GameObject.Instantiate(asset);
            // The new instance is placed at the fixed world position (-100, -100, 5.2).
            m_gameOverMenu.transform.position = new Vector3(-100f, -100f, 5.2f);
        }
        else
        {
            m_gameOverMenu.SetActive(true);
        }

        PauseGame(true);

        UtilsCamera.EnableCamera(false, UtilsCamera.CameraType.Gui);
        UtilsCamera.EnableCamera(true, UtilsCamera.CameraType.GameOver);
    }
    public static void HideGameOverMenu()
    {
        // Hiding deactivates rather than destroys, which keeps the cached instance for the next
        // ShowGameOverMenu.
        if (m_gameOverMenu != null)
        {
            m_gameOverMenu.SetActive(false);
        }

        PauseGame(false);

        UtilsCamera.EnableCamera(true, UtilsCamera.CameraType.Gui);
        UtilsCamera.EnableCamera(false, UtilsCamera.CameraType.GameOver);
    }
    public static void SetMenuControllerEnabled(bool enabled, MenusManager manager)
    {
        if (manager == null)
        {
            return;
        }

        if (enabled)
        {
            // Re-enabling reselects the index the manager already had, so the selection survives a
            // disable/enable cycle.
            manager.SetEnabledAndSelect(manager.GetSelectedIndex());
        }
        else
        {
            manager.SetDisabled();
        }
    }
    public static void SetTextAndEnable(string text, bool enabled, GameMenuItem item)
    {
        if (item == null)
        {
            return;
        }

        SetMenuItemText(item, text);
        SetMenuItemVisibility(enabled, item);
        // The state is reset to Unselected on every call, whatever state the item was in before.
        item.SetState(States.Unselected);
    }
    public static void SetTextEnabled(LocalisedText text, bool enabled)
    {
        if (text == null)
        {
            return;
        }
        text.gameObject.SetActive(enabled);
    }
    public static void SetSceneMenuCollidersEnabled(SceneManager item, bool enabled)
    {
        if (item == null)
        {
            return;
        }
        item.SetCollidersEnabled(enabled);
    }
    public static void SetSceneMenuEnabled(SceneManager item, bool enabled)
    {
        if (item == null)
        {
            return;
        }
        item.SetEnabled(enabled);
    }
    public static void SetMenuItemText(GameMenuItem item, string textKey)
    {
        if (item == null)
        {
            return;
        }
        item.SetText(textKey);
    }
    public static void SetMenuItemVisibility(bool visible, GameMenuItem item)
    {
        if (item == null)
        {
            return;
        }
        item.SetVisible(visible);
    }
    public static void SetButtonEnabled(GameMenuItem button, bool enabled)
    {
        if (button == null)
        {
            return;
        }
        // Enabling an invisible button is skipped, but disabling always goes through.
        if ((button.IsVisible() == false) && (enabled))
        {
            //no point setting this enable
            return;
        }
        button.SetEnabled(enabled);
    }
    public static void ValidateSceneManagerRef(SceneManager camera, string menuName, string parentObjectName)
    {
        if (camera == null)
        {
            // Reached only when the reference is null; what happens next is up to
            // UtilsErrors.ThrowNullRefException.
            UtilsErrors.ThrowNullRefException(string.Empty, menuName, parentObjectName);
        }
    }
    public static void ValidateCameraRef(Camera camera, string cameraName, string parentObjectNam)
    {
        if (camera == null)
        {
            UtilsErrors.ThrowNullRefException(string.Empty, cameraName, parentObjectNam);
        }
    }
    /// <summary>
    /// items must not be null. Objects without a Collider are skipped entirely, even if they carry
    /// a GameMenuItem.
    /// </summary>
    public static void SetGameObjectsActive(bool active, List<GameObject> items)
    {
        foreach (GameObject obj in items)
        {
            if (obj == null)
            {
                continue;
            }
            Collider collider = obj.GetComponent<Collider>();
            if (collider == null)
            {
                continue;
            }
            GameMenuItem menuItem = obj.GetComponent<GameMenuItem>();
            if (menuItem == null)
            {
                // Objects without a menu item just have their collider toggled.
                collider.enabled = active;
            }
            else
            {
                // Locked menu items are never re-enabled here, though they can still be disabled.
                if ((active == true) && (menuItem.CurrentState == States.Locked))
                {
                    continue;
                }
                menuItem.SetEnabled(active);
            }
        }
    }
    public static void SetCameraEnabled(Camera camera, bool enabled)
    {
        if (camera == null)
        {
            return;
        }
        camera.gameObject.SetActive(enabled);
    }
    public static bool IsValidScene(string sender, string sceneName)
    {
        // Null or empty names fail; nothing checks that the scene exists in the build.
        if (string.IsNullOrEmpty(sceneName))
        {
            System.Console.WriteLine(string.Format("Failed to Load Scene [{0}] called by {1}.", sceneName, sender));
            return false;
        }
        return true;
    }
    public static bool LoadScene(string sender, string sceneName)
    {
        // Pools are cleared before validation, so a call with an invalid name still empties them
        // and returns false.
        ClearPools();

        //check if the scene name is valid
        if (IsValidScene(sender, sceneName) == false)
        {
            return false;
        }

        // Application.LoadLevel loads the scene by name, replacing the current one.
        Application.LoadLevel(sceneName);

        return true;
    }
    //---------------------------------------------------------------------------
    public static void QuitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Builds the weapon pools before the effect pools; ClearPools below uses the same order.
    /// </summary>
    public static void InitialisePools()
    {
        UtilsWeapon.InitialisePools();
        UtilsEffects.InitialisePools();
    }

    public static void ClearPools()
    {
        UtilsWeapon.ClearPools();
        UtilsEffects.ClearPools();
    }
}
