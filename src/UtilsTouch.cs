/*
 * Enumerations classify touch controls and how a touch target is looked up; both query methods
 * always report no touch, and GetEnemyTouch always yields a null target.
 */
using UnityEngine;

public static class UtilsTouch
{
    //-----------------------------------------------
    public enum TouchControlType : int
    {
        Joystick = 0,
        Button,
        Swipe,
        Pinch,
    }

    public enum SearchType : int
    {
        ColliderName = 0,
        ObjectTag,
    }

    //--------------------------------------
    public static bool UpdateTouchInput(SearchType search, int layer, string name, Camera camera)
    {
        return false;
    }

    //--------------------------------------
    public static bool GetEnemyTouch(out GameObject target, string name, int layer)
    {
        target = null;
        return false;
    }
}
