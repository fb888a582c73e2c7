/*
 * Marks a spot the boss can run to; Position reads the transform cached in Awake, zero before
 * then.
 */
using UnityEngine;

public class BossRunPoint : MonoBehaviour
{
    public Vector3 Position
    {
		get { return m_transform != null ? m_transform.position : Vector3.zero; }
    }

	private Transform m_transform;

	void Awake()
	{
		m_transform = GetComponent<Transform>();
	}
}
