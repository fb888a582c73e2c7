/*
 * Calls empty register and unregister hooks from Start, OnEnabled, OnDisabled and OnDestroy, and
 * calls an empty UpdateSwipe on every LateUpdate; SwipeState names none, right and left.
 */
using UnityEngine;
 
public class TouchSwipe : MonoBehaviour
{
    enum SwipeState
    {
        None,
        Right,
        Left,
    }

    private void RegisterEvents()
    {
    }

    private void UnRegisterEvents()
    {
    }

    private void OnEnabled()
    {
        RegisterEvents();
    }

    private void OnDisabled()
    {
        UnRegisterEvents();
    }

    private void OnDestroy()
    {
        UnRegisterEvents();
    }

    private void Start()
    {
        RegisterEvents();
    }

    private void LateUpdate()
    {
        UpdateSwipe();
    }

    private void UpdateSwipe()
    {
    }
}
