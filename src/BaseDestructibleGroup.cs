/*
 * Base component whose virtual SetEnabledGroup does nothing unless overridden.
 */
using UnityEngine;

public class BaseDestructibleGroup : MonoBehaviour 
{
    public virtual void SetEnabledGroup(bool enabled)
    {

    }
}
