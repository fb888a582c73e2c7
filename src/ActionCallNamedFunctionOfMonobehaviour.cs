using UnityEngine;
using System.Reflection;

/// <summary>
/// Specifies a named function and a MonoBehaviour game object to use in this action to execute the specified function.
/// </summary>
public class ActionCallNamedFunctionOfMonobehaviour : ActionBase {

    /// <summary>
    /// Allows the script name or event name to be specified through the Inspector
    /// </summary>
    public string m_NameOfFunction = string.Empty;

    /// <summary>
    /// This is how we should invoke the NameOfFunction. Assumes it's a parameterless, public, instance function.
    /// </summary>
    public MonoBehaviour m_InstanceToInvokeWith;

    /// <summary>
    /// Similar to our NameOfFunction except it has been found and set up to make it faster to invoke.
    /// </summary>
    private MethodInfo m_minfoOfNamedFunction;

    /// <summary>
    /// Call our method
    /// </summary>
    public override void Execute()
    {
        //invoke the named function of the nominated instance
        m_minfoOfNamedFunction.Invoke( m_InstanceToInvokeWith, null );
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        //call validation and setup functions
        if (null==m_InstanceToInvokeWith)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Instance To Invoke With", name );
        }
        
        //find the named function of that nominated instance - assumes the function takes no parameters
        foreach ( var minfo in m_InstanceToInvokeWith.GetType().GetMethods( BindingFlags.Instance|BindingFlags.Public ) )
        {
            if (minfo.Name==m_NameOfFunction)
            {
                m_minfoOfNamedFunction = minfo;
                break;
            }
        }
        
        //if it's null - show a meaningful error.
        if (null==m_minfoOfNamedFunction)
        {
            // Reported after the search so the message names both the method and the type
            // searched.
            UtilsErrors.ThrowError(GetType().Name, m_NameOfFunction + " is not a public instance method of " + m_InstanceToInvokeWith.GetType().Name, name );
        }
        else if (0 != m_minfoOfNamedFunction.GetParameters().Length)
        {
            //otherwise, check the requirements fit
            UtilsErrors.ThrowError(GetType().Name, "named method to be called must take no parameters. " + m_InstanceToInvokeWith.GetType().Name + "." + m_NameOfFunction + " requires " + m_minfoOfNamedFunction.GetParameters().Length + " parameters", name );
        }
    }

}
