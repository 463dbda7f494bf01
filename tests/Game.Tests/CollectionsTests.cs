using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ComicTests : EngineTest
	{
		/// <summary>Presses for one frame the keyboard key bound to a game action.</summary>
		internal static void PressAction(string action)
		{
			Press((KeyCode)Enum.Parse(typeof(KeyCode), cInput.GetText(action, 2)));
		}

		internal static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			Loop.Step();
			Input.SetKey(key, false);
			Loop.Run(30);
		}

		static void StartLoader(string nextLevel)
		{
			SaveTests.Restart();
			MomoInput.InitDefaults();
			GameInfo.SetNextLevel(nextLevel);
			Application.LoadLevel("Loader");
			Loop.Step();
			GameObject loader = new GameObject("Loader");
			loader.tag = "MainCamera";
			loader.AddComponent<Camera>().orthographic = true;
			loader.AddComponent<ComicSpawner>();
			loader.AddComponent<Loader>();
			Loop.Run(30);
		}

		static bool Showing(int page)
		{
			return GameObject.Find("Comic " + page) != null;
		}

		[Fact]
		public void TheLoaderShowsTheComicPageByPageThenActivatesTheLevel()
		{
			StartLoader("1-1");
			Assert.True(Showing(0));
			PressAction("ConfirmA");
			Assert.True(Showing(1));
			Assert.False(Showing(0));
			Press(KeyCode.Escape);
			Assert.True(Showing(0));
			for (int page = 1; page < 4; page++)
				PressAction("ConfirmA");
			Assert.True(Showing(3));
			Assert.Equal("Loader", Application.loadedLevelName);
			PressAction("ConfirmA");
			Assert.Equal("1-1", Application.loadedLevelName);
			Assert.Contains("C22_COMIC002", GameCollection.GetCollection(GameCollection.CollectionType.Art));
		}

		[Fact]
		public void ALevelWithNoComicGoesStraightOn()
		{
			StartLoader("2-1");
			Assert.Equal("2-1", Application.loadedLevelName);
			Assert.False(Showing(0));
		}
	}
}
