/*
 * Triggers the end of the level at most once per instance; Awake reports a missing end-of-level
 * script.
 */
using UnityEngine;

public class ActionTriggerEndOfLevel : ActionBase
{
    public EndOfLevel m_endOfLevel;

    /// <summary>
    /// Set only after a successful trigger, so a call made while the script is missing does not use
    /// up the single trigger.
    /// </summary>
    bool m_hasTriggeredLevel;

    public override void Execute()
    {
        TriggerEndOfLevel();
    }

    void Awake()
    {
        if (m_endOfLevel == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "End Of Level script", name);
    }

    void TriggerEndOfLevel()
    {
        if (m_hasTriggeredLevel)
            return;

        if (m_endOfLevel == null)
        {
            Debug.LogError("Invalid End of Level Script");
            return;
        }

        m_hasTriggeredLevel = true;
        m_endOfLevel.TriggerEndOfLevel();
    }
}
