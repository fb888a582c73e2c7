// The program's start: does the engine's part for the first scene (the boot scene), as the scene
// would hold its objects, then runs frames until the main scene is loaded.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The scene the boot scene hands over to.
    /// </summary>
    private const string k_mainScene = "CityMap_&_CharacterSelect_Screens";

    /// <summary>
    /// Gives up after this many seconds of frames.
    /// </summary>
    private const double k_timeoutSeconds = 60.0;

    public static int Main()
    {
        // The services that live from the first frame, each on its own object.
        new GameObject("Online").AddComponent<OnlineService>();
        GameObject saveLoad = Inactive("SaveLoadManager");
        saveLoad.AddComponent<SaveLoadManager>().m_SavingUI = new GameObject("SavingUI");
        saveLoad.SetActive(true);
        new GameObject("GameInput").AddComponent<GameInput>();
        new GameObject("UserService").AddComponent<UserService>();

        // Two splashes, their times and the loading screen, as the boot scene sets them.
        GameObject boot = Inactive("ShowAllSplashesThenLoadScene");
        ShowAllSplashesThenLoadScene splashes = boot.AddComponent<ShowAllSplashesThenLoadScene>();
        splashes.m_SplashScreens = new GameObject[] { new GameObject("Splash_Publisher"), new GameObject("Splash_Developer") };
        splashes.m_SplashScreenTimes = new float[] { 1.0f, 1.0f };
        splashes.m_LoadingScreen = new GameObject("LoadingScreen");
        boot.SetActive(true);

        DateTime start = DateTime.UtcNow;
        while (Application.loadedLevelName != k_mainScene)
        {
            if ((DateTime.UtcNow - start).TotalSeconds > k_timeoutSeconds)
            {
                Console.WriteLine("The main scene was not loaded in time.");
                return 1;
            }

            EngineHost.Step();
            Thread.Sleep(10);
        }

        Console.WriteLine("Loaded scene: " + Application.loadedLevelName);
        return 0;
    }

    /// <summary>
    /// An object whose fields are set before its scripts wake, as a scene's are.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }
}
