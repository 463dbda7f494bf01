/*
 * Declares enums shared across the game for menus, controllers, player messages, game states,
 * input actions, drops, voices, directions, event triggers and UI buttons. PlayerMessages and
 * DropTypes are flag sets whose values combine bitwise.
 */
using System;

public enum MenuAction : byte
{
    None,
    Confirm,
    Back,
    PageLeft,
    PageRight,
    /// <summary>
    /// Any is 255, the largest byte value.
    /// </summary>
    Any = 255
}
public enum ControllerType : byte
{
    None,
    Keyboard,
    Generic,
    Xbox360,
    PS3,
    TegraPlatform,
    XInput
}

public enum ControllerNum : byte
{
    Joystick1,
    Joystick2,
    Joystick3,
    Joystick4,
    Joystick5,
    /// <summary>
    /// 255 keeps Keyboard apart from the joystick values 0 to 4.
    /// </summary>
    Keyboard = 255
}

/// <summary>
/// Each value is its own bit, so for example HealthChanged | Death is 3.
/// </summary>
[Flags]
public enum PlayerMessages
{
    Nil = 0,
    HealthChanged = 1,
    Death = 2,
    Pit = 4,
    WonderChanged = 8,
    Transformed = 16,
    TokensChanged = 32,
    HoopThrown = 64,
    WaveFired = 128,
    PoseEnter = 256,
    FinishedLevel = 512
}

public enum GameState : byte
{
    None,
    Splash,
    MainMenu,
    Loader,
    Game,
    ScoreScreen,
    GameOver,
    MomoCatcher
}

public enum InputAction : byte
{
    None,
    Jump,
    Kick,
    Henshin,
    Shoot,
    Pose,
    Token,
    Pause,
    Select,
    Left,
    Right,
    Up,
    Down,
    Any = 255
}

/// <summary>
/// These are used to classify dropped items to make it easier to differentiate between them
/// </summary>
[Flags]
public enum DropTypes : byte
{
    None = 0,
    WonderDrops = 1,
    Tokens = 2,
    BasicHeal = 4,
    FullHeal = 8,
    Orb = 16,
	Empty = 32,
    /// <summary>
    /// 255 sets every bit, covering all the named flags.
    /// </summary>
    Any = 255
}

public enum voiceType : byte {
	None, Hit, Jump, Attack,
	Shoot, Dash, Taunt, OGHit
}

public enum HardwareInputType : byte
{
    Keyboard,
    Gamepad,
    /// <summary>
    /// An alias with the same value as Gamepad (1).
    /// </summary>
    Gamepads = Gamepad
}

public enum ButtonDirection : int
{
    Left, Right, Up, Down
}

public enum Direction
{
    Horizontal = 0,
    Vertical = 1
}

public enum Sounds
{
    None = 0
}

/// <summary>
/// Opposite directions are negatives of each other: Left -1 and Right 1, Up 2 and Down -2.
/// </summary>
public enum SwipeDirection : int
    { None = 0, Left = -1, Right = 1, Up = 2, Down = -2, Diagonal = 3}

/// <summary>
/// specifies what triggers an event
/// </summary>
public enum TriggerType : byte {
    AutoStart,
    OnPlayerEnter,
    OnPlayerExit,
    OnEnterScreen,
    OnExitScreen,
    OnPlayerHit,
    OnPlayerDeath,
    OnPlayerTransform,
    OnPlayerPit,
    Never = 255
}

public enum ButtonModes : byte
{
    /// <summary>
    /// These bits (16, 32, 64) don't overlap ButtonStates values 1 to 8.
    /// </summary>
    Up = 16,
    Down = 32,
    Hover = 64
}

public enum ButtonStates : byte
{
    Normal = 1,
    Active = 2,
    Disabled = 4,
    Selected = 8
}

public enum HitPhase : byte
{
    down,
    stay,
    up,
    hover,
    /// <summary>
    /// MAX is 4, the count of the phases before it.
    /// </summary>
    MAX
}
