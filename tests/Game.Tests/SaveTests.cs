/*
 * Checks that SaveManager reads its file again after a restart, and that an absent, empty or
 * cut-short file leaves the game data empty. Restart clears SaveManager's private static loaded
 * flag by reflection, and the other test classes call it too.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests : EngineTest
	{
		/// <summary>What a restart does to the save: the file is read again on first use.</summary>
		internal static void Restart()
		{
			// With loaded false, the next SaveManager call reads the file again.
			typeof(SaveManager).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}

		[Fact]
		public void SaveFileIsReadBackAfterARestart()
		{
			Restart();
			SaveManager.Save("storyLevel", 3);
			SaveManager.WriteToDisk();
			// This 9 exists only in memory, so after the restart the written 3 comes back.
			SaveManager.Save("storyLevel", 9);
			Restart();
			Assert.Equal(3, SaveManager.Load("storyLevel"));
		}

		[Fact]
		public void AbsentEmptyOrDamagedSaveFileStartsFresh()
		{
			Restart();
			Assert.False(SaveManager.HasData("storyLevel"));
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "data.bin"), new byte[0]);
			Restart();
			Assert.Empty(SaveManager.gameData);
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "data.bin"), new byte[] { 0, 1, 0, 0, 0, 255 });	// cut short
			Restart();
			Assert.False(SaveManager.HasData("storyLevel"));
			Assert.Empty(SaveManager.gameData);
		}
	}
}
