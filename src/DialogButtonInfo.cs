/*
 * Serializable inspector data pairing a name string with an array of ActionBase actions.
 */
using UnityEngine;

[System.Serializable]
public class DialogButtonInfo
{
    public string m_name;
    public ActionBase[] m_actions;
}
