using UnityEngine;

/// <summary>
/// The overlay drawn over the partner cop while the AI watches over the area. PlayerWithGun keeps
/// the overlay's object (m_renderer) active only for the unselected cop; SetEnabled switches its
/// renderers on or off (off while the partner moves or is dead). A heavy gun shifts the overlay by
/// m_heavyGunOffset.
/// </summary>
public class OverwatchMesh : MonoBehaviour
{
    /// <summary>
    /// Object holding the overlay's renderers; this object when left empty.
    /// </summary>
    public GameObject m_renderer;

    /// <summary>
    /// Local offset added to the overlay's position while a heavy gun is held.
    /// </summary>
    public Vector3 m_heavyGunOffset = new Vector3(0.0f, 0.0f, 0.5f);

    private Vector3 m_initialLocalPosition;
    private bool m_initialised;
    private Renderer[] m_renderers = new Renderer[0];

    /// <summary>
    /// Shows or hides the overlay.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        Initialise();
        foreach (Renderer overlayRenderer in m_renderers)
        {
            if (overlayRenderer != null)
            {
                overlayRenderer.enabled = enabled;
            }
        }
    }

    /// <summary>
    /// Moves the overlay to its heavy-gun place, or back to where it started.
    /// </summary>
    public void SetOffset(bool heavyGun)
    {
        Initialise();
        transform.localPosition = heavyGun ? m_initialLocalPosition + m_heavyGunOffset : m_initialLocalPosition;
    }

    private void Initialise()
    {
        if (m_initialised)
        {
            return;
        }

        m_initialised = true;
        m_initialLocalPosition = transform.localPosition;

        if (m_renderer == null)
        {
            m_renderer = gameObject;
        }

        // Inactive ones included: the object is switched off while its cop is selected.
        m_renderers = m_renderer.GetComponentsInChildren<Renderer>(true);
    }

    private void Awake()
    {
        Initialise();

        if (m_renderers.Length == 0)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "overlay Renderer", name);
        }
    }
}
