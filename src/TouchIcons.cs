/*
 * Touch icon set where Initialise does nothing and both material lookups always return null.
 */
using UnityEngine;

[System.Serializable]
public class TouchIcons : ScriptableObject, IPlatformIcons
{
    public void Initialise()
    {

    }

    public Material GetMaterial(int iconID)
    {
        return null;
    }

    public Material GetMaterialForAction(UtilsInput.Action actionID)
    {
        return null;
    }
}
