/// <summary>
/// Progress settings of this device that the enemies read: hardMode is the game's hard-enemies
/// setting (GameInfo.hardEnemies).
/// </summary>
public static class LocalProgress
{
	public static bool hardMode { get { return GameInfo.hardEnemies; } }
}
