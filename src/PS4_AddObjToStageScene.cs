using UnityEngine;

public class PS4_AddObjToStageScene : MonoBehaviour 
{
    public StageSceneBase.SceneStage m_stageType;

    /// <summary>
    /// Needs a MainMenuSceneManager in the loaded scenes. Without one, an error is raised and this
    /// object is not added.
    /// </summary>
    void Start()
    {
        MainMenuSceneManager mainMenuSceneMangaer = FindObjectOfType(typeof(MainMenuSceneManager)) as MainMenuSceneManager;
        if (mainMenuSceneMangaer == null)
        {
            UtilsErrors.ThrowError(this.GetType().Name, "Failed to find MainMenuSceneManager script.", this.name);
            return;
        }

        mainMenuSceneMangaer.AddObjectToStage(gameObject, m_stageType);
    }
}
