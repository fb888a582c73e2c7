/*
 * Puts the credits button into its disabled state when the screen wakes, or reports an error if no
 * button is assigned.
 */
using UnityEngine;

public class AboutScreen : MonoBehaviour
{
    public GameMenuItem m_creditsButton = null;

    //========================================
    void Awake()
    {
        if (m_creditsButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Credits button", name);
        }
        else
        {
            m_creditsButton.SetState(UtilsMenu.States.Disabled);
        }
    }
}
