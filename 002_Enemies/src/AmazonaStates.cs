/// <summary>
/// String names passed to ChangeState to select a boss state. Idle picks its attacks from these,
/// and the shown state classes carry the same names as their values.
/// </summary>
public static class AmazonaStates {
	public static string ChargeShoot = "AmazonaStateChargeShoot";
	public static string GetHit = "AmazonaStateGetHit";
	public static string Idle = "AmazonaStateIdle";
	public static string Intro = "AmazonaStateIntro";
	public static string JumpAttack = "AmazonaStateJumpAttack";
	public static string JumpCharge = "AmazonaStateJumpCharge";
	public static string ShootJump = "AmazonaStateShootJump";
	public static string SliceCharge = "AmazonaStateSliceCharge";
	public static string Defeated = "AmazonaStateDefeated";
}
