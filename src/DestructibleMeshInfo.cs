/*
 * Pairs a mesh object and health value with an optional Animator supplied through Initialise; its
 * methods toggle the mesh's active state and the animator's enabled flag, skipping whichever
 * reference is missing.
 */
using System;
using UnityEngine;

[Serializable]
public class DestructibleMeshInfo
{
    // Health points of this mesh
    public float m_health;
    public GameObject m_mesh;
    private Animator m_animator;

    public void Initialise(Animator animator)
    {
        m_animator = animator;
    }

    public void SetAnimatorActive(bool active)
    {
        // Does nothing until Initialise has stored a non-null animator.
        if (m_animator != null)
        {
            m_animator.enabled = active;
        }
    }

    public void SetActive(bool active)
    {
        // A missing mesh is logged and skipped rather than throwing.
        if (m_mesh == null)
        {
            Debug.LogError("DestructibleMeshInfo::Error: Invalid mesh object.");
            return;
        }
        m_mesh.SetActive(active);
    }

    public Animator GetAnimator()
    {
        return m_animator;
    }
}
