/*
 * Maps player actions and states to sound clip names. Voice lines for each player sit in arrays,
 * and GetSound picks one of them at random, while effect sounds are single fixed names. Each
 * lookup returns an empty string when the action, state or player has no entry.
 */
using UnityEngine;

public static class PlayerSounds {
	/// <summary>
	/// Shared keys for both voice and effect lookups; not every value has an entry in each.
	/// </summary>
	public enum PlayerSoundActions {
		Transform, HighKick, LowKick, SplitsKick, StageBegin, BossDefeat,
		HitLand, LowHealth, TransformScreenEffect, Pit
	}

	/// <summary>
	/// Player one's voice clips, grouped by the action or state that plays them.
	/// </summary>
	public static class PlayerVoice {
		/// <summary>
		/// GetActionEntryVoice picks from Transform2 rather than this single clip.
		/// </summary>
		public const string Transform = "Momoko_016";

		public static readonly string[] StageBegin = {"Momoko_007", "Momoko_008"};
		public static readonly string[] BossDefeat = {"Momoko_004", "Momoko_006"};
		public static readonly string[] Hit = {"Momoko_001_T3", "Momoko_001_T5", "Momoko_002_T1", "Momoko_002_T2", "Momoko_002_T3"};
		public static readonly string[] Transform2 = {"Momoko_005", "Momoko_006"};
		public static readonly string[] Jump = {"Momoko_001_T1", "Momoko_001_T4", "Momoko_001_T6", "Momoko_012"};
		public static readonly string[] HighKick = {"Momoko_001_T7", "Momoko_001_T2", "Momoko_001_T9"};
		public static readonly string[] SplitsKick = {"Momoko_001_T8", "Momoko_014", "Momoko_014_B"};
		public static readonly string[] LowHealth = {"Momoko_013", "Momoko_013_B", "Momoko_025"};
	}

	/// <summary>
	/// Player two's clips under the same names; array lengths differ, and GetSound accepts any
	/// length.
	/// </summary>
	public static class Player2Voice {
		public const string Transform = "Momo_06";
		public static readonly string[] StageBegin = {"Momo_07_A", "Momo_07_B"};
		public static readonly string[] BossDefeat = {"Momo_04_A", "Momo_04_B"};
		public static readonly string[] Hit = {"Momo_01_D", "Momo_02_A", "Momo_02_B", "Momo_02_C", "Momo_03_B", "Momo_05_A", "Momo_05_B", "Momo_08"};
		public static readonly string[] Transform2 = {"Momo_06"};
		public static readonly string[] Jump = {"Momo_11", "Momo_10", "Momo_01E"};
		public static readonly string[] HighKick = {"Momo_01_A", "Momo_01_B", "Momo_01_C", "Momo_10"};
		public static readonly string[] SplitsKick = {"Momo_19B", "Momo_19A", "Momo_13"};
		public static readonly string[] LowHealth = {"Momo_03_A", "Momo_12", "Momo_20"};
	}
							
	public static class PlayerSound {
		public const string WonderChime = "momo_wonder_wave";

		public static readonly string[] HoopCombo = {
			"momo_hoop_combo_01",
			"momo_hoop_combo_02",
			"momo_hoop_combo_03",
			"momo_hoop_combo_04",
			"momo_hoop_combo_05",
			"momo_hoop_combo_06",
			"momo_hoop_combo_07"
		};
							
		public const string KickSplits = "momo_splits_kick";
		public const string KickHigh = "momo_kick";
		public const string KickLow = "momo_duck_kick";

		public const string HoopThrow = "momo_wonderhoop_throw";
		public const string HoopFloorBounce = "momo_wonderhoop_bounce";
		/// <summary>
		/// Wall and floor bounces share one clip.
		/// </summary>
		public const string HoopWallBounce = "momo_wonderhoop_bounce";
		public const string HoopPoof = "momo_wonderhoop_poof";

		public const string FallDown = "momo_fall_down";
		public const string TransformPose = "momo_pose";
		public const string PunchImpact = "momo_kick_impact";
		public const string PunchHurt = "momo_gethit";
		public const string TransformStart = "momo_transform_2";
							
		public const string LowHealth = "double_beep";
		public const string Pit = "momo_pit_burst";
							
		public const string DropStar = "momo_drop_small";
		/// <summary>
		/// Both drops share one clip.
		/// </summary>
		public const string DropHearth = "momo_drop_small";
							
		public const string SuckLoot = "momo_suck_loot";
		public const string ClearScreen = "momo_screenlock_clear";
		public const string TransformEffect = "momo_transform_cutscene";
	}
						
	/// <summary>
	/// With int arguments Random.Range excludes the upper bound, so the index runs from 0 to Length
	/// - 1; an empty array gives index 0 and the access throws.
	/// </summary>
	public static string GetSound(string[] arr) {
		return arr[Random.Range(0, arr.Length)];
	}
	/// <summary>
	/// Player one is the default. Low kicks reuse the high-kick voices; HitLand, LowHealth,
	/// TransformScreenEffect and Pit have no voice here and return the empty string.
	/// </summary>
	public static string GetActionEntryVoice(PlayerSoundActions action, Players ply = Players.One) {
		switch (ply) {
			case Players.One:
			switch (action) {
				case PlayerSoundActions.Transform:
				return GetSound(PlayerVoice.Transform2);

				case PlayerSoundActions.HighKick:
				case PlayerSoundActions.LowKick:
				return GetSound(PlayerVoice.HighKick);

				case PlayerSoundActions.SplitsKick:
				return GetSound(PlayerVoice.SplitsKick);

				case PlayerSoundActions.StageBegin:
				return GetSound(PlayerVoice.StageBegin);

				case PlayerSoundActions.BossDefeat:
				return GetSound(PlayerVoice.BossDefeat);
			}
			// The break leaves the outer switch for the empty return, so GetActionEntryVoice(Pit,
			// Players.Two) gives an empty string.
			break;

			case Players.Two:
			switch (action) {
				case PlayerSoundActions.Transform:
				return GetSound(Player2Voice.Transform2);

				case PlayerSoundActions.HighKick:
				case PlayerSoundActions.LowKick:
				return GetSound(Player2Voice.HighKick);

				case PlayerSoundActions.SplitsKick:
				return GetSound(Player2Voice.SplitsKick);

				case PlayerSoundActions.StageBegin:
				return GetSound(Player2Voice.StageBegin);

				case PlayerSoundActions.BossDefeat:
				return GetSound(Player2Voice.BossDefeat);
			}
			break;
		}
		return string.Empty;
	}
	/// <summary>
	/// Effect sounds do not depend on the player; StageBegin and BossDefeat have no effect sound
	/// and return an empty string.
	/// </summary>
	public static string GetActionEntrySound(PlayerSoundActions a) {
		switch (a) {
			case PlayerSoundActions.Transform:
			return PlayerSound.TransformStart;

			case PlayerSoundActions.HighKick:
			return PlayerSound.KickHigh;

			case PlayerSoundActions.LowKick:
			return PlayerSound.KickLow;

			case PlayerSoundActions.SplitsKick:
			return PlayerSound.KickSplits;

			case PlayerSoundActions.HitLand:
			return PlayerSound.PunchImpact;

			case PlayerSoundActions.LowHealth:
			return PlayerSound.LowHealth;

			case PlayerSoundActions.TransformScreenEffect:
			return PlayerSound.TransformEffect;

			case PlayerSoundActions.Pit:
			return PlayerSound.Pit;
		}
		return string.Empty;;
	}

	/// <summary>
	/// Only the Hit and Jump states have voices; every other state returns an empty string.
	/// </summary>
	public static string GetStateEntryVoice(PlayerState state, Players ply = Players.One) {
		switch (ply) {
			case Players.One:
			switch (state) {
				case PlayerState.Hit:
				return GetSound(PlayerVoice.Hit);

				case PlayerState.Jump:
				return GetSound(PlayerVoice.Jump);
			}
			break;

			case Players.Two:
			switch (state) {
				case PlayerState.Hit:
				return GetSound(Player2Voice.Hit);

				case PlayerState.Jump:
				return GetSound(Player2Voice.Jump);
			}
			break;
		}
		return string.Empty;
	}
	/// <summary>
	/// Only landing has an effect sound.
	/// </summary>
	public static string GetStateEntrySound(PlayerState a) {
		switch (a) {
			case PlayerState.Land:
			return PlayerSound.FallDown;
		}
		return string.Empty;
	}
}
