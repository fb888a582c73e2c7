/*
 * Executing asks the assigned civilian to play the chosen voice-over line; Awake reports a missing
 * civilian, and Execute then skips silently.
 */
using UnityEngine;

public class ActionTriggerCivilianVO : ActionBase
{
    public CivilianAI m_civilian;
    public Enums.TypeCivilianVO m_vo;

    public override void Execute()
    {
        if (m_civilian == null)
            return;

        m_civilian.TriggerPlayVO(m_vo);
    }

    void Awake()
    {
        if (m_civilian == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Civilian script", name);
    }
}
