//SelectionManagerBase.cs

#region Imports
using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// Base for all the managers that manage the buttons' and sprites' selections and states.
/// </summary>
public abstract class SelectionManagerBase
{
    #region Variables: Protected
    protected List<GameMenuItem> m_buttons = new List<GameMenuItem>();
    #endregion

    #region Protected Functions
    /// <summary>
    /// Resets every other unlocked button to Unselected, so at most one unlocked button keeps a
    /// selected or hovered state. Buttons are matched by GameObject, not by component.
    /// </summary>
    protected void OnSelected(GameObject selectedObject)
    {
        foreach (var button in m_buttons)
        {
            if(button.gameObject == selectedObject)
            {
                continue;
            }

            // Locked buttons keep their state whatever is selected.
            if(button.CurrentState == UtilsMenu.States.Locked)
            {
                continue;
            }

            button.SetState(UtilsMenu.States.Unselected);
        }
    }
    #endregion
}
