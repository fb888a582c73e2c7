/*
 * Defines what every menu stage provides so MainMenuSceneManager can drive stages alike. The
 * manager reads ScrollSupport and FadeOnStateTransition to choose how to switch, calls EnableStage
 * with the latest input parameter, and calls TransitionFromState and then DisableStage on the
 * stage it leaves.
 */
using UnityEngine;

public abstract class StageSceneBase : MonoBehaviour
{
    public enum SceneStage
    {
        /// <summary>
        /// None is the default, so a new manager's current stage matches no mapped stage.
        /// </summary>
        None,
        Logo,
        Levels,
        Players,
        PlayerAttributes,
        Settings,
        Controls,
        Transition_Logo,
        Transition_Options,
        Transition_CityMap,
        Transition_Attributes,
        Transition_ToCharacterFromAttributes,
        Credits,
        Pause,
        PreLogo
    }

    public abstract bool ScrollSupport { get; }
    public abstract bool FadeOnStateTransition { get; }
    public bool IsInGame { get; set; }

    public abstract SceneStage StageType { get; }

    public abstract void EnableStage(object parameter);
    public abstract void DisableStage();

    public abstract void TransitionFromState();

    // virtual methods

    public virtual void AddScrollDelegates(ScrollScene scrollScene) { }
    public virtual void RemoveScrollDelegates(ScrollScene scrollScene) { }

    public virtual void AddStageObject(GameObject stageObject) { }

    protected abstract bool Enabled { get; set; }

    protected abstract void SetSceneItemsEnabled(bool enabled);
}
