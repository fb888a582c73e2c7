/*
 * A single-button menu that is pressed by an engage button on any pad instead of menu-next input,
 * and that records which pad pressed it.
 */
using UnityEngine;

public class MenuControllerButton_Engage : MenuControllerButton
{
    // ------------------------------------------------------------------------------
    public uint PadIndexUsedToPressButton { get; private set; }

    // ------------------------------------------------------------------------------
    public void SelectPadId(uint uPadId)
    {
        PadIndexUsedToPressButton = uPadId;        
        m_button.SetState(UtilsMenu.States.Selected);
        SendOnItemSelectedEvent(m_button);
    }

    // ------------------------------------------------------------------------------
    public override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);

        if (enabled)
        {
            // uint.MaxValue means no pad has pressed the button since the menu was last enabled.
            PadIndexUsedToPressButton = uint.MaxValue;
        }
    }

    // ------------------------------------------------------------------------------
    void Update()
    {
        if (!m_enabled)
        {
            return;
        }

        if (IsButtonVisible())
        {
            if (UserService.AnEngageUserButtonWasPressed())
            {
                // The pad id is stored before the selected event is sent, so listeners can read
                // PadIndexUsedToPressButton.
                SelectPadId(UserService.GetPadIdThatPressedTheEngageUserButton());
            }
        }
    }
}
