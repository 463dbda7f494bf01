/*
 * Holds per-character voice clip names with a play chance for each action, picks one at random and
 * blocks other lines until its length has elapsed.
 */
using UnityEngine;

[System.Serializable]
public class VoiceSet {
	public string[] attackSounds;
	public float attackProb = 0.5f;

	public string[] hitSounds;
	public float hitProb = 0.5f;

	public string[] deathSounds;
	public float deathProb = 1.0f;

	public string[] jumpSounds;
	public float jumpProb = 0.5f;

	public string[] miscSounds;
	public float miscProb = 1.0f;

	bool waiting;

	public void PlayHit( ) {
		PlayVoice( hitSounds, hitProb );
	}

	public void PlayAttack( ) {
		PlayVoice( attackSounds, attackProb );
	}

	public void PlayDeath( ) {
		PlayVoice( deathSounds, deathProb );
	}

	public void PlayJump( ) {
		PlayVoice( jumpSounds, jumpProb );
	}

	public void PlayMisc( ) {
		PlayVoice( miscSounds, miscProb );
	}

	public void PlayVoice( string[] voices, float prob ) {
		if( waiting ) return;

		int numberOfVoices = voices.Length;

		if( voices.Length < 1 ) return;
		// A prob of 1.0 always plays, since the roll never exceeds 1.0; 0.5 plays about half the
		// time.
		if( Random.Range( 0.0f, 1.0f ) > prob ) return;

		if( numberOfVoices > 1 ) {
			waiting = true;
			// The integer Range excludes its maximum, giving an index from 0 to numberOfVoices -
			// 1.
			int index = Random.Range( 0, numberOfVoices );

			float time = SoundPlayer.PlaySound( voices[index], false );
			Timer.CreateTimer( time, ( ) => { waiting = false; } );
		} else {
			waiting = true;

			float time = SoundPlayer.PlaySound( voices[0], false );
			Timer.CreateTimer( time, ( ) => { waiting = false; } );
		}
	}
}
