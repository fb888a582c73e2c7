using System.Collections.Generic;
using UnityEngine;

    public class InGameMenusManager : MonoBehaviour, IMenuInputListener
    {
      /// <summary>
      /// Enumerator of all pausemenu stages
      /// </summary>
      public enum Stage
      {
        None,
        Pause,
        Controls,
        Options
      }

      /// <summary>
      /// Camera to zoom in
      /// </summary>
      public Camera m_pauseCamera;

      public GameObject m_background;

      /// <summary>
      /// The current stage
      /// </summary>
      private Stage m_currentStage = Stage.None;

      /// <summary>
      /// Maps stages to scenes
      /// </summary>
      private Dictionary<Stage, StageSceneBase> m_stageMapping =
          new Dictionary<Stage, StageSceneBase>();
      
      
      /// <summary>
      /// Register for menu input and find the stage scripts
      /// </summary>
      private void Awake()
      {
        GameInput.RegisterMenuListener(this);

        if (m_pauseCamera == null)
        {
          UtilsErrors.ThrowNullRefException(GetType().Name, "Pause Camera", name);
        }

        if (m_background == null)
        {
          UtilsErrors.ThrowNullRefException(GetType().Name, "Background GameObject", name);
        }
        
        // We need handles to the various stages, so we can enable / disable them as the stages
        // progressively becomes active / disable.
        m_stageMapping.Clear();
        // Clear first, because Add throws on a duplicate key if Awake's mapping were filled again.
        m_stageMapping.Add(Stage.Pause, FindObjectOfType<StageScenePause>());
        m_stageMapping.Add(Stage.Controls, FindObjectOfType<StageSceneControls>());
        m_stageMapping.Add(Stage.Options, FindObjectOfType<StageSceneSettings>());
 
        foreach (var stage in m_stageMapping.Keys)
        {
          if (m_stageMapping[stage] == null)
          {
            Debug.LogError(GetType().Name + " - Failed to find stage script - " + stage);
          }
          else
          {
            // Only stages that were found get flagged, and null entries are left in the map.
            // TriggerStage skips them.
            m_stageMapping[stage].IsInGame = true;
          }
        }

        // Return the camera to its original state
        EnableCamera(false);
      }

      // Use this for initialization before Update()
      private void Start()
      {

      }
      
      // Update is called once per frame
      private void Update()
      {
      }

      /// <summary>
      /// Function to clean up any registered events
      /// </summary>
      void OnDestroy()
      {
        GameInput.UnRegisterMenuListener(this);
      }

      /// <summary>
      /// Steps to do after a input event occurs
      /// </summary>
      /// <param name="ID">ID, indicating what input has occured</param>
      /// <param name="parameter">parameter, that may or may not any additional data</param>
      public void OnInputEvent(Enums.InputMenuMessageID ID, object parameter)
      {
        switch (ID)
        {
          case Enums.InputMenuMessageID.Show_Pause:
            // The camera and background are turned on only for Show_Pause, and off only when
            // returning to the game. Switching between Options and Controls leaves them as they
            // are.
            TriggerStage(Stage.Pause, parameter);
            EnableCamera(true);
            break;

          case Enums.InputMenuMessageID.Show_Options:
            TriggerStage(Stage.Options, parameter);
            break;

          case Enums.InputMenuMessageID.Show_Controls:
            TriggerStage(Stage.Controls, parameter);
            break;

          case Enums.InputMenuMessageID.Show_GameFromPause:
            TriggerStage(Stage.None, parameter);
            EnableCamera(false);
            break;

          default:
            // do nothing - not valid
            break;
        }
      }
      /// <summary>
      /// Enable / disable the camera effects
      /// </summary>
      /// <param name="enabled">If true, enables camera, else disables it</param>
      private void EnableCamera(bool enabled)
      {
        if (m_pauseCamera != null)
        {
          m_pauseCamera.enabled = enabled;
        }
        if (m_background !=null)
        {
          m_background.SetActive(enabled);
        }
      }
      /// <summary>
      /// Returns true, if the game manager has any active menus
      /// </summary>
      public bool IsShowingMenus
      {
        get
        {
          return (m_currentStage != Stage.None);
        }
      }
      /// <summary>
      /// Load a stage.  Switch to others, if required
      /// </summary>
      /// <param name="stage">Stage that you want to load</param>
      private void TriggerStage(Stage stage, System.Object parameter)
      {
        // Asking for the stage that is already active does nothing, so EnableStage is not called
        // twice with a new parameter.
        if (m_currentStage == stage)
        {
          return;
        }

        m_currentStage = stage;

        // Call scenes onStage
        foreach (var s in m_stageMapping.Keys)
        {
          if (m_stageMapping[s] == null)
          {
            // This can happen if the game scene is loaded directly - i.e. for editing
            continue;
          }
          // Exactly one stage is enabled and the rest are disabled. For Stage.None no entry
          // matches, so every stage is disabled.
          if (s == m_currentStage)
          {
            m_stageMapping[m_currentStage].EnableStage(parameter);
          }
          else
          {
            m_stageMapping[s].DisableStage();
          }
        }
      }
}
