/*
 * Holds the objective entries and returns the first one whose action matches, skipping null slots;
 * returns null when none match.
 */
using System.Collections.Generic;

public class ObjectiveAsset : UnityEngine.ScriptableObject
{
    public List<ObjectiveInfo> m_objectives = new List<ObjectiveInfo>();

    public ObjectiveInfo GetObjectiveForAction(UtilsInput.Action action)
    {
        for (int i = 0; i < m_objectives.Count; ++i)
        {
            if (m_objectives[i] == null)
            {
                continue;
            }

            if (m_objectives[i].m_action == action)
            {
                return m_objectives[i];
            }
        }
        return null;
    }
}
