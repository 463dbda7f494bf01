using UnityEngine;

/// <summary>
/// Names must match the state class names, since the current state's type name is compared against
/// them.
/// </summary>
public static class TAmazonaStates
{
    public static string TAmazonaStateChargeShoot = "TAmazonaStateChargeShoot";
    public static string TAmazonaStateGetHit = "TAmazonaStateGetHit";
    public static string TAmazonaStateIdle = "TAmazonaStateIdle";
    public static string TAmazonaStateIntro = "TAmazonaStateIntro";
    public static string TAmazonaStateSliceJumpHell = "TAmazonaStateSliceJumpHell";
    public static string TAmazonaStateJumpCharge = "TAmazonaStateJumpCharge";
    public static string TAmazonaStateShootJump = "TAmazonaStateShootJump";
    public static string TAmazonaStateSliceJump = "TAmazonaStateSliceJump";

    /// <summary>
    /// Compared in TakeDamage and Die to stop any further damage or death handling after defeat.
    /// </summary>
    public static string TAmazonaStateDefeated = "TAmazonaStateDefeated";
    public static string TAmazonaStateChargeScreen = "TAmazonaStateChargeScreen";
    public static string TAmazonaStateLaugh = "TAmazonaStateLaugh";
    public static string TAmazonaStateStunned = "TAmazonaStateStunned";
    public static string TAmazonaStateStandShoot = "TAmazonaStateStandShoot";
    public static string TAmazonaStateSubBoss = "TAmazonaStateSubBoss";
	public static string TAmazonaStateGroundStab = "TAmazonaStateGroundStab";

    // Names the idle, laugh and camera use: the idle's attack cycle (phase 1 runs 0 to 3, phase 2
    // also 4 and 5), what follows the laugh, and her transformation.
    public static string Attack0 { get { return TAmazonaStateSliceJump; } }
    public static string Attack1A { get { return TAmazonaStateShootJump; } }
    public static string Attack1B { get { return TAmazonaStateJumpCharge; } }
    public static string Attack2 { get { return TAmazonaStateGroundStab; } }
    public static string Attack3 { get { return TAmazonaStateLaugh; } }
    public static string Attack4 { get { return TAmazonaStateChargeScreen; } }
    public static string Attack5 { get { return TAmazonaStateSliceJumpHell; } }
    public static string Phase2 { get { return TAmazonaStateSubBoss; } }
    public static string PunishPose { get { return TAmazonaStateStunned; } }
    public static string TForm { get { return TAmazonaStateIntro; } }
}
