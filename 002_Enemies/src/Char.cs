/// <summary>
/// Declares shared game vocabulary: player slots, character identities, player states, attack
/// display names with attack slot indices, attack delivery kinds and menu sound names.
/// </summary>
public enum Players
{
    /// <summary>
    /// Any takes -1 so that One is 0 and Two is 1.
    /// </summary>
    Any = -1,
    One,
    Two
}

public enum Character {
    /// <summary>
    /// None takes -1 so that Momoko is 0 and the rest count up from there.
    /// </summary>
    None = -1,
    Momoko,
    Momo,
    Akiho,
    Amazona,
    Glieger,
    Glooder,
    Natsuhiko,
    OriginalAmazona,
    RoboAmazona,
    Waruking
}

/// <summary>
/// Backed by byte, so at most 256 states fit.
/// </summary>
public enum PlayerState : byte {
    Enter,
    Idle,
    Run,
    Jump,
    Fall,
    Land,
    Pose,
    Dead,
    Hit,
    Pit,
    Duck,
    AutoWalk,
    AutoSlide,
    FlyCheat,
    Knockdown,
    AutoJump
}

public static class PlayerAttacks {
    public const string HighKick = "High Kick";
    public const string DownwardKick = "Low Kick";
    public const string Splits = "Splits Kick";
    public const string Aeroscrew = "Jump Kick";
    public const string BackKick = "Back Kick";
    public const string SplitsFromAbove = "Jump Splits Kick";
    public const string WonderWave = "Wonder Wave";
    public const string Typhoon = "Typhoon";

    /// <summary>
    /// Slot indices, with None as -1 and the named slots running 0 to 4.
    /// </summary>
    public const int None = -1;
    public const int First = 0;
    public const int Second = 1;
    public const int Third = 2;
    public const int Ultimate = 3;
    public const int Missile = 4;
}

public enum AttackType {
    Collision,
    Projectile,
    Swing,
    ProjectilePattern,
    DelayedProjectile,
    None
}

public static class MenuSound
{
    public const string Back = "Menu_Back";
    public const string Confirm = "Menu_Confirm";
    public const string TickDown = "Menu_OptionTickDown";
    public const string TickLeft = "Menu_OptionTickLeft";
    public const string TickRight = "Menu_OptionTickRight";
    public const string TickUp = "Menu_OptionTickUp";
    public const string PressStart = "Menu_PressStart";
}
