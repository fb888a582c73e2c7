/*
 * Switches the credits scene menu and its colliders on and off together as one stage, with no
 * scrolling and no fade.
 */
using UnityEngine;

public class StageSceneCredits : StageSceneBase
{
    public SceneManager m_creditsScene;

    public override bool ScrollSupport { get { return false; } }
    public override bool FadeOnStateTransition { get { return false; } }
    public override SceneStage StageType { get { return SceneStage.Credits; } }

    public override void EnableStage(object parameter)
    {
        Enabled = true;
        SetSceneItemsEnabled(true);
    }

    public override void DisableStage() 
    {
        if (!Enabled)
        {
            return;
        }
        Enabled = false;
        SetSceneItemsEnabled(false);

    }

    public override void TransitionFromState()
    { 

    }

    protected override bool Enabled { get; set; }

    protected override void SetSceneItemsEnabled(bool enabled)
    {
        UtilsMenu.SetSceneMenuEnabled(m_creditsScene, enabled);
        UtilsMenu.SetSceneMenuCollidersEnabled(m_creditsScene, enabled);
    }

    private void Awake()
    {
        UtilsMenu.ValidateSceneManagerRef(m_creditsScene, "Credits Scene", this.name);
        // Enabled is set true first so that DisableStage's guard passes and the scene items are
        // actually turned off at start.
        Enabled = true;
        DisableStage();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
