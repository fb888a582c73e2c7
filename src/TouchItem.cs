/*
 * Component implementing ITouch, with no members of its own.
 */
using UnityEngine;

public class TouchItem : MonoBehaviour, ITouch
{
}
