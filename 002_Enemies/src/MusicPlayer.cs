/*
 * Keeps one main music track and an optional temporary track, each an instantiated prefab with a
 * MusicFader. While a temporary track is set, a new main track is created silent, and ResetMusic
 * later fades the main track back in. Replaced tracks are faded out with the flag true, while the
 * main track under a temporary one gets false.
 */
using UnityEngine;

public static class MusicPlayer {
	public static float volume = 0.8f;

	static MusicFader currentTrack;
	static MusicFader tempTrack;

	/// <summary>
	/// The saved volume overrides the 0.8 initializer; on first run 0.7 is stored.
	/// </summary>
	static MusicPlayer( ) {
		if( SaveManager.HasData( "MusicVolume" ) ) {
			volume = (float)SaveManager.Load( "MusicVolume" );
		} else {
			volume = 0.7f;
			SaveManager.Save( "MusicVolume", volume );
		}
	}

	public static float Volume {
		get {
			// For example, 0.7 times an Audio.volume of 0.5 gives 0.35.
			return volume * Audio.volume;
		}
	}

	public static bool IsFading {
		get {
			return Audio.isFading;
		}
	}

	public static MusicFader GetMusic( ) {
		return currentTrack;
	}

	public static void PlayMusic( GameObject loop, float fadeTime = 0f ) {
		UniqueListener.CheckExistance( );

		MusicFader newTrack = null;

		// A null loop only fades the current track out and leaves it referenced as current.
		if( loop ) {
			GameObject instance = Object.Instantiate( loop ) as GameObject;
			newTrack = instance.GetComponent<MusicFader>( );

			if( !tempTrack ) newTrack.FadeIn( fadeTime );
		}

		// If there is an old track, fade it out.
		if( currentTrack ) currentTrack.FadeOut( fadeTime, true );

		// If there is a new track, assign it.
		if( newTrack ) currentTrack = newTrack;
	}

	public static void PlayTempMusic( GameObject loop, float fadeTime ) {
		GameObject instance = Object.Instantiate( loop ) as GameObject;
		MusicFader fader = instance.GetComponent<MusicFader>( );

		// If there is an old track, fade it out.
		if( currentTrack ) currentTrack.FadeOut( fadeTime, false );
		if( tempTrack ) tempTrack.FadeOut( fadeTime, true );

		fader.FadeIn( fadeTime );

		tempTrack = fader;
	}

	public static void ResetMusic( float fadeTime ) {
		if( tempTrack ) {
			tempTrack.FadeOut( fadeTime, true );
			// Requires that PlayMusic has set a main track first.
			currentTrack.FadeIn( fadeTime );
			tempTrack = null;
		}
	}
}
