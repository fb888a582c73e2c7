/*
 * Empty base component; RequireComponent makes Unity add a GUITexture alongside it.
 */
using UnityEngine;
 
[RequireComponent(typeof(GUITexture))]
public class TouchJoystickBase : MonoBehaviour
{
}
