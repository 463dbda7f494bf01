using UnityEngine;

/// <summary>
/// Fades out current music over Duration seconds; nothing happens without music.
/// </summary>
public class FadeBGM : BaseEvent {
	
	public override void StartEvent ()
	{
		MusicFader music = MusicPlayer.GetMusic();
		if (music)
			music.FadeOut(Duration);
	}
}
