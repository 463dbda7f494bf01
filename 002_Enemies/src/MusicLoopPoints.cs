/*
 * Maps each music clip's name to the time, in milliseconds, where its loop section starts. The
 * music looper converts that time into samples; for example, 3069 ms in a 44100 Hz clip gives 3069
 * / 1000 * 44100, which truncates to 135342 samples. Names absent from the table read as 0, the
 * same as entries listed with 0, and the looper then plays the track straight through.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MusicLoopPoints {

	// The loop point in milliseconds.
	static Dictionary<string, int> loopPointDict;

	static MusicLoopPoints( ) {
		// Keys must match the clip name exactly, case included. A duplicate key here would throw
		// inside the static constructor and make the class unusable.
		loopPointDict = new Dictionary<string, int>( 28 ) {
			// Add in all the music...
			{"m_boss_showdown"			,3069},
			{"m_bullet_train_ride_NORMAL"		,12633},
			{"m_bullet_train_ride_WONDER"		,12633},
			{"m_daruma"				,24004},
			{"m_final_encounter"			,12392},
			{"m_level1_NORMAL"			,72004},
			{"m_level1_WONDER"			,72004},
			{"m_momo_ondo_NORMAL"			,47995},
			{"m_momo_ondo_WONDER"			,47995},
			{"m_picogram_NORMAL"			,14225},
			{"m_picogram_WONDER"			,14225},
			{"m_sky_tower_mall_NORMAL"		,10105},
			{"m_sky_tower_mall_WONDER"		,10105},
			{"m_temple_NORMAL"			,12801},
			{"m_temple_WONDER"			,12801},
			{"m_tirano"				,3001},
			{"m_tirano_clean"			,3001},
			{"m_waru"				,29999},
			{"m_waru_dimension_NORMAL"		,12004},
			{"m_waru_dimension_WONDER"		,12004},
			{"m_warujuku_NORMAL"			,22587},
			{"m_warujuku_WONDER"			,22587},
			{"momocatcher_fanfare"			,0},
			{"momocatcher_galaga"			,0},
			{"momocatcher_libble"			,7111},
			{"momocatcher_mappy"			,0},
			{"momocatcher_miss"			,0},
			{"momocatcher_momo"			,601},
			{"momocatcher_pacman"			,0}
		};
	}

	public static int GetLoopPoint( string name ) {
		int point = 0;

		// On a miss, TryGetValue leaves point at 0, so the caller cannot tell a missing name from
		// a 0 entry; only the warning differs.
		if( !loopPointDict.TryGetValue( name, out point ) ) {
			Debug.LogWarning( "No loop point set for file: " + name );
		}

		return point;
	}
}
