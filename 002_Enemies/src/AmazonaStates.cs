/// <summary>
/// State names passed to ChangeState; each value has to match the name the state machine registers
/// for that state.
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

	// Names AmazonaEnemy uses for the same state names.
	public static string AIInitial { get { return Intro; } }
	public static string IdleTag { get { return Idle; } }
	public static string RockTrap { get { return Defeated; } }
}
