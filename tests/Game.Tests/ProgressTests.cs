/*
 * Checks that game progress survives a restart and that achievements follow the game's events.
 * ProgressTests covers the next-level setting, tokens and credits with their cap and refill,
 * unlocks, audio volumes and an empty save's defaults, reloading through Restart. AchievementTests
 * signs in a local user that always reports success, records goals through level watchers and
 * token counts, and saves, restarts and reloads to check what is kept. Dispose puts back the user
 * that was there before.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ProgressTests : EngineTest
	{
		/// <summary>A restart: the save file is read again and the game state reloaded from it.</summary>
		static void Restart()
		{
			// SaveTests.Restart only makes the file be read again on next use; GameInfo.Load then
			// rebuilds the game state from it, so both are needed.
			SaveTests.Restart();
			GameInfo.Load();
		}

		[Fact]
		public void LevelEndLoadsTheLoaderForTheNextLevel()
		{
			// LevelEnd loads the Loader scene after one frame and keeps the next level as set;
			// SetNextLevel with no argument sets it back to "1-1".
			GameInfo.SetNextLevel("2-1");
			GameInfo.LevelEnd();
			Loop.Step();
			Assert.Equal("Loader", Application.loadedLevelName);
			Assert.Equal("2-1", GameInfo.GetNextLevel());
			GameInfo.SetNextLevel();
			Assert.Equal("1-1", GameInfo.GetNextLevel());
		}

		[Fact]
		public void TokensCreditsAndUnlocksAreReadBackAfterARestart()
		{
			SaveManager.Clear();
			GameInfo.SetTokensAndCredits(2, 0);
			// Tracing the counts: 2 tokens, AddToken makes 3, and UseToken turns one into a
			// credit, leaving 2 tokens and 1 credit to save.
			GameInfo.AddToken();
			Assert.True(GameInfo.UseToken());
			GameInfo.UnlockLevelSelect();
			SaveManager.Save("MusicVolume", 0.25f);
			SaveManager.Save("SoundVolume", 0.5f);
			GameInfo.Save();
			// Zeroing the counts in memory shows that the asserted values come from the file.
			GameInfo.SetTokensAndCredits(0, 0);
			Restart();
			Assert.Equal(2, GameInfo.tokenCount);
			Assert.Equal(1, GameInfo.creditCount);
			Assert.True(GameInfo.levelSelectUnlocked);
			GameInfo.LoadAudioSettings();
			Assert.Equal(0.25f, MusicPlayer.volume);
			Assert.Equal(0.5f, SoundPlayer.volume);
		}

		[Fact]
		public void CreditsAreCappedAtNineAndAnEmptyPurseIsRefilled()
		{
			// At nine credits a token cannot become a credit, so UseToken fails, while spending a
			// credit leaves 8.
			GameInfo.SetTokensAndCredits(3, 9);
			Assert.False(GameInfo.UseToken());
			Assert.True(GameInfo.UseCredit());
			Assert.Equal(8, GameInfo.creditCount);
			// A saved purse of zero tokens and zero credits reloads as 4 tokens, the fresh-save
			// default, with no credit to spend.
			GameInfo.SetTokensAndCredits(0, 0);
			GameInfo.Save();
			Restart();
			Assert.Equal(4, GameInfo.tokenCount);
			Assert.False(GameInfo.UseCredit());
		}

		[Fact]
		public void AFreshSaveStartsWithTheDefaults()
		{
			SaveManager.Clear();
			Restart();
			Assert.Equal(4, GameInfo.tokenCount);
			Assert.Equal(0, GameInfo.creditCount);
			Assert.False(GameInfo.levelSelectUnlocked);
			Assert.Equal(0, GameCollection.GetNumCollections(GameCollection.CollectionType.Art));
		}
	}

	public class AchievementTests : EngineTest
	{
		class SignedInUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback(true); }
			public bool authenticated { get { return true; } }
			public string userName { get { return "player"; } }
		}

		/// <summary>
		/// Field initializers run before the constructor body, so this holds the local user from
		/// before the constructor replaces it.
		/// </summary>
		readonly ILocalUser noUser = Social.localUser;

		public AchievementTests()
		{
			// Each test starts from a cleared save read afresh, with the signed-in user set before
			// achievements are loaded.
			SaveTests.Restart();
			SaveManager.Clear();
			Social.localUser = new SignedInUser();
			AchievementManager.Load();
		}

		public override void Dispose()
		{
			Social.localUser = noUser;
			base.Dispose();
		}

		static bool Unlocked(AchievementManager.AchievementType id)
		{
			// An achievement counts as unlocked when its type is a key of the completed
			// dictionary.
			return AchievementManager.completed.ContainsKey(id);
		}

		static void PlayLevel(string level)
		{
			// One frame after LoadLevel lets the scene change take effect before a watcher is
			// added.
			Application.LoadLevel(level);
			Loop.Step();
		}

		[Fact]
		public void AWatchedGoalUnlocksOnceAndIsKeptUntilAReset()
		{
			PlayLevel("1-1");
			AchievementCompleter.AddAchievementWatcher(AchievementManager.AchievementType.AnOrdinaryGirl);
			Assert.False(Unlocked(AchievementManager.AchievementType.AnOrdinaryGirl));
			GameInfo.LevelEnd();
			Assert.True(Unlocked(AchievementManager.AchievementType.AnOrdinaryGirl));
			// Clearing 1-1 under the watcher unlocks AnOrdinaryGirl with progress 1; clearing 1-2
			// under a second watcher leaves it at 1.
			Assert.Equal(1f, AchievementManager.achievements[(int)AchievementManager.AchievementType.AnOrdinaryGirl].progress);

			PlayLevel("1-2");
			AchievementCompleter.AddAchievementWatcher(AchievementManager.AchievementType.AnOrdinaryGirl);
			GameInfo.LevelEnd();
			Assert.Equal(1f, AchievementManager.achievements[(int)AchievementManager.AchievementType.AnOrdinaryGirl].progress);

			AchievementManager.Save();
			SaveManager.WriteToDisk();
			// Writing, restarting and reloading shows the unlock is read back from disk; only
			// Reset removes it.
			SaveTests.Restart();
			AchievementManager.Load();
			Assert.True(Unlocked(AchievementManager.AchievementType.AnOrdinaryGirl));

			AchievementManager.Reset();
			Assert.False(Unlocked(AchievementManager.AchievementType.AnOrdinaryGirl));
		}

		[Fact]
		public void AWatcherOfALevelLeftWithoutClearingItUnlocksNothing()
		{
			PlayLevel("1-1");
			AchievementCompleter.AddAchievementWatcher(AchievementManager.AchievementType.TauntAndGo);
			// Going to Menu before LevelEnd leaves 1-1 without clearing it, so the TauntAndGo
			// watcher unlocks nothing.
			PlayLevel("Menu");
			GameInfo.LevelEnd();
			Assert.False(Unlocked(AchievementManager.AchievementType.TauntAndGo));
		}

		[Fact]
		public void TheCoinCollectorIsCompleteAtTheEighthTokenCollected()
		{
			GameInfo.SetCurrentMode(1);	// a one-player game
			// Starting from zero tokens, CoinCollector completes on the eighth AddToken and not on
			// the seventh.
			GameInfo.SetTokensAndCredits(0, 0);
			for (int i = 0; i < 7; i++)
				GameInfo.AddToken();
			Assert.False(Unlocked(AchievementManager.AchievementType.CoinCollector));
			GameInfo.AddToken();
			Assert.True(Unlocked(AchievementManager.AchievementType.CoinCollector));
		}

		[Fact]
		public void ASaveOfAVersionWithFewerAchievementsKeepsItsProgressAndTakesTheNewOnes()
		{
			// the list as a version that ended at Chain30 saved it, with Chain10 under way
			AchievementManager.achievements = AchievementManager.achievements.GetRange(0, (int)AchievementManager.AchievementType.Chain30 + 1);
			// After reload the list must again hold CoinCollector, which the trimmed save lacked,
			// so one token gives it 1/8 progress while Chain10 keeps its 0.5.
			AchievementManager.achievements[(int)AchievementManager.AchievementType.Chain10].progress = 0.5f;
			AchievementManager.Save();
			SaveManager.WriteToDisk();
			SaveTests.Restart();
			AchievementManager.Load();

			GameInfo.SetCurrentMode(1);
			GameInfo.AddToken();
			Assert.Equal(1f / 8, AchievementManager.achievements[(int)AchievementManager.AchievementType.CoinCollector].progress);
			Assert.Equal(0.5f, AchievementManager.achievements[(int)AchievementManager.AchievementType.Chain10].progress);
		}

		[Fact]
		public void NoProgressIsRecordedWhileSignedOut()
		{
			// With the earlier local user back in place, eight tokens must record nothing toward
			// CoinCollector.
			Social.localUser = noUser;
			GameInfo.AddToken(8);
			Assert.False(Unlocked(AchievementManager.AchievementType.CoinCollector));
		}
	}
}
