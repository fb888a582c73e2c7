/*
 * Base for tap buttons: subclasses call RegisterEvents to hook OnButtonTap to EasyTouch touch
 * starts and UnRegisterEvents to detach it, while Execute does nothing here.
 */
using UnityEngine;

public class ActionTapButtonBase : ActionBase
{
    public ActionSetAnimatorVariable m_playButtonAnimAction;

    public override void Execute()
    {

    }

    /// <summary>
    /// The event is static, so each RegisterEvents needs a matching UnRegisterEvents, or the
    /// handler stays attached after this object is gone.
    /// </summary>
    protected void RegisterEvents()
    {
        EasyTouch.On_TouchStart += OnButtonTap;
    }

    protected virtual void OnButtonTap(Gesture gesture)
    {
    }

    protected void UnRegisterEvents()
    {
        EasyTouch.On_TouchStart -= OnButtonTap;
    }

    /// <summary>
    /// The press animation is optional and runs through a separate animator action.
    /// </summary>
    protected void PlayButtonAnimation()
    {
        if (m_playButtonAnimAction == null)
            return;

        m_playButtonAnimAction.Execute();
    }
}
