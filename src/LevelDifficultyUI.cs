using System;
using UnityEngine;

/// <summary>
/// Lock/unlock UI state for levels
/// </summary>
public class LevelDifficultyUI : MonoBehaviour 
{
    // Constants
    //-----------------------------------------------------------------------
    
    // Enum to capture whether the container is locked / unlocked.
    public enum State
    {
        Locked,
        Unlocked,
        /// <summary>
        /// The name the level selection uses for an open level: the same as Unlocked.
        /// </summary>
        Active = Unlocked
    }

    // Public Members
    //-----------------------------------------------------------------------

    // Locked element
    public GameObject m_locked;

    // Unlocked element
    public GameObject m_unlocked;
    
    // the mesh use to render whether each level in normal mode has been completed
    public MeshRenderer m_normalModeMesh;

    // the mesh use to render whether each level in hardcore mode has been completed
    public MeshRenderer m_hardcoreModeMesh;
    
    // the mesh use to render whether each level in nightmare mode has been completed
    public MeshRenderer m_nightmareModeMesh;
    
    // Unity Interface
    //-----------------------------------------------------------------------

    void Awake()
    {
        if (m_locked == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Locked gameobject", name);
        }

        if (m_unlocked == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Unlocked gameobject", name);
        }
        
        // Start locked
        SetState(State.Locked);
    }

    // Public Interface
    //-----------------------------------------------------------------------

    // Set the state of the UI element.
    public void SetState(State state)
    {
        // and update the state of objects corresponding with the state.
        if (m_locked != null)
        {
            m_locked.SetActive(state == State.Locked);
        }

        if (m_unlocked != null)
        {
            m_unlocked.SetActive(state == State.Unlocked);
        }

    }
    
    /// <summary>
    /// this function sets the difficultymode shown by the 'LevelInfo' - so this lets you see how
    /// far you have completed 'Mars 2' on each difficulty mode (defaults to showing completion of
    /// normal mode) (based on the array feed to it, should be called during initialisation, before
    /// changing state)
    /// </summary>
    /// <param name="completedInDifficulty"> completion flag per difficulty mode, indexed by mode </param>
    public void SetDofficultyMode(Boolean[] completedInDifficulty)
    {
        // The array index is cast to the difficulty enum, so entries must follow the enum's order.
        // Extra entries that match no known mode change no mesh.
        for (int i = 0; i < completedInDifficulty.Length; i++)
        {
            Enums.DifficultyModes mode = (Enums.DifficultyModes)i;
            Material createdMaterial = UtilsEffects.GetDifficultyModeMaterial(mode, completedInDifficulty[i]);
            // When no material comes back, that mode's mesh keeps its previous material.
            if (createdMaterial == null)
            {
                // this is a valid 'fall through', some levels do not have the higher modes, or there is
                // an issue with the 'DifficultyModes'.
                continue;
            }
            
            if (mode == Enums.DifficultyModes.Normal)
            {
                if (m_normalModeMesh != null)
                {
                    m_normalModeMesh.material = createdMaterial;
                }
            }
            else if (mode == Enums.DifficultyModes.Hardcore)
            {
                if (m_hardcoreModeMesh != null)
                {
                    m_hardcoreModeMesh.material = createdMaterial;
                }
            }
            else if (mode == Enums.DifficultyModes.Nightmare)
            {
                if (m_nightmareModeMesh != null)
                {
                    m_nightmareModeMesh.material = createdMaterial;
                }
            }
        }
    }
    
}
