/// <summary>
/// State names must match the state class names, since TiranoEnemy compares them with type names.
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

	// Names the Tirano states use for the same state names.
	public static string ur { get { return Idle; } }
	public static string us { get { return FireBreath; } }
	public static string ut { get { return Chomp; } }
	public static string ࡑ { get { return FireSpit; } }
	public static string ࢶ { get { return FireTrace; } }
	public static string ࢬ { get { return Phase2Start; } }
}
