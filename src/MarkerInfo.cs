/*
 * Holds a default and an alternative marker object for menus; SetAllActive switches both, while
 * SetActive switches only the one that matches the marker type, skipping unassigned objects.
 */
using UnityEngine;

[System.Serializable]
public class MarkerInfo
{
    public GameObject m_default;
    public GameObject m_alternative;

    public void SetAllActive( bool active )
    {
        if(m_default != null) m_default.SetActive(active);
        if(m_alternative != null) m_alternative.SetActive(active);
    }
    //show default or alternative marker for menus
    public void SetActive( bool active, Enums.MenuSelectMarkerType markerType)
    {
        // Marker types other than Default and Alternative change nothing.
        if(markerType == Enums.MenuSelectMarkerType.Alternative) { if(m_alternative != null) m_alternative.SetActive(active); }
        else if (markerType == Enums.MenuSelectMarkerType.Default) { if(m_default != null) m_default.SetActive(active); }
    }

}
