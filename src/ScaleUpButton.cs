//ScaleUpButton.cs

#region Imports
using UnityEngine;
#endregion

[RequireComponent(typeof(BoxCollider))]
public class ScaleUpButton : MonoBehaviour
{
    #region Variables: Public
    public float m_speed = 1.0f;
    public GameMenuItem m_button;
    public GameObject m_objectToScale;

    /// <summary>
    /// Offset added to the scale captured in Awake to form the hover target; for example, an
    /// initial scale of (1,1,1) with an offset of (0.2,0.2,0.2) grows to (1.2,1.2,1.2).
    /// </summary>
    public Vector3 m_scale;
    #endregion

    #region Variables: Private
    /// <summary>
    /// None stops Update from scaling, while Up and Down both keep easing toward m_toScale.
    /// </summary>
    private ScaleState m_state = ScaleState.None;
    private Vector3 m_toScale;

    private Vector3 m_initialScale;

    private Transform m_transform;
    #endregion

    #region Default MonoBehaviour Functions
    private void Awake()
    {
        var collider = GetComponent<Collider>();
        if (collider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Collider", name);
        }
        else
        {
            collider.isTrigger = true;
        }

        if (m_button == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Button", name);
        }

        if (m_objectToScale == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Object to Scale", name);
        }
        else
        {
            m_transform = m_objectToScale.transform;
            // The rest scale is read once here, so later hover targets build on the scale the
            // object had when Awake ran.
            m_initialScale = m_objectToScale.transform.localScale;
        }
    }

    private void OnDestroy()
    {

    }

    private void Update()
    {
        if (m_state == ScaleState.None)
        {
            return;
        }

        // Each frame covers a fraction deltaTime*speed of the remaining gap, so scaling eases in
        // and only nears the target; Vector3.Lerp clamps a fraction above 1 to the target.
        m_transform.localScale = Vector3.Lerp(m_transform.localScale, m_toScale, Time.deltaTime * m_speed);
    }
    #endregion

    private void OnMouseUp()
    {
        if (m_button == null)
        {
            return;
        }

        m_button.SetState(UtilsMenu.States.Selected);
    }

    #region Event Functions
    private void OnMouseEnter()
    {
        if (m_button == null)
        {
            return;
        }

        m_button.SetState(UtilsMenu.States.Hovered);

        m_toScale = m_initialScale + m_scale;
        m_state = ScaleState.Up;
    }

    private void OnMouseExit()
    {
        if (m_button == null)
        {
            return;
        }

        // A Locked button freezes at its current scale, Unselected or Hovered shrinks back and
        // turns Unselected, and any other state, such as Selected, stays enlarged.
        var currentState = m_button.CurrentState;
        if (currentState == UtilsMenu.States.Locked)
        {
            m_state = ScaleState.None;
        }
        else if (currentState == UtilsMenu.States.Unselected || currentState == UtilsMenu.States.Hovered)
        {
            m_toScale = m_initialScale;
            m_state = ScaleState.Down;
            m_button.SetState(UtilsMenu.States.Unselected);
        }
    }
    #endregion

    #region Enums
    private enum ScaleState
    {
        None,
        Up,
        Down
    }
    #endregion
}
