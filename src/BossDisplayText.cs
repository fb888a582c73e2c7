using UnityEngine;

/// <summary>
/// Extension to display text that has the added functionality of an icon to
/// be displayed with the text.
/// </summary>
public class BossDisplayText : DisplayText
{
	public GameObject m_icon; //icon for displaying on the text rendering

	/// <summary>
	/// Extends the visibility to allow the icon to be shown when the text is shown.
	/// </summary>
	protected override void SetVisibility(bool visible)
	{
		base.SetVisibility(visible);
		
		// The icon follows every visibility change of the text, including the initial hide on
		// start and the timed hide.
		if (m_icon != null)
		{
			m_icon.SetActive(visible);
		}
	}

	void Start ()
	{
		InitialiseOnStart();
	}

	void Update()
	{
		UpdateText();
	}
}
