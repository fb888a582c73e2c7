/*
 * Keyboard icon set where Initialise does nothing and both material lookups always return null.
 */
using UnityEngine;

[System.Serializable]
public class KeyboardIcons : ScriptableObject, IPlatformIcons
{
    public void Initialise()
    {

    }

    public Material GetMaterialForAction(UtilsInput.Action actionID)
    {
      return null;
    }

    public Material GetMaterial(int iconID)
    {
        return null;
    }
}
