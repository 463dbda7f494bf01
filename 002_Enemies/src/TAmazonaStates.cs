/*
 * Names of the boss's states, passed to ChangeState and RegisterIdleState and compared with the
 * state object's type name, so each value must match its state class's full name exactly.
 */
using UnityEngine;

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
    /// TAmazonaEnemy checks this name to ignore damage and repeated Die calls once she is defeated.
    /// </summary>
    public static string TAmazonaStateDefeated = "TAmazonaStateDefeated";
    public static string TAmazonaStateChargeScreen = "TAmazonaStateChargeScreen";
    public static string TAmazonaStateLaugh = "TAmazonaStateLaugh";
    public static string TAmazonaStateStunned = "TAmazonaStateStunned";
    public static string TAmazonaStateStandShoot = "TAmazonaStateStandShoot";
    public static string TAmazonaStateSubBoss = "TAmazonaStateSubBoss";
	public static string TAmazonaStateGroundStab = "TAmazonaStateGroundStab";
}
