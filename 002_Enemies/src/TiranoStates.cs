/// <summary>
/// String names of the Tirano boss states, passed to ChangeState and RegisterIdleState; TakeDamage
/// compares state type names against the same text.
/// </summary>
public static class TiranoStates {
	public static string Intro = "TiranoStateIntro";
    public static string Idle = "TiranoStateIdle";
    public static string FireBreath = "TiranoStateFireBreath";
	public static string Chomp = "TiranoStateChomp";
	public static string FireSpit = "TiranoStateFireSpit";
	public static string FireTrace = "TiranoStateFireTrace";
	public static string Phase2Start = "TiranoStatePhase2Start";
	public static string Death = "TiranoStateDeath";
}
