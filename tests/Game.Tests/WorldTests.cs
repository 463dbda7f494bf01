/*
 * Runs the game's scripted events, cameras, music, sound, parallax layers, HUD counters, crystal
 * tower and grayscale effect through the engine's frame loop, and checks what each one visibly
 * does. Each test builds its scene objects by hand, steps Loop for a counted number of frames, and
 * then asserts positions, volumes, flags or the loaded scene at chosen checkpoints.
 * EventTests.TypeOf turns an event class into the type byte that event lists store, and Run wraps
 * ScriptedEvent arrays in a new EventList. Many tests also share PlayerTests.Spawn and the
 * Elevator helper. The frame counts are set around the durations given to the events, so each
 * checkpoint falls before, during or after a step.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Scripted events (EventList, EventRunner and the events) and the battle they start.</summary>
	public class EventTests : EngineTest
	{
		/// <summary>The type byte that ScriptedEventType gives the event class T.</summary>
		internal static byte TypeOf<T>()
		{
			// Tries every byte value from 0 to 255 and returns the first one whose event object is
			// a T. Because a byte only reaches 255, the loop counter is an int. If no byte maps to
			// T, the exception names the missing class, so a misspelled or unregistered event
			// fails at setup and not later as a silent wrong event.
			for (int b = 0; b < 256; b++)
				if (ScriptedEventType.GetTypeForEvent((byte)b) is T) return (byte)b;
			throw new System.InvalidOperationException(typeof(T).Name);
		}

		static EventList Run(params EventList.ScriptedEvent[] events)
		{
			// A new GameObject holds each list, so several lists can exist in one test, as the
			// player-events test does when it builds a second list.
			EventList list = new GameObject("Script").AddComponent<EventList>();
			list.events = events;
			// The list is returned without stepping any frames, so each caller decides how long it
			// runs.
			return list;
		}

		[Fact]
		public void EventListRunsItsEventsInOrderAndEnds()
		{
			// SetEntityMove and EntityDelete find the crate through conditionalTarget by this
			// name.
			GameObject crate = new GameObject("Crate");
			CinematicMover mover = crate.AddComponent<CinematicMover>();
			EventList list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<WaitForTime>(), value = 0.5f },
				new EventList.ScriptedEvent { eventType = TypeOf<SetEntityMove>(), conditionalTarget = "Crate", value = 4f, value2 = new Vector2(1f, 0f) },
				new EventList.ScriptedEvent { eventType = TypeOf<EntityDelete>(), conditionalTarget = "Crate", wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<WaitForTime>(), value = 0.25f });

			// The checkpoints bracket each step. After 24 frames the opening 0.5 s wait has not
			// finished, so the crate is still at x 0. After 36 frames the crate is partway toward
			// x 1. After 55 frames it has been deleted but the closing 0.25 s wait still runs.
			// After 75 frames the list reports that it has finished.
			Loop.Run(24);
			Assert.Equal(0f, crate.transform.position.x);
			Loop.Run(12);
			Assert.True(crate.transform.position.x > 0f && crate.transform.position.x < 1f);
			Loop.Run(19);
			// The == comparison relies on Unity's overloaded null check, which is true for a
			// destroyed object.
			Assert.True(crate == null);
			Assert.False(list.IsFinished);
			Loop.Run(20);
			Assert.True(list.IsFinished);
		}

		[Fact]
		public void AnUnknownEventIsReportedAndABattleWithoutEntityIsSkipped()
		{
			var logs = new List<string>();
			// Every log line is recorded with its kind in front, so the assertion below can match
			// "Warning" together with the unknown type number.
			System.Action<string, string> log = (kind, text) => logs.Add(kind + " " + text);
			Debug.Logged += log;
			try
			{
				EventList list = Run(
					new EventList.ScriptedEvent { eventType = 255 },
					new EventList.ScriptedEvent { eventType = TypeOf<WorldStartBattle>() });
				// The unknown type 255 is reported and passed over. The battle event has no
				// objRef, so it is skipped as well, and two frames are enough for the list to end.
				Loop.Run(2);
				Assert.True(list.IsFinished);
				Assert.Contains(logs, l => l.StartsWith("Warning") && l.Contains("255"));
			}
			finally { Debug.Logged -= log; }
		}

		[Fact]
		public void ABattleEndsWhenItsEnemiesAreGone()
		{
			PlayerTests.Spawn();
			GameObject battle = new GameObject("Battle");
			// The battle object stays inactive while its sequencer and enemy are added, and the
			// enemy is deactivated before the battle is switched on. The scene starts with the foe
			// hidden, and the started battle must bring it out.
			battle.SetActive(false);
			battle.AddComponent<BattleSequencer>();
			GameObject foe = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/Foe"), battle.transform);	// held by the battle, as its scene places it
			foe.SetActive(false);
			battle.SetActive(true);
			EventList list = Run(new EventList.ScriptedEvent { eventType = TypeOf<WorldStartBattle>(), objRef = battle });

			// Five frames after the event runs, the battle has shown its foe, and the list keeps
			// waiting while the foe lives.
			Loop.Run(5);
			Assert.True(foe.activeSelf);
			Assert.False(list.IsFinished);
			// Killing the last enemy ends the battle, and with it the WorldStartBattle event, so
			// the list finishes within the next five frames.
			foe.GetComponent<Enemies.Enemy>().Kill();
			Loop.Run(5);
			Assert.True(list.IsFinished);
		}

		[Fact]
		public void WaitForInputWaitsForTheBoundButton()
		{
			MomoInput.Init();
			// The duration field carries the InputAction as an int, and here that action is Jump.
			EventList list = Run(new EventList.ScriptedEvent { eventType = TypeOf<WaitForInput>(), duration = (int)InputAction.Jump });
			Loop.Run(2);
			// Holding Z and then releasing it does not end the wait. Only X does, which shows that
			// after MomoInput.Init the event listens to the key bound to Jump and not to any key.
			Input.SetKey(KeyCode.Z, true);
			Loop.Run(2);
			Input.SetKey(KeyCode.Z, false);
			Assert.False(list.IsFinished);
			Input.SetKey(KeyCode.X, true);
			Loop.Run(2);
			Assert.True(list.IsFinished);
		}

		[Fact]
		public void PlayerEventsMoveTurnHideHealAndRestrictThePlayer()
		{
			PlayerController player = PlayerTests.Spawn();
			// Health starts at 1 so the additive heal can be checked: 1 + 1.5 = 2.5 here, and one
			// more heal of 1 later gives 3.5.
			player.SetHealth(1f);
			EventList list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<WorldSetBoundaries>(), value2 = new Vector2(-3f, 2f) },
				new EventList.ScriptedEvent { eventType = TypeOf<PlayerRestrictLevelBounds>(), conditional = true },
				new EventList.ScriptedEvent { eventType = TypeOf<SetPlayerMove>(), value2 = new Vector2(4f, 0f) },
				new EventList.ScriptedEvent { eventType = TypeOf<PlayerFaceDirection>(), duration = -1 },
				new EventList.ScriptedEvent { eventType = TypeOf<PlayerHide>(), conditional = false, wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<PlayerSetHealth>(), value = 1.5f, wait = false });
			// The bounds from -3 to 2, with the restriction turned on, stop the scripted walk
			// toward x 4 at the right edge of 2. Face direction -1 turns the player left, and
			// PlayerHide with conditional false turns off the renderer of the first child.
			Loop.Run(240);
			Assert.True(list.IsFinished);
			Assert.Equal(2f, player.transform.position.x, 2);
			Assert.Equal(-1, player.LookerBase.GetLookDirection());
			Assert.False(player.transform.GetChild(0).renderer.enabled);
			Assert.Equal(2.5f, player.baseStats.health);

			// A second list on the same player checks that a PlayerSetHealth event with the
			// default wait still hands over to the next event.
			list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<PlayerSetHealth>(), value = 1f },
				new EventList.ScriptedEvent { eventType = TypeOf<PlayerFaceDirection>(), duration = 1 });
			Loop.Run(2);
			Assert.True(list.IsFinished);	// the heal reports its end, so the event after it runs
			Assert.Equal(1, player.LookerBase.GetLookDirection());
			Assert.Equal(3.5f, player.baseStats.health);
		}

		[Fact]
		public void AKeyAfterAScriptedMoveOrJumpWalksThePlayer()
		{
			PlayerController player = PlayerTests.Spawn();
			// The level is given a path component before the scripted moves, and the key press
			// afterward runs on top of it.
			LevelInfo.instance.pathData = LevelInfo.instance.gameObject.AddComponent<EnemyPath>();	// traced along the floor
			// The same check runs once for a scripted walk and once for a scripted jump, each
			// aimed two units to the player's right.
			foreach (byte type in new[] { TypeOf<SetPlayerMove>(), TypeOf<PlayerJump>() })
			{
				EventList list = Run(new EventList.ScriptedEvent { eventType = type, value2 = player.transform.position + Vector3.right * 2f });
				Loop.Run(120);
				Assert.True(list.IsFinished);
				float x = player.transform.position.x;
				// Holding Right for 30 frames must move the player between 0.5 and 3 units.
				// Leftover velocity from the scripted motion would push him past that range.
				Press(KeyCode.RightArrow, 30);
				Assert.InRange(player.transform.position.x - x, 0.5f, 3f);	// at his running speed, not flung
			}
		}

		/// <summary>The level's elevator, with its sounds, as the level's LevelInfo holds it.</summary>
		static ElevatorSequence Elevator()
		{
			// The shared sounds are loaded, and PlayBuffer is attached to the late update so that
			// queued sounds play each frame. The elevator's start, loop and stop sounds then
			// appear as "Sound: " objects that the tests can find.
			SoundPlayer.LoadShared();
			Timer.AttachToLateUpdate(SoundPlayer.PlayBuffer, true);
			GameObject lift = new GameObject("Elevator");
			// A gravity scale of zero keeps the lift from falling under physics, so any change in
			// its position comes from the elevator sequence.
			lift.AddComponent<Rigidbody2D>().gravityScale = 0f;
			ElevatorSequence elevator = lift.AddComponent<ElevatorSequence>();
			elevator.startSFX = "Enemy_CrystalTower_shoot";
			elevator.loopSFX = "Enemy_CrystalTower_Rise";
			elevator.stopSFX = "Enemy_CrystalTower_destroy";
			// An empty background array lets the sequence run with no scrolling layers to move.
			elevator.backgrounds = new ElevatorSequence.ScrollingBackgroundInfo[0];
			// The world events reach the elevator through LevelInfo.instance.elevator, so they
			// drive this one.
			LevelInfo.instance.elevator = elevator;
			return elevator;
		}

		[Fact]
		public void WorldEventsSetBoundsAndCheckpointRunTheElevatorAndEndTheLevel()
		{
			PlayerController player = PlayerTests.Spawn();
			ElevatorSequence elevator = Elevator();
			GameObject lift = elevator.gameObject;
			// The dialog name does not exist, and the list is still expected to move on to the
			// elevator events after it.
			EventList list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<WorldSetBoundaries>(), value2 = new Vector2(5f, 20f) },
				new EventList.ScriptedEvent { eventType = TypeOf<WorldCheckpoint>(), value2 = new Vector2(7f, 1f) },
				new EventList.ScriptedEvent { eventType = TypeOf<WorldStartDialog>(), eventTarget = "NoSuchDialog" },
				new EventList.ScriptedEvent { eventType = TypeOf<WorldStartElevator>() },
				new EventList.ScriptedEvent { eventType = TypeOf<WaitForTime>(), value = 1f },
				new EventList.ScriptedEvent { eventType = TypeOf<WorldStopElevator>() },
				new EventList.ScriptedEvent { eventType = TypeOf<WaitForTime>(), value = 1f },
				new EventList.ScriptedEvent { eventType = TypeOf<WorldEndLevel>(), eventTarget = "2-1" });
			// Thirty frames are enough for the bounds, checkpoint and dialog events to apply and
			// for the elevator to start its loop sound.
			Loop.Run(30);
			Assert.Equal(new Vector2(5f, 20f), LevelInfo.instance.levelBounds.Bounds);
			Assert.Equal(new Vector2(7f, 1f), player.checkpoint);
			Assert.NotNull(GameObject.Find("Sound: Enemy_CrystalTower_Rise"));
			// After the 1 s wait the elevator stops. By then the lift has moved below y -0.5, and
			// the stop removes the loop sound.
			Loop.Run(60);
			Assert.True(lift.transform.position.y < -0.5f);
			Assert.Null(GameObject.Find("Sound: Enemy_CrystalTower_Rise"));
			// After the second 1 s wait, WorldEndLevel sends the game to the Loader scene, and no
			// comic is set to load on the way.
			Loop.Run(60);
			Assert.Equal("Loader", Application.loadedLevelName);
			Assert.False(GameInfo.ShoudLoadComic());
		}

		[Fact]
		public void WorldStartElevatorRunsAHorizontalElevatorAlongItsTrack()
		{
			PlayerTests.Spawn();
			ElevatorSequence elevator = Elevator();
			// This elevator is horizontal. It runs with the same events and is expected to move
			// along negative x while its y stays at 0.
			elevator.elevatorDirection = Direction.Horizontal;
			Run(new EventList.ScriptedEvent { eventType = TypeOf<WorldStartElevator>() });
			Loop.Run(90);
			Assert.True(elevator.transform.position.x < -0.5f);
			Assert.Equal(0f, elevator.transform.position.y);
		}

		[Fact]
		public void FadeEventsFadeTheScreenAndTheMusicAndDropTheCurtain()
		{
			// A zero fade time starts Comic1 at once, and one step lets MusicPlayer register it
			// before the test reads it back.
			MusicPlayer.PlayMusic(Resources.Load("Prefabs/Music/Comic1") as GameObject, 0f);
			Loop.Step();
			MusicFader music = MusicPlayer.GetMusic();
			EventList list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<FadeBGM>(), value = 0.5f, wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<FadeEffect>(), value = 1f, duration = unchecked((int)0xFF0000FF) },
				new EventList.ScriptedEvent { eventType = TypeOf<CurtainFallEffect>(), value = 1f, value2 = new Vector2(0f, 5f) });
			// After 30 frames the 1 s screen fade is about halfway, so the alpha lies between 0.4
			// and 0.6 while the red channel is already 1.
			Loop.Run(30);
			ScreenFader fader = GameObject.Find("ScreenFader").GetComponent<ScreenFader>();
			Assert.Equal(1f, fader.color.r);
			Assert.InRange(fader.color.a, 0.4f, 0.6f);
			// By frame 70 the background music fade has removed the music fader. The curtain then
			// moves the ScreenFader downward, and the list ends with the fader fully black.
			Loop.Run(40);
			Assert.True(music == null);
			float top = fader.transform.position.y;
			Loop.Run(30);
			Assert.True(fader.transform.position.y < top);
			Loop.Run(40);
			Assert.True(list.IsFinished);
			Assert.Equal(Color.black, fader.color);
		}

		[Fact]
		public void EntityEventsTurnRotateAnimateAndJumpTheNamedEntity()
		{
			GameObject actor = new GameObject("Actor");
			Animator anim = actor.AddComponent<Animator>();
			actor.AddComponent<CinematicMover>();
			EventList list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<SetEntityTurn>(), conditionalTarget = "Actor", value = -1f },
				new EventList.ScriptedEvent { eventType = TypeOf<SetEntityRotate>(), conditionalTarget = "Actor", value = 90f, wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<SetEntityAnim>(), conditionalTarget = "Actor", eventTarget = "Wave", wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<SetEntityJump>(), conditionalTarget = "Actor", value = 4.9f, duration = 2, value2 = new Vector2(1f, 5f), wait = false });
			// The turn event sets localScale.x to -1. The rotation, animation and jump events are
			// not waited on and run side by side. After 31 frames the rotation is around 45 of its
			// 90 degrees, the jump has covered part of its arc, and both animator bools are set.
			Loop.Run(31);
			Assert.True(list.IsFinished);
			Assert.Equal(-1f, actor.transform.localScale.x);
			Assert.InRange(actor.transform.eulerAngles.z, 40f, 50f);
			Assert.True(anim.GetBool("Wave") && anim.GetBool("ToJump"));
			Assert.InRange(actor.transform.position.x, 0.3f, 1f);
			Assert.InRange(actor.transform.position.y, 1f, 1.3f);
			// Forty frames later the jump has landed at x 1 with y and z back at 0, and the
			// animator's ToLand bool is set.
			Loop.Run(40);
			Assert.Equal(new Vector3(1f, 0f, 0f), actor.transform.position);
			Assert.True(anim.GetBool("ToLand"));
		}

		[Fact]
		public void SoundEventsPlayTheirSoundsAndKillFXRemovesTheEffect()
		{
			SoundPlayer.LoadShared();
			// The level sounds are loaded on top of the shared ones, and PlayBuffer plays queued
			// sounds at the end of each frame.
			SoundPlayer.LoadLevel();	// as a level's start does
			Timer.AttachToLateUpdate(SoundPlayer.PlayBuffer, true);
			// KillFX finds this object through conditionalTarget and destroys it.
			GameObject fx = new GameObject("Sparkles");
			EventList list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<SFXEffect>(), eventTarget = "Enemy_CrystalTower_shoot" },
				new EventList.ScriptedEvent { eventType = TypeOf<BGMEffect>(), eventTarget = "Comic1", value = 0.5f },
				new EventList.ScriptedEvent { eventType = TypeOf<PlayVoice>(), eventTarget = "Akiho/Akiho_002_T1", wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<KillFX>(), conditionalTarget = "Sparkles", wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<VFXEffect>(), eventTarget = "Beacon", conditional = true, value2 = new Vector2(2f, 1f),
					objRef = Resources.Load<GameObject>("FX/Player/Fx_Momo_MP_Tornado"), wait = false });
			// Two frames are enough for the SFX event to create its sound object. After 100 more
			// frames the sound has finished and its object is gone.
			Loop.Run(2);
			Assert.NotNull(GameObject.Find("Sound: Enemy_CrystalTower_shoot"));
			Loop.Run(100);
			Assert.True(list.IsFinished);
			Assert.Null(GameObject.Find("Sound: Enemy_CrystalTower_shoot"));
			Assert.True(MusicPlayer.GetMusic().audio.isPlaying);
			Assert.True(GameObject.Find("Voice Player").GetComponent<AudioSource>().isPlaying);
			Assert.True(fx == null);
			GameObject tornado = GameObject.Find("Fx_Momo_MP_Tornado(Clone)");	// its target is not in the scene: it stands where the event places it
			// The logged errors are checked before the tornado is used, so any failure shows their
			// text instead of a null reference.
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			// The Beacon target is not in the scene, so the effect stands at value2 with z set to
			// -1.
			Assert.Equal(new Vector3(2f, 1f, -1f), tornado.transform.position);
		}

		[Fact]
		public void BannerEventsShowTheStartAndEndBannersOnTheHUD()
		{
			PlayerTests.Spawn();
			GameHUDBase hud = GameUI.instance as GameHUDBase;
			UIPopupWindow banner = (UIPopupWindow)hud.GetWindow("PlayerMessagePrompt");
			EventList list = Run(
				new EventList.ScriptedEvent { eventType = TypeOf<ActivateStartBanner>(), wait = false },
				new EventList.ScriptedEvent { eventType = TypeOf<WaitForTime>(), value = 5f },
				new EventList.ScriptedEvent { eventType = TypeOf<ActivateEndBanner>(), wait = false });
			Loop.Run(30);
			// The start banner shows a key built from "$s" and the loaded level's name, and 150
			// frames later it changes to "$BeginLevel1".
			Assert.True(banner.visible && hud.displayingMessage);
			Assert.Equal("$s" + Application.loadedLevelName, banner.text.localizationKey);
			Loop.Run(150);
			Assert.Equal("$BeginLevel1", banner.text.localizationKey);
			// After the 5 s wait the end banner shows "$EndLevel". It stays on the HUD after the
			// list ends and is gone within the next 100 frames.
			Loop.Run(140);
			Assert.True(list.IsFinished);
			Assert.Equal("$EndLevel", banner.text.localizationKey);
			Assert.True(hud.displayingMessage);
			Loop.Run(100);
			Assert.False(hud.displayingMessage);
		}

		[Fact]
		public void SequenceCounterEndsTheLevelOnceSeventyFiveSpawnedEnemiesAreGone()
		{
			PlayerTests.Spawn();
			// The enemy count is reset first, so spawning continues until canSpawn gives out after
			// exactly 75 enemies.
			SequenceCounter.ResetEnemies();
			var foes = new List<GameObject>();
			while (SequenceCounter.canSpawn)
			{
				SequenceCounter.SpawnEnemy();
				var foe = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/Foe"), new Vector3(60f, 1f, 0f), Quaternion.identity);
				// Each spawned enemy carries a SequenceCounter, and the counter counts that enemy
				// as gone when it is destroyed.
				foe.AddComponent<SequenceCounter>();	// as the battle spawner counts the enemies it sends
				foes.Add(foe);
			}
			Assert.Equal(75, foes.Count);
			// Every enemy but the first is destroyed. With one left, allDefeated must stay false.
			for (int i = 1; i < foes.Count; i++) Object.Destroy(foes[i]);
			Loop.Run(2);
			Assert.False(SequenceCounter.allDefeated);
			Object.Destroy(foes[0]);
			Loop.Run(2);
			// Destroying the last of the 75 sets allDefeated and the next level. The scene does
			// not change at once, and the Loader scene comes within the following 125 frames.
			Assert.True(SequenceCounter.allDefeated);
			Assert.Equal("CinemaTrueAmazona", GameInfo.GetNextLevel());
			Assert.NotEqual("Loader", Application.loadedLevelName);
			Loop.Run(125);
			Assert.Equal("Loader", Application.loadedLevelName);
		}

	}

	/// <summary>Cameras, music and sound, the grayscale effect.</summary>
	public class CameraAndSoundTests : EngineTest
	{
		static GameCamera MakeCamera(float left, float right)
		{
			GameObject level = new GameObject("Level");
			// The level object is never activated, so its components' Awake does not run.
			// LevelInfo.instance is therefore assigned by hand.
			level.SetActive(false);
			WorldBoundaries bounds = level.AddComponent<WorldBoundaries>();
			bounds.leftBounds = left; bounds.rightBounds = right;
			// The PolygonCollider2D comes with WorldBoundaries, which is why GetComponent finds it
			// without an AddComponent here.
			level.GetComponent<PolygonCollider2D>().isTrigger = true;	// the level's area, which nothing stands on
			level.AddComponent<LevelInfo>().levelBounds = bounds;
			LevelInfo.instance = level.GetComponent<LevelInfo>();

			GameObject cam = new GameObject("Main Camera");
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			// An orthographic size of 3 is the base that the zoom tests compare against: 3 / 0.5 =
			// 6 once zoomed.
			camera.orthographicSize = 3f;
			return cam.AddComponent<GameCamera>();
		}

		[Fact]
		public void GameCameraFollowsItsTargetInsideTheLevelBounds()
		{
			GameCamera camera = MakeCamera(-10f, 30f);
			Transform target = new GameObject("Target").transform;
			camera.SetFollowTarget(target, null);

			target.position = new Vector3(10f, 0f, 0f);
			Loop.Run(30);
			// When the target is at x 10, well inside the bounds from -10 to 30, the camera
			// settles near it, and cameraCenterPoint follows the camera.
			Assert.InRange(camera.transform.position.x, 10f, 11f);
			Assert.Equal(camera.transform.position.x, camera.cameraCenterPoint.x, 3);

			target.position = new Vector3(100f, 0f, 0f);
			Loop.Run(60);
			// When the target is at x 100, the camera stops at maxX, which is the right bound
			// minus half the view width, so the view never shows past x 30.
			Assert.Equal(camera.maxX, camera.transform.position.x, 3);
			Assert.Equal(30f - camera.halfWidth, camera.maxX, 3);
		}

		[Fact]
		public void AZoomEndsAtItsSizeAndHeightAndTheCameraStaysThere()
		{
			GameCamera camera = MakeCamera(-10f, 30f);
			Loop.Run(2);
			bool done = false;
			// Zooming by 0.5 with a height of 2 ends at size 6 and y 2, and it fires the callback.
			// Ten more frames show that the camera does not drift back afterward.
			camera.SetZoomLevel(1f, 0.5f, 2f, () => done = true);
			Loop.Run(40);
			Assert.True(done);
			Assert.Equal(6f, camera.camera.orthographicSize, 3);
			Assert.Equal(2f, camera.transform.position.y, 3);
			Loop.Run(10);
			Assert.Equal(2f, camera.transform.position.y, 3);
		}

		[Fact]
		public void ACameraInASceneWithNoLevelInfoStaysWhereItIsPlaced()
		{
			GameObject cam = new GameObject("Main Camera");
			cam.transform.position = new Vector3(4f, 2f, -10f);
			cam.AddComponent<Camera>().orthographicSize = 3f;
			cam.AddComponent<GameCamera>();
			// Without LevelInfo.instance the camera keeps the position it was given, including its
			// z of -10.
			Loop.Run(2);
			Assert.Equal(new Vector3(4f, 2f, -10f), cam.transform.position);
		}

		[Fact]
		public void AShakeMovesTheViewForItsDurationThenSettles()
		{
			GameCamera camera = MakeCamera(-50f, 50f);
			Loop.Run(2);
			Vector3 rest = camera.transform.position;
			bool done = false;
			// The view is sampled over 25 frames to catch any offset from its resting spot. The
			// shake has not reported done by then, and ten frames later it has reported done and
			// the camera is back exactly at rest.
			GameCamera.instance.ShakeScreen(0.5f, 20f, () => done = true);
			bool moved = false;
			for (int i = 0; i < 25; i++) { Loop.Step(); moved |= camera.transform.position != rest; }
			Assert.True(moved);
			Assert.False(done);
			Loop.Run(10);
			Assert.True(done);
			Assert.Equal(rest, camera.transform.position);
		}

		[Fact]
		public void ParallaxLayerMovesAcrossTheLevelWithTheCamera()
		{
			GameCamera camera = MakeCamera(0f, 40f);
			GameObject layer = new GameObject("Far");
			GameObject sprite = new GameObject("Sprite");
			sprite.transform.parent = layer.transform;
			// Sprite.Create at its default of 100 pixels per unit makes this 1000-pixel sprite 10
			// units wide.
			sprite.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1000, 100), new Rect(0, 0, 1000, 100), new Vector2(0.5f, 0.5f));
			layer.AddComponent<ParallaxSet>();
			Transform target = new GameObject("Target").transform;
			camera.SetFollowTarget(target, null);
			Loop.Run(2);
			float atLeft = layer.transform.position.x;
			target.position = new Vector3(40f, 0f, 0f);
			// The target moves to the right bound of 40, and 120 frames let the camera reach it,
			// so the layer's center then sits at 40 - 5 = 35.
			Loop.Run(120);
			float atRight = layer.transform.position.x;
			// The 10 unit wide layer goes from the level's left edge to its right edge (0 to 40).
			Assert.Equal(5f, atLeft, 3);
			Assert.Equal(35f, atRight, 3);
		}

		[Fact]
		public void TheNarrowestParallaxSetScalesWithTheZoomAndTheWidestKeepsItsScale()
		{
			GameCamera camera = MakeCamera(0f, 40f);
			GameObject backgrounds = new GameObject("Backgrounds");
			var sets = new List<ParallaxSet>();
			// The layers are 10, 20 and 30 units wide at 100 pixels per unit.
			foreach (int pixels in new[] { 1000, 2000, 3000 })
			{
				GameObject layer = Child(backgrounds, "Layer " + pixels);
				Child(layer, "Sprite").AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(pixels, 100), new Rect(0, 0, pixels, 100), new Vector2(0.5f, 0.5f));
				ParallaxSet set = layer.AddComponent<ParallaxSet>();
				set.shouldScale = true;
				sets.Add(set);
			}
			Loop.Run(2);
			// Zoomed out to twice the view, the farthest (narrowest) set grows with it, the nearest keeps its size.
			camera.SetZoomLevel(1f, 0.5f, 0f, null);
			Loop.Run(40);
			// Zooming out doubles the view. The 10-unit layer scales by 2 and the 30-unit layer by
			// 1, while the 20-unit layer lies halfway between them in width and gets 1.5.
			Assert.Equal(2f, sets[0].transform.localScale.x, 3);
			Assert.Equal(1.5f, sets[1].transform.localScale.x, 3);
			Assert.Equal(1f, sets[2].transform.localScale.x, 3);
		}

		[Fact]
		public void MusicPlaysFadesBetweenTracksAndLoops()
		{
			MusicPlayer.volume = 0.5f;
			MusicPlayer.PlayMusic(Resources.Load("Prefabs/Music/Comic1") as GameObject, 0f);
			Loop.Step();
			MusicFader first = MusicPlayer.GetMusic();
			Assert.True(first.audio.isPlaying);
			// The player volume of 0.5 is applied to the new track's AudioSource.
			Assert.Equal(0.5f, first.audio.volume);

			// Starting another track with a 1 s fade turns the first one down. After 30 frames its
			// volume is between 0.1 and 0.4, and by frame 65 its fader has been destroyed.
			MusicPlayer.PlayMusic(Resources.Load("Prefabs/Music/momocatcher_momo") as GameObject, 1f);
			Loop.Run(30);
			Assert.InRange(first.audio.volume, 0.1f, 0.4f);
			Loop.Run(35);
			Assert.True(first == null);
			AudioSource looping = MusicPlayer.GetMusic().audio;
			Assert.True(looping.isPlaying);

			// The looper's thread marks the loop point (601 ms) due once the 0.7 s clip has played; the next frame jumps back.
			float before = looping.time;
			// The sleep is in real time, so the looper's thread can pass the loop point. The value
			// of before shows that the playhead was not already near 0.601 s, so the jump back
			// happened on this one step.
			Thread.Sleep(900);
			Loop.Step();
			Assert.InRange(looping.time, 0.59f, 0.62f);
			Assert.True(before < 0.59f || before > 0.62f);

			// A temporary track over the music, then another: the first temporary one fades out and goes.
			MusicPlayer.PlayTempMusic(Resources.Load("Prefabs/Music/Comic1") as GameObject, 0.5f);
			Loop.Step();
			MusicFader temp = null;
			// The temporary Comic1 is found by its clone name, because GetMusic returns the main
			// track and not the temporary one.
			foreach (GameObject go in Loop.Objects)
				if (go.name == "Comic1(Clone)") temp = go.GetComponent<MusicFader>();
			// A second temporary track makes the first temporary one fade out over 0.5 s, and
			// within 40 frames it is destroyed.
			MusicPlayer.PlayTempMusic(Resources.Load("Prefabs/Music/Comic2") as GameObject, 0.5f);
			Loop.Run(40);
			Assert.True(temp == null);
			MusicPlayer.ResetMusic(0f);
		}

		[Fact]
		public void SoundsQueuedInAFramePlayOnceAtTheSettingsVolume()
		{
			SoundPlayer.LoadShared();
			SoundPlayer.LoadLevel();
			Timer.AttachToLateUpdate(SoundPlayer.PlayBuffer, true);
			SoundPlayer.volume = 0.5f;
			// Two requests for the same sound in one frame go into the queue under one name.
			// PlayBuffer then plays them as a single source at the late update.
			CTSounds.PlaySound(CTSounds.Actions.Shoot);
			CTSounds.PlaySound(CTSounds.Actions.Shoot, Vector3.right);
			Assert.True(SoundPlayer.IsSoundQueued("Enemy_CrystalTower_shoot"));
			Loop.Step();
			Assert.False(SoundPlayer.IsSoundQueued("Enemy_CrystalTower_shoot"));
			var sources = new List<AudioSource>();
			foreach (GameObject go in Loop.Objects)
				if (go.name == "Sound: Enemy_CrystalTower_shoot") sources.Add(go.GetComponent<AudioSource>());
			Assert.Single(sources);
			Assert.True(sources[0].isPlaying);
			// The source volume is the SoundPlayer volume times the global Audio.volume.
			Assert.Equal(0.5f * Audio.volume, sources[0].volume);
			// An unknown sound name returns -1 instead of a source.
			Assert.Equal(-1f, SoundPlayer.PlaySound("NoSuchSound", false));
		}

		[Fact]
		public void StageCameraFollowsPlayerOneAndCutsToPlayerTwoWhenItTransforms()
		{
			PlayerTests.Spawn(2);
			PlayerController one = PlayerSpawner.Momoko, two = PlayerSpawner.MomoMom;
			one.transform.position = new Vector3(-3f, 0f, 0f);
			two.transform.position = new Vector3(4f, 0f, 0f);
			GameObject go = new GameObject("Stage Camera");
			// The camera object stays inactive while bossLevel is set, so StageCamera wakes up
			// with the non-boss setting.
			go.SetActive(false);
			go.AddComponent<Camera>().orthographicSize = 6f;
			go.AddComponent<StageCamera>().bossLevel = false;
			go.SetActive(true);
			Loop.Run(60);
			// The camera follows player one with an offset of 0.25 in the direction he faces, and
			// it holds z at -1.
			Assert.Equal(-3f + 0.25f * one.LookerBase.GetLookDirection(), go.transform.position.x, 2);
			Assert.Equal(-1f, go.transform.position.z, 2);

			// A transform message for player two makes the camera switch targets. Three frames
			// later it is on its way between the players, and after 60 frames it follows player
			// two with the same facing offset.
			PlayerSpawner._instance.SetEvent(Players.Two, PlayerMessages.Transformed);
			Loop.Run(3);
			Assert.InRange(go.transform.position.x, -2.9f, 3f);
			Loop.Run(60);
			Assert.Equal(4f + 0.25f * two.LookerBase.GetLookDirection(), go.transform.position.x, 2);
		}

		[Fact]
		public void CatcherTokenPressSpendsOnlyWithControlAndNoPromptAndAGainRefreshes()
		{
			MomoInput.Init();
			// Three tokens light up token slots 0 to 2 and leave slot 3 dark.
			GameInfo.SetTokensAndCredits(3, 0);
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			CatcherController catcher = new GameObject("_CatcherController").AddComponent<CatcherController>();
			// The UI controller is put in the catcher state, and that makes GameUI.instance a
			// CatcherHUD whose window list includes TokenInfo.
			UIController.current.SetState(GameState.MomoCatcher);	// the scene's start loads UI/MomoCatcher
			Loop.Run(2);
			Assert.IsType<CatcherHUD>(GameUI.instance);
			TokenCounter_Catcher counter = (TokenCounter_Catcher)GameUI.instance.GetWindow("TokenInfo");
			Animator anim = counter.GetComponent<Animator>();
			Assert.True(counter.tokenObjs[2].renderer.enabled);
			Assert.False(counter.tokenObjs[3].renderer.enabled);

			// Space only spends a token while the catcher has control and no YesNoPrompt is open.
			// The first two presses check each of those conditions in turn.
			catcher.canControl = false;
			Press(KeyCode.Space);
			Assert.False(anim.IsParameterTrue("UseToken"));
			catcher.canControl = true;
			GameUI.instance.OpenWindow("YesNoPrompt");
			Press(KeyCode.Space);
			Assert.False(anim.IsParameterTrue("UseToken"));
			GameUI.instance.HideWindow("YesNoPrompt");
			Press(KeyCode.Space);
			Assert.True(anim.IsParameterTrue("UseToken"));
			// Spending a token blanks slot 0 for the UseToken animation, and within 30 frames the
			// slot is shown again.
			Assert.False(counter.tokenObjs[0].renderer.enabled);
			Loop.Run(30);
			Assert.True(counter.tokenObjs[0].renderer.enabled);

			// Raising the count to 5 updates the counter on the next step: slot 4 lights up and
			// the text reads 5.
			GameInfo.SetTokensAndCredits(5, 0);
			Loop.Step();
			Assert.True(counter.tokenObjs[4].renderer.enabled);
			Assert.Equal("5", counter.transform.Find("TokenText").GetComponent<TextMesh>().text);
		}

		[Fact]
		public void CrystalTowerRisesWhenThePlayerEntersSpraysItsPooledShardsInBurstsAndStandsTillThePlayerKicksIt()
		{
			PlayerController player = PlayerTests.Spawn();
			SoundPlayer.LoadShared();
			Timer.AttachToLateUpdate(SoundPlayer.PlayBuffer, true);
			// The Ground tag is set here because the tower's shards treat ground contact as a hit.
			GameObject.Find("Ground").tag = "Ground";
			GameObject tower = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/CrystalTower"), new Vector3(8f, 0f, 0f), Quaternion.identity);
			CT_Entity ct = tower.GetComponent<CT_Entity>();
			CT_ProjectileAttack spray = tower.GetComponent<CT_ProjectileAttack>();
			int n = spray.projectileCount;
			Vector3 spawn = tower.transform.Find("spawnpoint").position;
			Loop.Run(2);
			// The tower waits buried at y -7, and it stays there for 60 frames while the player is
			// away.
			Assert.Equal(-7f, tower.transform.position.y, 3);

			Loop.Run(60);
			Assert.Equal(-7f, tower.transform.position.y, 3);
			// With the player 1.5 units from the tower, it starts to rise and its sprite shakes.
			// After 600 frames it stands at y 0, stops moving and turns on its spray.
			player.transform.position = new Vector3(6.5f, 0f, 0f);
			Loop.Run(10);
			Assert.True(ct.moveState);
			Assert.True(tower.transform.Find("sprite").GetComponent<CT_Shake>().enabled);
			Loop.Run(600);
			Assert.Equal(0f, tower.transform.position.y, 3);
			Assert.False(ct.moveState);
			Assert.True(spray.enabled);

			// Every shard exists in the scene from the start, and the pool holds exactly
			// projectileCount of them.
			List<GameObject> pool = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(Loop.Objects, g => g.name == "CrystalShard(Clone)"));
			Assert.Equal(n, pool.Count);
			// Each shard leaves the spawn point in turn, half a second apart; a burst of the whole pool is
			// followed by a pause of three seconds. A shard that hits the ground or the player is put away until its next turn.
			var shots = new List<int>();
			// Each shard's active state from the previous frame is kept, so a switch to active
			// counts as a shot and a switch to inactive counts as a shard being put away.
			bool[] seen = pool.ConvertAll(g => g.activeSelf).ToArray();
			for (int frame = 0; frame < 60 * 12; frame++)
			{
				Loop.Step();
				for (int k = 0; k < n; k++)
				{
					if (pool[k].activeSelf && !seen[k])
					{
						// Each shot is packed as frame * n + k, so s / n gives its frame and s % n
						// gives the shard's index. For example, with n = 5, shard 3 fired on frame
						// 40 is stored as 203.
						shots.Add(frame * n + k);
						Assert.Equal(spawn, pool[k].transform.position);
					}
					else if (!pool[k].activeSelf && seen[k])
						Assert.InRange(pool[k].transform.position.y, -0.1f, spawn.y + 0.5f);
					seen[k] = pool[k].activeSelf;
				}
			}
			Assert.True(shots.Count > n);
			// Checking starts at the first shot by shard 0, so the burst before it, which may have
			// started partway through, is skipped.
			int first = shots.FindIndex(s => s % n == 0);
			for (int i = first + 1; i < shots.Count; i++)
			{
				Assert.Equal((shots[i - 1] + 1) % n, shots[i] % n);
				// Within a burst, shots are 29 to 33 frames apart, which is about half a second.
				// When the cycle wraps to shard 0, the gap of 175 to 190 frames covers the pause
				// between bursts.
				Assert.InRange(shots[i] / n - shots[i - 1] / n, shots[i] % n == 0 ? 175 : 29, shots[i] % n == 0 ? 190 : 33);
			}
			// Shards are deactivated and reused but never destroyed, so each pooled reference is
			// still alive.
			Assert.True(pool.TrueForAll(g => g != null));
			Assert.Equal(3f, ct.baseStats.health);	// its own shards pass its base by
			FoesTests.Kick(ct);
			Assert.Equal(2f, ct.baseStats.health);
		}

		[Fact]
		public void MusicFaderCrossfadesToTheWonderTrackWhenThePlayerTransforms()
		{
			PlayerController player = PlayerTests.Spawn();
			MusicPlayer.volume = 0.5f;
			GameObject music = new GameObject("Music");
			// The music object stays inactive while the transform clips are set, so the fader
			// wakes up already using them.
			music.SetActive(false);
			music.AddComponent<AudioSource>();
			MusicFader fader = music.AddComponent<MusicFader>();
			fader.useTransformAudio = true;
			fader.transformation = new MusicFader.TransformAlternates {
				momokoMusic = Resources.Load("Audio/Music/m_level1_NORMAL") as AudioClip,
				wonderMomoMusic = Resources.Load("Audio/Music/m_level1_WONDER") as AudioClip };
			music.SetActive(true);
			Loop.Run(60);
			AudioSource momoko = fader.transformation.momokoSource, wonder = fader.transformation.wonderMomoSource;
			// Before any transformation, the Momoko track plays at the player volume of 0.5 and
			// the Wonder Momo track is silent.
			Assert.Equal(0.5f, momoko.volume);
			Assert.Equal(0f, wonder.volume);

			// Energy of 40 and one press of S transform the player. For the first 60 frames the
			// Momoko track stays at 0.5, and only after 90 more frames has the crossfade to the
			// Wonder track finished.
			player.Energize(40f);
			Input.SetKey(KeyCode.S, true);
			Loop.Step();
			Input.SetKey(KeyCode.S, false);
			Loop.Run(60);
			Assert.Equal(PlayerForms.WONDER_MOMO, player.form);
			Assert.Equal(0.5f, momoko.volume);
			Loop.Run(90);
			Assert.Equal(0f, momoko.volume);
			Assert.Equal(0.5f, wonder.volume);
			Assert.False(fader.transformation.transitioning);

			// Once the transformation is over (5.75 s), back to Momoko and at once to Wonder Momo again: only
			// the last crossfade runs, after its own delay.
			Loop.Run(220);
			// Pressing S goes back to Momoko, and at once energy and another S press transform her
			// again. Ninety frames later the Wonder track is still silent, and 60 frames after
			// that only the last crossfade has finished.
			Press(KeyCode.S);
			Loop.Run(5);
			Assert.Equal(PlayerForms.MOMOKO, player.form);
			player.Energize(40f);
			Press(KeyCode.S);
			Loop.Run(90);
			Assert.Equal(PlayerForms.WONDER_MOMO, player.form);
			Assert.Equal(0f, wonder.volume);
			Loop.Run(60);
			Assert.Equal(0f, momoko.volume);
			Assert.Equal(0.5f, wonder.volume);
			Assert.Empty(Debug.Errors);
		}

		[Fact]
		public void GrayscaleFadesInAndOutInAboutHalfASecond()
		{
			GameObject cam = new GameObject("Camera");
			cam.AddComponent<Camera>();
			GrayscaleEffect effect = cam.AddComponent<GrayscaleEffect>();
			// The effect starts disabled and only turns itself on when FadeIn is called.
			Assert.False(effect.enabled);
			GrayscaleEffect.Instance.FadeIn();
			Loop.Run(15);
			// After 15 frames the ratio is partway, and after 35 it is 1 with the effect on.
			// FadeOut brings it back to 0 in 35 frames and turns the effect off again.
			Assert.InRange(effect.Ratio, 0.2f, 0.8f);
			Loop.Run(20);
			Assert.Equal(1f, effect.Ratio);
			Assert.True(effect.enabled);
			GrayscaleEffect.Instance.FadeOut();
			Loop.Run(35);
			Assert.Equal(0f, effect.Ratio);
			Assert.False(effect.enabled);
		}
	}
}
