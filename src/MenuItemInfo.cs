/*
 * Inspector data for a menu item: index, selection marker and hover highlight.
 */
using UnityEngine;

public class MenuItemInfo : MonoBehaviour
{
	public int m_index = -1;

	public Enums.MenuSelectMarkerType m_marker = Enums.MenuSelectMarkerType.Default;

	public GameObject m_hoverHighlight;
}
