using UnityEngine;

// Gross static overall game audio manager
public static class Audio 
{
	/// <summary>
	/// Plain shared statics with no clamping, saving or change notification.
	/// </summary>
	public static bool 	mute = false;
	public static float	volume = 1.0f;
	public static bool	isFading = false;
}
