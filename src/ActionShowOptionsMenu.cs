/*
 * Executing sends the input system the message to show the options menu.
 */
using UnityEngine;

public class ActionShowOptionsMenu : ActionBase
{
    public override void Execute ()
    {
        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Options, null);
    }
}
