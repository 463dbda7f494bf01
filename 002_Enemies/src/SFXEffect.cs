using UnityEngine;

/// <summary>
/// Plays a one-shot sound and finishes once its clip length has elapsed.
/// </summary>
public class SFXEffect : BaseEvent {
	
	public override void StartEvent ()
	{
		AudioSource audioClip;
		float soundLength = SoundPlayer.PlaySound (audioName, position, out audioClip, valueLoop);
		Timer.CreateTimer (soundLength, Finished);
	}
}
