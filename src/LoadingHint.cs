using UnityEngine;

[System.Serializable]
/// <summary>
/// A hint set for the loading screen.
/// </summary>
public class LoadingHint
{
  /// <summary>
  /// Only the hint type is set here; the key, action and icon keep their defaults until assigned.
  /// </summary>
  public LoadingHint(Enums.HintTypes hint)
  {
    m_hint = hint;
  }

  public bool HasValidTextKey()
  {
    // A null or empty key counts as having no text.
    if (string.IsNullOrEmpty(m_hintKey))
    {
      return false;
    }

    return true;
  }

  public Enums.HintTypes m_hint;    //The hint type.
  public string m_hintKey;          //Localised text key for the hint
  public UtilsInput.Action m_actionKey;      //Action that this hint will display
  public Material m_hintIcon;       //icon for the hint
}
