using UnityEngine;

public class Action_ForceBackToStart : ActionBase
{
    private LoadingScreen m_loadingScreen = null;

    public override void Execute()
    {
        // In the main menu no scene load is needed; the menu is only told to show the intro.
        if (GameManager.IsInMainMenu() == true)
        {
            GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Intro, null);
        }
        else
        if (m_loadingScreen != null)
        {
            // Music is faded and destroyed before the main scene load starts.
            PersistentMusic musicObj = null;
            musicObj = UnityEngine.Object.FindObjectOfType(typeof(PersistentMusic)) as PersistentMusic;
            if (musicObj != null)
            {
                musicObj.FadeAndDestroy();
            }

            m_loadingScreen.Load(UtilsGame.GetMainSceneName(), false);
        }
    }

    // Use this for initialization
    void Awake()
    {
        m_loadingScreen = UnityEngine.Object.FindObjectOfType(typeof(LoadingScreen)) as LoadingScreen;
        if (m_loadingScreen == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Loading Screen", this.name);
        }
    }
}
