/*
 * Keeps this GameObject alive across scene loads once it wakes.
 */
using UnityEngine;

public class PersistentObject : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad( this );
	}
}
