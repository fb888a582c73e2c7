using UnityEngine;


// Named Stat.cs rather than StatInt so only one file extension to remove if we're moving off Steam, and it doesn't indicate anything about what type of stat it will be
public class Stat
{
    public string m_name;
    public int m_value;
    /// <summary>
    /// False until Steam returns the value; GetStatValue refuses to report it before then.
    /// </summary>
    public bool m_hasBeenRetrieved;
    public bool m_hasBeenUploaded;
    public bool m_isUploading;

    public Stat(string name)
    {
        m_name = name;
        m_value = 0;
        m_hasBeenRetrieved = false;
        m_hasBeenUploaded = false;
        m_isUploading = false;
    }
}
