/*
 * Executing flips the global subtitles flag and saves the new setting straight away.
 */
using UnityEngine;

public class ActionToggleSubtitles : ActionBase
{
    public override void Execute ()
    {
        UtilsAudio.EnabledSubtitles = !UtilsAudio.EnabledSubtitles;
        SaveLoad.SaveSubtitlesSettings();    
    }
}
