using UnityEngine;

/// <summary>
/// An action that menus, triggers and stages run: each subclass does its one job in Execute.
/// </summary>
public abstract class ActionBase : MonoBehaviour
{
    /// <summary>
    /// Runs the action.
    /// </summary>
    public abstract void Execute();
}
