/// <summary>
/// The platform's input reader that GameInput asks for every input it reports.
/// </summary>
public interface IGameInputImpl
{
    /// <summary>
    /// Called once by the GameInput that owns this reader.
    /// </summary>
    void Initialise(GameInput cmpParentGameInput);

    /// <summary>
    /// Called every frame by GameInput.
    /// </summary>
    void Update();

    /// <summary>
    /// True while the mouse moves.
    /// </summary>
    bool MouseIsBeingMoved();

    /// <summary>
    /// True while the cursor is over a HUD item.
    /// </summary>
    bool CursorIsOnHUDItem();

    /// <summary>
    /// The kind of the first controller.
    /// </summary>
    GameInput.ControllerType GetTypeOfControllerOne();

    /// <summary>
    /// The kind of the second controller.
    /// </summary>
    GameInput.ControllerType GetTypeOfControllerTwo();

    /// <summary>
    /// True when at least one pad is active.
    /// </summary>
    bool AtLeastOnePadIsActive();

    /// <summary>
    /// How many pads the platform supports.
    /// </summary>
    uint GetMaxSupportedPads();

    /// <summary>
    /// True when the pad with that id is active.
    /// </summary>
    bool PadIsActive(uint uPadId);

    /// <summary>
    /// The pad id of the pad with that system id.
    /// </summary>
    uint GetPadIdWithSystemId(ulong ulSystemPadId);

    /// <summary>
    /// True when the pad with that system id is active.
    /// </summary>
    bool SystemPadIsActive(ulong ulSystemPadID);

    /// <summary>
    /// True when a connected controller has a signed-in user.
    /// </summary>
    bool HasConnectedControllerWithSignedInUser();

    /// <summary>
    /// Sets the aim angle while the player is locked on a target.
    /// </summary>
    void Input_SetAimAngleWhilstLockedOn(float fAimAngle);

    /// <summary>
    /// The aim angle in degrees.
    /// </summary>
    float GetInput_AimAngle();

    /// <summary>
    /// True while the player aims.
    /// </summary>
    bool PlayerIsActivelyAiming();

    /// <summary>
    /// True when the minimap should be shown.
    /// </summary>
    bool GetInput_ShowMinimap();

    /// <summary>
    /// True when the minimap should be hidden.
    /// </summary>
    bool GetInput_HideMinimap();

    /// <summary>
    /// True when the player pauses the game.
    /// </summary>
    bool GetInput_PauseGame();

    /// <summary>
    /// The camera rotation input.
    /// </summary>
    float GetInput_RotateCamera();

    /// <summary>
    /// The camera zoom input.
    /// </summary>
    float GetInput_Zoom();

    /// <summary>
    /// The horizontal move input.
    /// </summary>
    float GetInput_MoveRightLeft();

    /// <summary>
    /// The vertical move input.
    /// </summary>
    float GetInput_MoveUpDown();

    /// <summary>
    /// True when the player selects a character.
    /// </summary>
    bool GetInput_SelectCharacter();

    /// <summary>
    /// True when the menu selection moves up.
    /// </summary>
    bool GetInput_MenuUp();

    /// <summary>
    /// True when the menu selection moves down.
    /// </summary>
    bool GetInput_MenuDown();

    /// <summary>
    /// True when the menu selection moves left.
    /// </summary>
    bool GetInput_MenuLeft();

    /// <summary>
    /// True when the menu selection moves right.
    /// </summary>
    bool GetInput_MenuRight();

    /// <summary>
    /// True when the menu goes back.
    /// </summary>
    bool GetInput_MenuBack();

    /// <summary>
    /// True when the menu goes on.
    /// </summary>
    bool GetInput_MenuNext();

    /// <summary>
    /// True when the menu scrolls up.
    /// </summary>
    bool GetInput_MenuScrollUp();

    /// <summary>
    /// True when the menu scrolls down.
    /// </summary>
    bool GetInput_MenuScrollDown();

    /// <summary>
    /// True when the help menu is asked for.
    /// </summary>
    bool GetInput_HelpMenu();

    /// <summary>
    /// True when the user picker is asked for.
    /// </summary>
    bool GetInput_UserPicker();

    /// <summary>
    /// True when the options are asked for.
    /// </summary>
    bool GetInput_ShowOptions();

    /// <summary>
    /// True when the player quits.
    /// </summary>
    bool GetInput_Quit();

    /// <summary>
    /// True when the player calls the other cop.
    /// </summary>
    bool GetInput_CallCop();

    /// <summary>
    /// True when the player locks on a target.
    /// </summary>
    bool GetInput_LockOnTarget();

    /// <summary>
    /// True on the frame the fire input is released.
    /// </summary>
    bool GetInput_FireUP();

    /// <summary>
    /// True on the frame the fire input is pressed.
    /// </summary>
    bool GetInput_FireDown();

    /// <summary>
    /// True while the fire input is held.
    /// </summary>
    bool GetInput_Fire();

    /// <summary>
    /// True when the player makes a melee attack.
    /// </summary>
    bool GetInput_Melee();

    /// <summary>
    /// True when the player picks up an item.
    /// </summary>
    bool GetInput_Pickup();
}
