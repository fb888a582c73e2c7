/*
 * Shows a series of splash screens, each for its own time, then a loading screen while the next
 * scene loads in the background, advanced by one state per frame from Update. Scene activation is
 * held back until the load reaches Unity's 0.9 progress mark and no resources are still loading,
 * and is then released.
 */
using UnityEngine;
using System.Diagnostics;

public class ShowAllSplashesThenLoadScene : MonoBehaviour
{

    public string m_SceneToLoad = "CityMap_&_CharacterSelect_Screens";

    public GameObject[] m_SplashScreens;
    /// <summary>
    /// Seconds per splash, matched to m_SplashScreens by index; Awake only logs an error if the
    /// lengths differ.
    /// </summary>
    public float[] m_SplashScreenTimes;
    public GameObject m_LoadingScreen;

    private enum State
    {
        Init,
        ShowingSplash,
        SplashFinished,
        AllSplashesFinished,
        LoadingScreenWarmup,
        Loading,
        Loaded
    }

    private State m_eState = State.Init;
    private int m_iCurrentSplash = 0;
    private Stopwatch m_cStopwatch = new Stopwatch();

    private AsyncOperation m_asyncLoadOp;

    /// <summary>
    /// Unity stops async progress at 0.9 while allowSceneActivation is false, so reaching it means
    /// the scene is loaded and waiting.
    /// </summary>
    private const float k_fAsyncOpLoadCompleteValue = 0.9f;

    // Use this for initialization
    void Awake()
    {
        foreach (GameObject go in m_SplashScreens)
            go.SetActive(false);

        m_LoadingScreen.SetActive(false);

        if (m_SplashScreens.Length != m_SplashScreenTimes.Length)
            UnityEngine.Debug.LogError("you MUST have the same number of times in 'Splash Screen Times' as slash screens in 'Splash Screens'");
    }

    // Update is called once per frame
    void Update()
    {


        switch (m_eState)
        {
            // Index 0 is shown without a check, so at least one splash screen is needed.
            case State.Init:
                m_iCurrentSplash = 0;
                m_SplashScreens[m_iCurrentSplash].SetActive(true);
                m_cStopwatch.Reset();
                m_cStopwatch.Start();
                m_eState = State.ShowingSplash;                
                break;

            case State.ShowingSplash:
                if (m_cStopwatch.Elapsed.TotalSeconds >= m_SplashScreenTimes[m_iCurrentSplash])
                {
                    // Reset stops and zeroes the stopwatch; SplashFinished starts it again for the
                    // next splash.
                    m_cStopwatch.Reset();
                    m_eState = State.SplashFinished;
                }
                    break;

            case State.SplashFinished:
                m_SplashScreens[m_iCurrentSplash].SetActive(false);
                m_iCurrentSplash++;
                if (m_iCurrentSplash < m_SplashScreens.Length)
                {
                    m_SplashScreens[m_iCurrentSplash].SetActive(true);
                    m_cStopwatch.Start();
                    m_eState = State.ShowingSplash;
                }
                else
                {
                    m_eState = State.AllSplashesFinished;
                }
                break;

            // The load starts on the following frame, so the loading screen is already active for
            // one frame before it.
            case State.AllSplashesFinished:
                m_LoadingScreen.SetActive(true);
                m_eState = State.LoadingScreenWarmup;
                break;

            case State.LoadingScreenWarmup:
                UtilsAudio.GetAudioPrefabs();
                m_asyncLoadOp = Application.LoadLevelAsync(m_SceneToLoad);
                m_asyncLoadOp.allowSceneActivation = false;
                m_eState = State.Loading;
                break;

            case State.Loading:
                if (m_asyncLoadOp.progress >= k_fAsyncOpLoadCompleteValue && !ResourceLoadManager.IsCurrentlyLoadingResources())
                {
                    m_eState = State.Loaded;
                }

                break;

            case State.Loaded:
                // Set on every frame once loaded; Unity then finishes switching to the new scene.
                m_asyncLoadOp.allowSceneActivation = true;
                break;
        }
    }
}
