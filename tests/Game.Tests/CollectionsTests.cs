/*
 * Drives the main menu, the Loader scene and the Credits scene frame by frame through the engine
 * loop: keys are pressed, then the tests check which window and button hold focus, what music
 * plays and what was unlocked. MenuTest clears saved data around each test. BootToMainMenu loads
 * the Menu scene, adds a MenuStarter when that scene is placed, and presses Return past the
 * splash. Selected reports focus as "window/button", so CollectionsTests and CreditsTests can
 * follow arrow-key paths from there. LoaderTests.StartScene builds the objects the Loader and
 * Credits scenes start with and serves as the scene hook for any test that passes through them.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The main menu as the host starts it, past the splash; the collections and the staff roll are reached from it.</summary>
	public abstract class MenuTest : EngineTest
	{
		protected MainMenu menu;

		/// <summary>
		/// Saved data is cleared before the test body runs, so collections added in a test are the
		/// only unlocks the menu finds; one added art piece reads "1/8".
		/// </summary>
		protected MenuTest()
		{
			SaveTests.Restart();
			SaveManager.Clear();
		}

		/// <summary>
		/// Released input bindings and cleared saves come before the base Dispose, which resets the
		/// loop and deletes the test's data folder.
		/// </summary>
		public override void Dispose()
		{
			cInput.Clear();
			SaveTests.Restart();
			base.Dispose();
		}

		/// <param name="placed">run once the Menu scene's objects are placed, before their first frame</param>
		protected void BootToMainMenu(System.Action placed = null)
		{
			// The hook is installed before LoadLevel so it sees the Menu load; any other scene
			// name passes through untouched.
			Loop.SceneLoaded = scene =>
			{
				if (scene != "Menu") return;
				new GameObject("MenuStarter").AddComponent<MenuStarter>();
				if (placed != null) placed();
			};
			new GameObject("UI Controller").AddComponent<UIController>();
			Application.LoadLevel("Menu");
			Loop.Run(2);
			// The cast expects the Menu scene to have made the UI instance a MainMenu; it is read
			// after two frames have run.
			menu = (MainMenu)GameUI.instance;
			Loop.Run(100);
			Press(KeyCode.Return);
			Loop.Run(600);
		}

		protected string Selected()
		{
			UIWindow window = menu.activeWindow as UIWindow;
			// With focus on the art entry this gives "CollectionsWindow/CollectionsArt"; a window
			// with no active button gives "CollectionsWindow/". If the active window is not a
			// UIWindow, the as-cast yields null and the ID read throws.
			return window.ID + "/" + (window.activeButton == null ? "" : window.activeButton.ID);
		}
	}

	public class CollectionsTests : MenuTest
	{
		[Fact]
		public void UnlockedArtOpensInTheViewerLockedArtStaysShutAndAnUnlockedTrackPlays()
		{
			GameCollection.AddCollection(GameCollection.CollectionType.Art, "C21_COMIC001");
			GameCollection.AddCollection(GameCollection.CollectionType.Music, "M21");
			GameCollection.AddCollection(GameCollection.CollectionType.Music, "M23");
			BootToMainMenu();
			// Two steps down and Return pick the collections entry; the camera pan needs the 700
			// frames that follow.
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			// The camera pans down to the collections, which count what is unlocked of the master list.
			Loop.Run(700);
			Assert.Equal("CollectionsWindow/CollectionsArt", Selected());
			Assert.Equal("1/8", ((CollectionsWindow)menu.collectionsWindow).artTextMesh.text);

			// X opens the art list focused on the unlocked piece, whose button ID starts with a
			// lower-case k; the locked piece checked at 81 starts with K.
			Press(KeyCode.X);
			Assert.Equal("CollectionsArtWindow/kC21_COMIC001", Selected());
			Press(KeyCode.X);
			ArtViewerWindow viewer = (ArtViewerWindow)menu.artViewerWindow;
			Assert.Same(viewer, menu.activeWindow);
			Assert.Equal("C21_COMIC001", viewer.image.name);
			// Holding right for 30 frames pans the viewer's sprite, which moves it left of its
			// origin.
			Input.SetKey(KeyCode.RightArrow, true);
			Loop.Run(30);
			Input.SetKey(KeyCode.RightArrow, false);
			Assert.True(viewer.sprite.transform.localPosition.x < 0f);
			Press(KeyCode.Z);
			Assert.Equal("CollectionsArtWindow/kC21_COMIC001", Selected());

			Press(KeyCode.RightArrow);
			Assert.Equal("CollectionsArtWindow/KC22_COMIC002", Selected());
			// X on the locked piece keeps focus where it is and opens no viewer.
			Press(KeyCode.X);
			Assert.Equal("CollectionsArtWindow/KC22_COMIC002", Selected());
			Assert.False(menu.IsWindowOpen("ArtViewerWindow"));

			// Escape leaves the art list, Down moves to the music entry and X opens its list on
			// M21.
			Press(KeyCode.Escape);
			Press(KeyCode.DownArrow);
			Press(KeyCode.X);
			Assert.Equal("CollectionsMusicWindow/kM21", Selected());
			Press(KeyCode.X);
			Assert.Equal("M21(Clone)", MusicPlayer.GetMusic().name);
			// Only M21 and M23 were added, so X on the slot between them keeps M21 playing; one
			// more step right reaches M23.
			Press(KeyCode.RightArrow);
			Press(KeyCode.X);
			Assert.Equal("M21(Clone)", MusicPlayer.GetMusic().name);
			Press(KeyCode.RightArrow);
			Press(KeyCode.X);
			Assert.Equal("M23(Clone)", MusicPlayer.GetMusic().name);
		}

		[Fact]
		public void PagingRightOnAFullLastPageStaysOnIt()
		{
			// One unlocked piece makes the list open with focus on a button.
			GameCollection.AddCollection(GameCollection.CollectionType.Art, "C21_COMIC001");
			// Two rows of four: the eight pieces of the master list fill one page exactly.
			BootToMainMenu(() => ((SubCollectionsWindow)GameUI.instance.GetWindow("CollectionsArtWindow")).collectionRows = 2);
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Loop.Run(700);
			Press(KeyCode.X);
			Assert.Equal("CollectionsArtWindow/kC21_COMIC001", Selected());
			// The paging action on the only, full page leaves focus, the target page position and
			// the error log unchanged.
			ComicTests.PressAction("Token1");
			Assert.Equal("CollectionsArtWindow/kC21_COMIC001", Selected());
			Assert.Equal(Vector3.zero, ((SubCollectionsWindow)menu.activeWindow).desiredMasterPagePosition);
			Assert.Empty(Debug.Errors);
		}
	}

	public class CreditsTests : MenuTest
	{
		/// <summary>
		/// Three downs, a left and Return reach the extras; a down and Return there pick the staff
		/// roll. No frames run between presses, so each menu step must respond within a press's own
		/// held and released frames.
		/// </summary>
		Credits OpenStaffRoll()
		{
			BootToMainMenu();
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.LeftArrow);
			Press(KeyCode.Return);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Assert.Same(menu.creditsWindow, menu.activeWindow);
			return ((CreditsWindow)menu.creditsWindow).credits;
		}

		[Fact]
		public void TheStaffRollScrollsTheCreditsTextThenReturnsToTheExtras()
		{
			Credits credits = OpenStaffRoll();
			Assert.Contains("STAFF ROLL", credits.GetComponent<TextMesh>().text);
			// The start height is recorded so the scroll can be measured: after 600 frames the
			// text must have risen by more than 9 units.
			float start = credits.transform.localPosition.y;
			Loop.Run(600);
			Assert.True(credits.transform.localPosition.y > start + 9f);
			Assert.Same(menu.creditsWindow, menu.activeWindow);
			// It stops once the whole text has passed, fades out and hands back to the extras.
			Loop.Run(1200);
			Assert.Equal("ExtrasWindow/StaffRollButton", Selected());
			Assert.False(menu.IsWindowOpen("CreditsWindow"));
		}

		[Fact]
		public void AKeyLeavesTheStaffRollAndTheNextVisitStartsItOver()
		{
			Credits credits = OpenStaffRoll();
			// The roll is left midway through; reopening it and stepping one frame must put the
			// text back low, below -5, instead of resuming from the raised position.
			Loop.Run(300);
			Press(KeyCode.Escape);
			Assert.Equal("ExtrasWindow/StaffRollButton", Selected());
			Press(KeyCode.Return);
			Loop.Step();
			Assert.True(credits.transform.localPosition.y < -5f);
		}
	}

	public class LoaderTests : EngineTest
	{
		/// <summary>The objects the host starts the Loader and Credits scenes with.</summary>
		internal static void StartScene(string scene)
		{
			// Any other scene gets nothing, so this can stay installed as the scene hook through
			// runs that also load level scenes.
			if (scene != "Loader" && scene != "Credits") return;
			// The MainCamera tag lets Camera.main find this camera.
			GameObject view = new GameObject(scene) { tag = "MainCamera" };
			view.AddComponent<Camera>();
			if (scene == "Loader")
			{
				view.AddComponent<ComicSpawner>();
				view.AddComponent<Loader>();
			}
			else
			{
				// the staff roll with its roar, and the curtain
				GameObject roll = new GameObject("StaffRoll");
				roll.AddComponent<TextMesh>();
				roll.AddComponent<MeshRenderer>();
				// The end animator lives on its own object and is handed to the Credits component
				// directly.
				roll.AddComponent<Credits>().staffRollEnd = new GameObject("StaffRollEnd").AddComponent<Animator>();
				new GameObject("Stage_Clear_curtain").AddComponent<CinematicMover>();
			}
		}

		/// <summary>
		/// The next level is set before the Loader loads, and the Loader uses it to choose its
		/// comic and its destination; 31 frames are enough for page 0 to appear.
		/// </summary>
		static void StartLoader(string nextLevel, int frames = 31)
		{
			SaveTests.Restart();
			MomoInput.InitDefaults();
			GameInfo.SetNextLevel(nextLevel);
			Loop.SceneLoaded = StartScene;
			Application.LoadLevel("Loader");
			Loop.Run(frames);
		}

		/// <summary>
		/// Comic pages are found by name, "Comic 0" for the first.
		/// </summary>
		static bool Showing(int page)
		{
			return GameObject.Find("Comic " + page) != null;
		}

		[Fact]
		public void TheLoaderShowsTheComicPageByPageThenActivatesTheLevel()
		{
			StartLoader("1-1");
			Assert.True(Showing(0));
			ComicTests.PressAction("ConfirmA");
			Assert.True(Showing(1));
			Assert.False(Showing(0));
			// Escape steps back a page: after 29 frames page 0 shows again.
			Press(KeyCode.Escape);
			Loop.Run(29);
			Assert.True(Showing(0));
			// Three confirms go from page 0 to page 3.
			for (int page = 1; page < 4; page++)
				ComicTests.PressAction("ConfirmA");
			Assert.True(Showing(3));
			// Past the last page there is nothing to go on to: the page stays.
			Object.FindObjectOfType<ComicSpawner>().Advance();
			Loop.Run(29);
			Assert.True(Showing(3));
			Assert.Equal("Loader", Application.loadedLevelName);
			// Confirming on the last page loads level 1-1 and unlocks the comic's art piece
			// C22_COMIC002.
			ComicTests.PressAction("ConfirmA");
			Assert.Equal("1-1", Application.loadedLevelName);
			Assert.Contains("C22_COMIC002", GameCollection.GetCollection(GameCollection.CollectionType.Art));
		}

		[Fact]
		public void TheLastLevelsEndShowsTheLastChapterToItsTrackThenTheStaffRollGoesOnToTheCatcher()
		{
			// The player is spawned into a level whose script ends the level toward "Credits",
			// which sends the game through the Loader and its last chapter first.
			PlayerTests.Spawn();
			Loop.SceneLoaded = StartScene;
			new GameObject("Script").AddComponent<EventList>().events = new[] {
				new EventList.ScriptedEvent { eventType = EventTests.TypeOf<WorldEndLevel>(), eventTarget = "Credits" } };
			Loop.Run(30);
			Assert.True(Showing(0));
			Assert.Equal("Comic8(Clone)", MusicPlayer.GetMusic().name);
			// The 20-press bound stops the loop even if the Loader never moves on.
			for (int page = 0; page < 20 && Application.loadedLevelName == "Loader"; page++)
				ComicTests.PressAction("ConfirmA");
			Assert.Equal("Credits", Application.loadedLevelName);
			Credits credits = Object.FindObjectOfType<Credits>();
			Assert.Contains("STAFF ROLL", credits.GetComponent<TextMesh>().text);
			float start = credits.transform.localPosition.y;
			Loop.Run(600);
			Assert.True(credits.transform.localPosition.y > start + 9f);
			// Once the whole roll has passed, the game unlocks the level select and goes on to the catcher.
			Loop.Run(60 * 60);
			Assert.Equal("MomoCatcher", Application.loadedLevelName);
			// The unlock is read back through SaveManager after a restart of the saves, so it is
			// checked as stored data.
			SaveTests.Restart();
			Assert.Equal(true, SaveManager.Load("LevelSelectUnlocked"));
		}

		[Fact]
		public void ALevelWithNoComicGoesStraightOn()
		{
			// With only one frame run, the advance comes before the Loader has moved on by itself.
			StartLoader("2-1", 1);
			// With no comic for the level, an advance has no page to load.
			Object.FindObjectOfType<ComicSpawner>().Advance();
			Loop.Run(31);
			Assert.Equal("2-1", Application.loadedLevelName);
			Assert.False(Showing(0));
		}
	}
}
