//SubtitlesListener.cs

#region Imports
using UnityEngine;
#endregion

/// <summary>
/// Component attached to every character. Allows easy subtitle synchronisation thanks to Unity events.
/// </summary>
public class SubtitlesListener : MonoBehaviour
{
    #region Enums
    public enum Names
    {
        Borland,
        Green,
        Katsuo,
        Kowalski,
        Murphy,
        Williams,
        Chief,
        Jo,
        Joe
    }
    #endregion

    #region Delegates
    public delegate void OnEventReceived(string key, Names characterName);
    public delegate void OnHideEvent();
    #endregion

    #region Events
    public event OnEventReceived m_onAnimEvent;
    public event OnHideEvent m_onHideAnimEvent;
    #endregion

    #region Variables
    public Names m_characterName;
    #endregion

    #region Functions: Private
    /// <summary>
    /// Controls the animation events that show a subtitle.
    /// </summary>
    /// <param name="key">Key of the subtitle line to show.</param>
    private void SetLine(string key)
    {
        // Checks for subscribers first because raising an event with none attached would throw.
        if (m_onAnimEvent != null)
        {
            m_onAnimEvent(key, m_characterName);
        }
    }

    /// <summary>
    /// Hides all the subtitles.
    /// </summary>
    private void HideAll()
    {
        if (m_onHideAnimEvent != null)
        {
            m_onHideAnimEvent();
        }
    }
    #endregion
}
