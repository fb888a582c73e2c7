using UnityEngine;

public class ActionXbone_InvokeSystemHelpUI : ActionBase
{
    /// <summary>
    /// Does nothing if no ConsoleUtilsService instance exists.
    /// </summary>
    public override void Execute()
    {
        ConsoleUtilsService.RequestSystemUI_Help();
    }
}
