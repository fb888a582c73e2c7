/*
 * Serializable class with no fields.
 */
using UnityEngine;

[System.Serializable]
public class TouchProperties
{
}
