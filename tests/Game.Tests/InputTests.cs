using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds GameInput under EngineHost and advances it frame by frame with Step, so every
/// press and release lands on a known frame.
/// </summary>
public class InputTests : TestWorld
{
    /// <summary>
    /// Records the gameplay messages GameInput sends, as the player scripts would receive them.
    /// </summary>
    private class Recorder : IInputListener
    {
        public readonly List<Enums.InputMessageID> m_received = new List<Enums.InputMessageID>();

        public void OnInputEvent(Enums.InputMessageID ID, object parameter)
        {
            m_received.Add(ID);
        }
    }

    /// <summary>
    /// The Step runs one frame for the new GameInput before controls are switched on and the
    /// listener is registered. Passing false leaves gameplay controls off, which the menu and
    /// dialog tests rely on.
    /// </summary>
    private static Recorder StartInput(bool gameplay = true)
    {
        new GameObject("GameInput").AddComponent<GameInput>();
        EngineHost.Step();
        if (gameplay)
        {
            GameInput.GameplayControlsEnable();
        }
        Recorder recorder = new Recorder();
        GameInput.RegisterListener(recorder);
        return recorder;
    }

    /// <summary>
    /// The press and the release go on separate frames, so the button reports both its down edge
    /// and its up edge.
    /// </summary>
    private static void Tap(string button)
    {
        EngineHost.SetButton(button, true);
        EngineHost.Step();
        EngineHost.SetButton(button, false);
        EngineHost.Step();
    }

    [Fact]
    public void FirePickupMeleeAndLockOnButtonsReachTheInputListeners()
    {
        Recorder recorder = StartInput();

        // Holding Fire for two frames yields OnShotStart, then ConstantShoot, and the release
        // yields ShotEnded. A one-frame tap would not produce ConstantShoot.
        EngineHost.SetButton("Fire", true);
        EngineHost.Step(2);
        EngineHost.SetButton("Fire", false);
        EngineHost.Step();
        Tap("Pickup");
        Tap("MeleeAttack");
        Tap("LockOnTarget");

        Assert.Equal(new[]
        {
            Enums.InputMessageID.OnShotStart, Enums.InputMessageID.ConstantShoot, Enums.InputMessageID.ShotEnded,
            Enums.InputMessageID.PickUp, Enums.InputMessageID.MeleeAttack, Enums.InputMessageID.LockOnToTarget
        }, recorder.m_received);
    }

    [Fact]
    public void KeysMoveZoomRotateCallAndChangeCopAndPause()
    {
        StartInput();
        // Escape is read as a pause only while user pause is enabled.
        GameInput.UserPauseEnable();
        EngineHost.SetAxis("Horizontal_Move", -1f);
        EngineHost.SetAxis("Vertical_Move", 0.5f);
        EngineHost.SetAxis("RotateCamera", 0.3f);
        // The keypad plus key reads as a zoom of -0.1.
        EngineHost.SetKey(KeyCode.KeypadPlus, true);
        EngineHost.SetButton("Call_Cop", true);
        EngineHost.SetButton("ChangeCop", true);
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        Assert.Equal(-1f, GameInput.GetInput_MoveRightLeft());
        Assert.Equal(0.5f, GameInput.GetInput_MoveUpDown());
        Assert.Equal(0.3f, GameInput.GetInput_RotateCamera());
        Assert.Equal(-0.1f, GameInput.GetInput_Zoom());
        // Call_Cop, ChangeCop and pause report on release, not while held, so they are false here
        // and true on the next frame.
        Assert.False(GameInput.GetInput_CallCop());

        EngineHost.SetButton("Call_Cop", false);
        EngineHost.SetButton("ChangeCop", false);
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
        Assert.True(GameInput.GetInput_CallCop());
        Assert.True(GameInput.GetInput_SelectCharacter());
        Assert.True(GameInput.GetInput_PauseGame());
    }

    [Fact]
    public void MinimapButtonShowsTheMinimapCameraWhileHeld()
    {
        StartInput();
        GameObject minimap = new GameObject("Minimap");
        Camera camera = minimap.AddComponent<Camera>();
        minimap.AddComponent<MinimapCamera>();
        Assert.False(camera.enabled);

        EngineHost.SetButton("Minimap", true);
        EngineHost.Step();
        Assert.True(camera.enabled);
        EngineHost.SetButton("Minimap", false);
        EngineHost.Step();
        Assert.False(camera.enabled);
    }

    [Fact]
    public void PadStickAimsByItsHeadingAndKeepsItInTheDeadZone()
    {
        StartInput();
        // The Xbox horizontal aim axis is inverted: pushing it to -1 aims right (90 degrees).
        EngineHost.SetAxis("XBOX_AimHorizontal", -1f);
        EngineHost.Step();
        Assert.Equal(90f, GameInput.GetInput_AimAngle(), 3);

        // 0.1 lies inside the dead zone, so the stick keeps its last heading of 90 degrees rather
        // than turning.
        EngineHost.SetAxis("XBOX_AimHorizontal", 0.1f);
        EngineHost.Step();
        Assert.Equal(90f, GameInput.GetInput_AimAngle(), 3);
        // Worked headings: (0, -1) gives 180 degrees and (-1, 1) gives -45 degrees.
        Assert.Equal(180f, MovingJoystick.Axis2AngleDegrees(0f, -1f), 3);
        Assert.Equal(-45f, MovingJoystick.Axis2AngleDegrees(-1f, 1f), 3);
    }

    [Fact]
    public void AWirelessControllerIsTakenAsAPS4PadAndItsVerticalMoveIsInverted()
    {
        EngineHost.SetJoystickNames("Wireless Controller");
        StartInput();
        // An extra frame lets the connected joystick name be read. "Wireless Controller" is taken
        // as a PS4 pad.
        EngineHost.Step();
        Assert.Equal(GameInput.ControllerType.PS4, GameInput.ControllerOne);
        Assert.True(GameInput.HasConnectedController());

        // With a PS4 pad the Xbox axis is ignored and the PS4 vertical axis is inverted, so 0.8
        // reads as -0.8.
        EngineHost.SetAxis("PS4_Vertical_Move", 0.8f);
        EngineHost.SetAxis("XBOX_Vertical_Move", 0.5f);
        EngineHost.Step();
        Assert.Equal(-0.8f, GameInput.GetInput_MoveUpDown());

        // 0.15 lies inside the dead zone and reads as 0.
        EngineHost.SetAxis("PS4_Vertical_Move", 0.15f);
        EngineHost.Step();
        Assert.Equal(0f, GameInput.GetInput_MoveUpDown());
    }

    [Fact]
    public void PauseDisabledControlsAndNightmareSilenceGameplayInput()
    {
        Recorder recorder = StartInput();
        EngineHost.SetAxis("Horizontal_Move", 1f);
        // A time scale of 0 silences both the move axis and Fire. Movement reads back as 1 as soon
        // as the scale is restored, without a step.
        Time.timeScale = 0f;
        Tap("Fire");
        Assert.Equal(0f, GameInput.GetInput_MoveRightLeft());
        Time.timeScale = 1f;
        Assert.Equal(1f, GameInput.GetInput_MoveRightLeft());

        // In Nightmare mode, LockOnTarget sends no message.
        GameManager.CurrentDifficultyMode = Enums.DifficultyModes.Nightmare;
        Tap("LockOnTarget");
        GameManager.CurrentDifficultyMode = Enums.DifficultyModes.Normal;
        GameInput.GameplayControlsDisable();
        Tap("Pickup");
        Assert.Equal(0f, GameInput.GetInput_MoveRightLeft());
        Assert.Empty(recorder.m_received);
    }

    [Fact]
    public void MenuInputGoesToDialogQueriesOnlyWhileADialogIsOpen()
    {
        StartInput(false);
        // Dialog mode is keyed by an owner, and here any MonoBehaviour serves as one.
        MonoBehaviour owner = new GameObject("Dialog").AddComponent<GameInput>();
        GameInput.ActivateDialogMode(owner);
        EngineHost.SetButton("Menu_Select", true);
        EngineHost.Step();
        EngineHost.SetButton("Menu_Select", false);
        EngineHost.Step();
        Assert.False(GameInput.GetInput_MenuNext());
        Assert.True(GameInput.GetInput_DialogNext());

        // Deactivating needs no step: the same released Menu_Select now reads as MenuNext instead
        // of DialogNext.
        GameInput.DeactivateDialogMode(owner);
        Assert.True(GameInput.GetInput_MenuNext());
        Assert.False(GameInput.GetInput_DialogNext());
    }

    [Fact]
    public void MenuKeysStepOnReleaseAndPadSticksOnPush()
    {
        StartInput(false);
        // The menu key reports on release (down only shows after the axis returns to 0). The pad
        // stick reports on the push itself and only on that first frame.
        EngineHost.SetAxis("Menu_Vertical", 1f);
        EngineHost.SetAxis("XBOX_MenuHorizontal", -0.5f);
        EngineHost.Step();
        Assert.False(GameInput.GetInput_MenuDown());
        Assert.True(GameInput.GetInput_MenuLeft());

        EngineHost.Step();
        Assert.False(GameInput.GetInput_MenuLeft());
        EngineHost.SetAxis("Menu_Vertical", 0f);
        EngineHost.Step();
        Assert.True(GameInput.GetInput_MenuDown());
        Assert.False(GameInput.GetInput_MenuUp());

        // A half tilt to the right is no push: positive needs the full 0.9.
        EngineHost.SetAxis("XBOX_MenuHorizontal", 0.5f);
        EngineHost.Step();
        Assert.False(GameInput.GetInput_MenuRight());
        EngineHost.SetAxis("XBOX_MenuHorizontal", 1f);
        EngineHost.Step();
        Assert.True(GameInput.GetInput_MenuRight());
    }
}
