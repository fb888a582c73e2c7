/*
 * Shows a selection marker that floats above a Messenger's object. Awake subscribes OnSelected to
 * the target's OnSelected event, picks the display's transform according to the mode and starts in
 * the unselected state. Each selection event then toggles the mesh renderer or recolours the text,
 * and LateUpdate repositions the marker every frame.
 */
using UnityEngine;

public class ModelIndicator : MonoBehaviour 
{
	public enum DisplayType
	{
		Text = 0,
		Mesh,
	}
	
	public Messenger m_target;
	public TextMesh m_textMesh;
	public Renderer m_model;
	public DisplayType m_displayType = DisplayType.Mesh;
	public float m_heightAdjustment = 1.16f;
	public UnityEngine.Color m_selectedColour = Color.red;
	public UnityEngine.Color m_unselectedColour = Color.yellow;

	private bool m_selected;

	private static string m_scriptName;
	private Transform m_transform;
	private Vector3 m_position;

	public void OnSelected(object selected)
	{
		// Parameters that are not bool are ignored, because the Messenger passes every parameter
		// as a plain object.
		if (!(selected is bool)) {
			return;
		}
		
		m_selected = (bool)selected;
		
		if (m_displayType == DisplayType.Text) {
			SetTextColour();
		} else if (m_displayType == DisplayType.Mesh && m_model != null) {
			m_model.enabled = m_selected;
		}
	}

	void Awake()
	{
		m_scriptName = GetType().Name;
		
		if (m_target == null) {
			UtilsErrors.ThrowNullRefException(m_scriptName, "Target (messenger) reference", name);
		} else {
			// register for show/hide messages
			m_target.AddDelegate("OnSelected", OnSelected);
		}

		switch (m_displayType) {
		case DisplayType.Mesh:
			if (m_model == null) {
				UtilsErrors.ThrowNullRefException(m_scriptName, "Model mesh", name);
			} else {
				m_transform = m_model.transform;
			}
			break;

		case DisplayType.Text:
			if (m_textMesh == null) {
				UtilsErrors.ThrowNullRefException(m_scriptName, "Text Mesh", name);
			} else {
				m_transform = m_textMesh.transform;
			}
			break;
		default:
			UtilsErrors.ThrowError(m_scriptName, "Unknown display type", name);
			break;
		}

		if (m_transform == null) {
			UtilsErrors.ThrowNullRefException(m_scriptName, "Transform component on display object", name);
		}

		// Forces the unselected look at startup: the mesh is hidden and the text takes the
		// unselected colour.
		OnSelected(false);
	}

	void Start()
	{
	}

	void LateUpdate() 
	{
		if (m_target != null) {
			// keep above the tank
			m_position = m_target.transform.position;
			// Example: a target at y 2.0 places the marker at y 3.16 with the default adjustment.
			m_position.y += m_heightAdjustment;
			m_transform.position = m_position;
		}
	}

	private void SetTextColour()
	{
		if (m_textMesh == null) {
			return;
		}
		
		if (m_selected) {
			m_textMesh.color = m_selectedColour;
		} else {
			m_textMesh.color = m_unselectedColour;
		}
	}
}
