// Stands in for the engine's UnityEngine.Application (level loading, platform, quit, links).

namespace UnityEngine
{
    /// <summary>The running player: levels, platform, quitting.</summary>
    public static class Application
    {
        /// <summary>Name of the level loaded last ("" before any).</summary>
        public static string loadedLevelName
        {
            get { return EngineHost.LoadedLevelName; }
        }

        /// <summary>Index of the level loaded last (its place in the host's scene list, or -1).</summary>
        public static int loadedLevel
        {
            get { return EngineHost.LoadedLevelIndex; }
        }

        /// <summary>True while an asynchronous load is under way.</summary>
        public static bool isLoadingLevel
        {
            get { return EngineHost.IsLoadingLevel; }
        }

        /// <summary>The platform: a Windows player.</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        /// <summary>False: this is a player, not the editor.</summary>
        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>True: the game is running.</summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>Loads the level by name at the end of this frame (at once outside a frame).</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.RequestLevel(name, EngineHost.SceneIndex(name));
        }

        /// <summary>Loads the level by index in the host's scene list.</summary>
        public static void LoadLevel(int index)
        {
            string name = EngineHost.SceneName(index);
            if (name == null)
            {
                Debug.LogError("Scene index " + index + " couldn't be loaded: it is not in the scene list.");
                return;
            }
            EngineHost.RequestLevel(name, index);
        }

        /// <summary>Starts loading the level by name over the next frames.</summary>
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return EngineHost.StartAsyncLoad(new AsyncOperation(levelName, EngineHost.SceneIndex(levelName)));
        }

        /// <summary>Starts loading the level by index over the next frames.</summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            return EngineHost.StartAsyncLoad(new AsyncOperation(EngineHost.SceneName(index) ?? "", index));
        }

        /// <summary>Asks the player to quit: OnApplicationQuit is sent and EngineHost.QuitRequested is set.</summary>
        public static void Quit()
        {
            EngineHost.RequestQuit();
        }

        /// <summary>Opens a link in the browser: recorded in EngineHost.OpenedUrls and logged.</summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }
}
