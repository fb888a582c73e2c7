using UnityEngine;

///>-----------------------------------------------------------------------------
// MaterialSwapHelper
///
/// This is attached to each icon, it changeds the renderer material based on
/// the state of the renderer.
///>-----------------------------------------------------------------------------

/// <summary>
/// Update Menus - States causing changes to the material
/// </summary>

[RequireComponent(typeof(Renderer))]
public class MaterialSwapHelper : MonoBehaviour
{
  /// <summary>
  /// Material array for each of the sates
  /// </summary>
  /// 
  public Material[] m_materials = new Material[5];
  public Material[] m_materialsXBoxOne = new Material[5];
  public Material[] m_materialsPS4 = new Material[5];

  public bool m_isMainMaterial = false;

  public bool m_usePlatformSpecific = false;

  public Vector3 m_standaloneScale;
  public Vector3 m_xboxScale;
  public Vector3 m_ps4Scale;
    /// <summary>
    /// Cached renderer
    /// </summary>
  private Renderer m_renderer;

  /// <summary>
  /// Initialise variables
  /// </summary>
  /// 
  void Awake()
  {
    m_renderer = GetComponent<Renderer>();

        if (m_usePlatformSpecific)
        {
            // If we are setting these scales, set the scale
            if (m_standaloneScale.x > 0 ||
                m_standaloneScale.y > 0 ||
                m_standaloneScale.z > 0)
            {
              transform.localScale = m_standaloneScale;
            }
        }
    
  }

  /// <summary>
  /// Get the material based on the state
  /// </summary>
  public Material GetMaterial(UtilsMenu.States state)
  {
      // Noof gets no material, so callers receive null rather than an index past the real states.
      if (state == UtilsMenu.States.Noof)
      {
          return null;
      }
      // Make sure mapping is OK
      // Assign it to the mesh renderer
      if (m_usePlatformSpecific == true)
      {
          return m_materials[(int)state];
      }
      else
      {
          return m_materials[(int)state];
      }
  }
  
  /// <summary>
  /// allows the materials referenced by the 'MaterialSwapHelper' to be edited during runtime
  /// </summary>
  /// <param name="material"></param>
  /// <param name="state"></param>
  public void ReplaceMaterial(Material material, UtilsMenu.States state)
  {
      // make sure the asssociated index is valid, don't want an exception to be thrown)
      int enumAssociatedStateValue = (int)state;
      if (m_usePlatformSpecific == true)
      {
          // Only the upper bound is checked, so a state index at or past the array length is
          // dropped without storing anything.
          if (enumAssociatedStateValue >= m_materials.Length)
          {
              return;
          }
          m_materials[enumAssociatedStateValue] = material;
      }
      else
      {
          if (enumAssociatedStateValue >= m_materials.Length)
          {
              return;
          }
          m_materials[enumAssociatedStateValue] = material;
      }

      // The icon is switched to the given state straight away. Replacing the material for any
      // state therefore also changes which state is shown.
      SetState(state);
  }


  /// <summary>
  /// Set the state of a menu icon, and change the material
  /// </summary>
  /// <param name="state">State to set material to</param>
  public void SetState(UtilsMenu.States state)
  {
      // Noof is ignored, so the current material stays on the renderer.
      if (state == UtilsMenu.States.Noof)
      {
          return;
      }

      // The renderer is looked up again if the cached one is missing, for example when SetState
      // runs before Awake. If there is still none, nothing is changed.
      if (m_renderer == null)
    {
        m_renderer = GetComponent<Renderer>();
        if (m_renderer == null)
        {
          return; // possible that the renderer has been stripped if this is a DLC version
        }
    }

    // Make sure mapping is OK
    // Assign it to the mesh renderer
      int enumAssociatedStateValue = (int)state;
      Material[] materialToUse=null;
      if (m_usePlatformSpecific == true)
      {
          materialToUse = m_materials;
      }
      else
      {
          materialToUse = m_materials;
      }
      // The requested state's index must be below the array length, or this lookup throws. When
      // that slot is empty, one of the fixed slots below is used instead. If that slot is also
      // empty or out of range, the renderer keeps whatever material it already had.
      if (materialToUse[enumAssociatedStateValue] == null) // Default back to unset value
      {
          int enumAssociatedStateIndexNormal       = (int) (UtilsMenu.States.Unset);
          int enumAssociatedStateIndexHovered      = (int) (UtilsMenu.States.Hovered);
          int enumAssociatedStateIndexDisabled     = (int) (UtilsMenu.States.Disabled);
          int enumAssociatedStateIndexLocked       = (int) (UtilsMenu.States.Locked);

          // Each fallback index is checked against the length, so arrays shorter than five only
          // lose their fallbacks and do not throw.
          Material materialAssociatedWithStateNormal = (enumAssociatedStateIndexNormal < materialToUse.Length       ? materialToUse[enumAssociatedStateIndexNormal]      : null);
          Material materialAssociatedWithStateHovered = (enumAssociatedStateIndexHovered < materialToUse.Length     ? materialToUse[enumAssociatedStateIndexHovered]     : null);
          Material materialAssociatedWithStateDisabled = (enumAssociatedStateIndexDisabled < materialToUse.Length   ? materialToUse[enumAssociatedStateIndexDisabled]    : null);
          Material materialAssociatedWithStateLocked =( enumAssociatedStateIndexLocked < materialToUse.Length       ? materialToUse[enumAssociatedStateIndexLocked]      : null);
          if (state == UtilsMenu.States.Unset && materialAssociatedWithStateHovered != null)
          {
              m_renderer.material = materialAssociatedWithStateHovered;
              
          }
          else if (state == UtilsMenu.States.Hovered && materialAssociatedWithStateNormal != null)
          {
              m_renderer.material = materialAssociatedWithStateNormal;
             
          }
          else if (state == UtilsMenu.States.Disabled && materialAssociatedWithStateDisabled != null)
          {
              m_renderer.material = materialAssociatedWithStateDisabled;
              
          }
          else if (state == UtilsMenu.States.Locked && materialAssociatedWithStateLocked != null)
          {
              m_renderer.material = materialAssociatedWithStateLocked;
             
          }
      }
      else
      {
          m_renderer.material = materialToUse[enumAssociatedStateValue];
      }

  }
}
