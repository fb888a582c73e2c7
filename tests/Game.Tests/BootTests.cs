using System.Threading;
using UnityEngine;
using Xunit;

public class BootTests : TestWorld
{
    [Fact]
    public void SplashesShowInTurnThenTheLoadingScreenThenTheSceneLoads()
    {
        // Built inactive so the fields below are set before the component's Awake and OnEnable run
        // on activation.
        GameObject boot = Inactive("ShowAllSplashesThenLoadScene");
        ShowAllSplashesThenLoadScene splashes = boot.AddComponent<ShowAllSplashesThenLoadScene>();
        GameObject first = new GameObject("Splash1");
        GameObject second = new GameObject("Splash2");
        GameObject loading = new GameObject("Loading");
        splashes.m_SplashScreens = new GameObject[] { first, second };
        splashes.m_SplashScreenTimes = new float[] { 0.05f, 0.05f };
        splashes.m_LoadingScreen = loading;
        splashes.m_SceneToLoad = "Next";
        bool built = false;
        EngineHost.RegisterScene("Next", () => built = true);
        boot.SetActive(true);

        Assert.False(first.activeSelf);
        Assert.False(loading.activeSelf);
        // The first splash appears only once a frame has run, not on activation itself.
        EngineHost.Step();
        Assert.True(first.activeSelf);
        Assert.False(second.activeSelf);

        // Up to 200 frames 5 ms apart gives about a second of wall clock against the 0.05 s splash
        // time.
        Assert.True(StepUntil(() => second.activeSelf, 200, 5));
        Assert.False(first.activeSelf);
        Assert.False(loading.activeSelf);

        Assert.True(StepUntil(() => loading.activeSelf, 200, 5));
        Assert.False(second.activeSelf);
        // The loading screen is up before the scene loads, so no level name has changed yet.
        Assert.Equal("", Application.loadedLevelName);

        Assert.True(StepUntil(() => Application.loadedLevelName == "Next", 200, 5));
        Assert.True(built);
    }

    /// <summary>
    /// The splash times are on the wall clock, so frames are spaced out.
    /// </summary>
    private static bool StepUntil(System.Func<bool> condition, int maxFrames, int sleepMs)
    {
        // The condition is checked before each frame, so one already true returns without
        // stepping.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Thread.Sleep(sleepMs);
            EngineHost.Step();
        }
        return condition();
    }
}
