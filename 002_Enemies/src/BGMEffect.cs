/*
 * Plays the prefab under Prefabs/Music named by Target, then finishes after Duration seconds.
 */
using UnityEngine;

public class BGMEffect : BaseEvent {
	
	public override void StartEvent ()
	{
		MusicPlayer.PlayMusic (Resources.Load ("Prefabs/Music/" + Target) as GameObject, Duration);
		Timer.CreateTimer (Duration, Finished);
	}
}
