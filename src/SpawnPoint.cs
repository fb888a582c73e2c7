using UnityEngine;

/// <summary>
/// Used to mark a point in the scene that the player can spawn at.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	protected Transform m_transform;

	/// <summary>
	/// Returns the transform of the spawn point. This is used to get the position of the
	/// spawner and in case it ever needs to rotate based on the character spawning.
	/// </summary>
	/// <returns>Transform of the spawn point.</returns>
	public Transform GetTransform()
	{
		return m_transform;
	}

	protected void Initialise()
	{
		// Protected so that a subclass declaring its own Awake can still cache the transform.
		// GetTransform returns null until this has run.
		m_transform = GetComponent<Transform>();
	}

	void Awake()
	{
		Initialise();
	}
}
