/*
 * Drives the player through a level in frame-stepped runs. Spawn builds a floor, the level's
 * bounds, the camera and a spawner, and each test then feeds keys or attacks and checks the
 * outcome. The outcomes covered are movement, damage, death, transformation, the hoop, pickups,
 * the HUD, pausing, game over, pits, dialog and health carried to a new spawner. Spawn first
 * resets shared static input and game mode, so a test does not inherit them from an earlier one.
 * Results are read back through the spawner's static Momoko and MomoMom references and the static
 * GameUI instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayerTests : EngineTest
	{
		/// <summary>A level as the program starts one: a floor, the level's bounds (LevelInfo brings in the HUD and
		/// the pause handler), the main camera and the spawner, which brings in the player(s).</summary>
		internal static PlayerController Spawn(byte players = 1)
		{
			MomoInput.Init();
			MomoInput._suspended = false;	// a menu of an earlier test may have left input suspended
			GameInfo.SetCurrentMode(0);	// from the menu, as a new game starts
			// players is 1 for a single game and 2 for co-op, as CoopSpawnsBothPlayers passes it.
			GameInfo.SetCurrentMode(players);
			var ground = new GameObject("Ground");
			ground.layer = LayerMask.NameToLayer("Ground");
			// The 200-by-1 box centred at y -0.5 spans x -100 to 100 with its top at y 0, the
			// height a standing player settles back to.
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 1f);

			var level = new GameObject("Level");
			// Components added while the object is inactive do not run Awake until it is
			// activated, so the bounds and LevelInfo are fully set before either starts.
			level.SetActive(false);
			var bounds = level.AddComponent<WorldBoundaries>();
			// The bounds match the floor's ends; y -20 is the death height the pit test lets her
			// fall below.
			bounds.leftBounds = -100f; bounds.rightBounds = 100f; bounds.deathHeight = -20f;
			level.GetComponent<PolygonCollider2D>().isTrigger = true;	// the level's area, which nothing stands on
			level.AddComponent<LevelInfo>().levelBounds = bounds;
			level.SetActive(true);

			var cam = new GameObject("Game Camera");	// the name the game finds it by
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<GameCamera>();
			cam.AddComponent<GrayscaleEffect>();

			new GameObject("Players").AddComponent<PlayerSpawner>();
			// Two frames let the spawner start and create the player(s) before the static
			// reference is read.
			Loop.Run(2);
			return PlayerSpawner.Momoko;
		}

		[Fact]
		public void PlayerRunsAndJumpsByInput()
		{
			PlayerController player = Spawn();
			// She starts on the floor's top surface, so the grounded check holds before any input.
			Assert.True(player.MoverBase.TouchingGround);

			// Thirty frames of the right arrow must carry her past x 0.5 and leave her looking
			// right, direction 1.
			Press(KeyCode.RightArrow, 30);
			Assert.True(player.transform.position.x > 0.5f);
			Assert.Equal(1, player.LookerBase.GetLookDirection());

			float top = 0f;
			// X stays held for sixty frames while top records the highest y she reaches.
			Input.SetKey(KeyCode.X, true);
			for (int i = 0; i < 60; i++)
			{
				Loop.Step();
				if (player.transform.position.y > top) Assert.True(player.InState(PlayerState.Jump));	// rising, never Land
				top = Mathf.Max(top, player.transform.position.y);
			}
			Input.SetKey(KeyCode.X, false);
			// Sixty more frames without input let her come down. The peak must lie between 1.5 and
			// 3, and she must end within -0.2 to 0.1 of the floor top at y 0, in Idle.
			Loop.Run(60);
			Assert.InRange(top, 1.5f, 3f);
			Assert.InRange(player.transform.position.y, -0.2f, 0.1f);
			Assert.True(player.InState(PlayerState.Idle));
		}

		[Fact]
		public void CoopSpawnsBothPlayers()
		{
			// With two players the spawner also fills MomoMom, which must be marked as not Momoko
			// and as Players.Two.
			Spawn(2);
			Assert.NotNull(PlayerSpawner.MomoMom);
			Assert.False(PlayerSpawner.MomoMom.isMomoko);
			Assert.Equal(Players.Two, PlayerSpawner.MomoMom.playerID);
		}

		/// <summary>The hover enemy's prefab, placed at x.</summary>
		static Entity Foe(float x)
		{
			// The foe appears at height 1, above the floor, from the prefab loaded out of
			// Resources.
			var foe = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/Foe"), new Vector3(x, 1f, 0f), Quaternion.identity);
			return foe.GetComponent<Entity>();
		}

		[Fact]
		public void KickHitsAFoeInFront()
		{
			PlayerController player = Spawn();
			// At x 0.8 the foe is within reach of the newly spawned player, so one Z press and
			// five frames must land a kick that leaves it with 1 health.
			Entity entity = Foe(0.8f);

			Press(KeyCode.Z);
			Loop.Run(5);
			Assert.Equal(1f, entity.baseStats.health);
		}

		[Fact]
		public void DamageIsReportedAndNoHealthLeftKills()
		{
			PlayerController player = Spawn();
			int healthEvents = 0, deaths = 0;
			PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.HealthChanged, () => healthEvents++);
			PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.Death, () => deaths++);
			// One 4-damage attack is reused throughout. The asserts trace health 6 after the first
			// hit and no change while reeling. Forty frames later the pair takes it to 2, since
			// the second is absorbed in the reel, and the hit after another forty frames kills
			// her.
			var hit = new Attack { attackStats = new AttackStats { damage = 4f } };

			player.HitByAttack(hit);
			Loop.Run(2);
			Assert.Equal(6f, player.baseStats.health);
			Assert.True(player.InState(PlayerState.Hit));
			Assert.Equal(1, healthEvents);

			player.HitByAttack(hit);
			Loop.Run(2);
			Assert.Equal(6f, player.baseStats.health);	// no second hit while reeling

			Loop.Run(40);
			player.HitByAttack(hit);
			player.HitByAttack(hit);
			Loop.Run(40);
			player.HitByAttack(hit);
			Loop.Run(2);
			Assert.True(player.Dead);
			Assert.Equal(1, deaths);

			// A dead player must ignore movement: twenty frames of the right arrow leave x
			// unchanged.
			float x = player.transform.position.x;
			Press(KeyCode.RightArrow, 20);
			Assert.Equal(x, player.transform.position.x);
		}

		[Fact]
		public void HenshinWaitsForTheWonderMeterAndBringsTheHoop()
		{
			PlayerController player = Spawn();
			// Without stored energy the S press leaves her in the MOMOKO form.
			Press(KeyCode.S);
			Assert.Equal(PlayerForms.MOMOKO, player.form);

			// After 40 energy the same press transforms her and pauses the enemies; 320 frames
			// later the hoop exists and the enemies run again.
			player.Energize(40f);
			Press(KeyCode.S);
			Assert.Equal(PlayerForms.WONDER_MOMO, player.form);
			Assert.True(PauseManager.IsPaused(PauseManager.EntityMask.Enemies));
			Loop.Run(320);
			Assert.NotNull(player.hoop);
			Assert.False(PauseManager.IsPaused(PauseManager.EntityMask.Enemies));
		}

		[Fact]
		public void HoopIsThrownAndCaught()
		{
			PlayerController player = Spawn();
			// The hoop is spawned and attached by hand and the form set directly, skipping the
			// transformation sequence.
			WonderHoop hoop = PlayerProjectile.SpawnHoop(Players.One);
			hoop.enteredPlayer = Players.One;
			player.hoop = hoop;
			player.SetPlayerForm(PlayerForms.WONDER_MOMO, false);
			Loop.Run(2);
			Assert.False(hoop.isThrown);
			// At x 2.5 the foe is where the thrown hoop must reach and destroy it within 40
			// frames; Unity's overloaded == makes a destroyed object compare equal to null.
			Entity foe = Foe(2.5f);

			Press(KeyCode.A);
			Loop.Run(40);
			Assert.True(hoop.isThrown);
			Assert.True(foe == null);	// the hoop's hit beats it
			Assert.Equal(1, WonderCounter.instance.count);	// the HUD counts the hoop's hit

			// Placing her 0.9 below the hoop must let her catch it within three frames.
			player.transform.position = hoop.transform.position - new Vector3(0f, 0.9f, 0f);
			Loop.Run(3);
			Assert.False(hoop.isThrown);
		}

		internal static UIWindow Window(string name) { return (UIWindow)GameUI.instance.GetWindow(name); }

		[Fact]
		public void PickupsAreCollectedOnTouchAndCountedOnTheHud()
		{
			PlayerController player = Spawn();
			int tokens = GameInfo.tokenCount;
			// Both drops lie right of her spawn at x 0, so forty idle frames collect neither,
			// while a hundred frames of walking right reaches both.
			PickupSpawner.SpawnPickups(new Vector3(2.5f, 0.5f, 0f), DropTypes.Tokens);
			PickupSpawner.SpawnPickups(new Vector3(4f, 0.5f, 0f), DropTypes.WonderDrops);
			Loop.Run(40);
			Assert.Equal(tokens, GameInfo.tokenCount);	// not yet reached

			Press(KeyCode.RightArrow, 100);
			Loop.Run(40);
			Assert.Equal(tokens + 1, GameInfo.tokenCount);
			Assert.Equal((tokens + 1).ToString(), Window("TokenInfo").transform.Find("TokenText").GetComponent<TextMesh>().text);
			Assert.Equal(10f, player.wonder);
			// A wonder value of 10 must show as 0.1 on the meter, compared to three decimal
			// places.
			Assert.Equal(0.1f, (float)Window("PlayerInfo").GetValue("WonderDisplay").GetValue(), 3);
			Assert.Null(Object.FindObjectOfType<PickupBase>());
		}

		[Fact]
		public void HudMetersFlashAndGoIndicatorFollowTheirRules()
		{
			PlayerController player = Spawn();
			Loop.Run(70);
			player.HitByAttack(new Attack { attackStats = new AttackStats { damage = 4f } });
			Loop.Run(3);
			// The health meter reads 0.6 after the 4-damage hit without flashing; a further 3
			// damage once the reel is over must start the flash.
			Assert.Equal(0.6f, (float)Window("PlayerInfo").GetValue("HealthDisplay").GetValue(), 3);
			Assert.False(player.GetComponent<AnimatorBase>().IsFlashing());

			Loop.Run(40);
			player.HitByAttack(new Attack { attackStats = new AttackStats { damage = 3f } });
			Loop.Run(3);
			Assert.True(player.GetComponent<AnimatorBase>().IsFlashing());	// 30% health or less

			Animator go = Window("GoIndicatorWindow").anim;
			// 840 steps of 1/60 s make 14 idle seconds, too few for the go indicator; 60 more
			// frames pass the 15-second mark.
			Loop.Run(60 * 14, 1f / 60f);
			Assert.False(go.GetBool("active"));
			Loop.Run(60);
			Assert.True(go.GetBool("active"));	// after 15 idle seconds
		}

		[Fact]
		public void PauseFreezesPlayResumeGoesOnAndQuitReturnsToTheMenu()
		{
			PlayerController player = Spawn();
			// Escape opens the pause window, and while it is open the right arrow must not move
			// her.
			Press(KeyCode.Escape);
			Assert.True(GameUI.instance.IsWindowOpen("PauseWindow"));
			float x = player.transform.position.x;
			Press(KeyCode.RightArrow, 20);
			Assert.Equal(x, player.transform.position.x);

			Press(KeyCode.X);	// Resume, the first button
			Loop.Run(5);
			Assert.False(GameUI.instance.IsWindowOpen("PauseWindow"));
			Press(KeyCode.RightArrow, 20);
			Assert.True(player.transform.position.x > x);

			// The pause buttons run Resume, Options, Main menu: one DownArrow reaches Options, and
			// after coming back the focus is on Resume again, so two reach Main menu.
			Press(KeyCode.Escape);
			Press(KeyCode.DownArrow);
			Press(KeyCode.X);	// Options
			Loop.Run(2);
			Assert.True(GameUI.instance.IsWindowOpen("InGameOptions"));
			Press(KeyCode.Z);	// back
			Loop.Run(2);
			Assert.True(GameUI.instance.IsWindowOpen("PauseWindow"));
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.X);	// Main menu
			// Main menu asks for confirmation first, so the scene stays until Yes is pressed and
			// 90 frames pass.
			Assert.NotEqual("Menu", Application.loadedLevelName);
			Press(KeyCode.X);	// Yes
			Loop.Run(90);
			Assert.Equal("Menu", Application.loadedLevelName);
		}

		[Fact]
		public void GameOverContinuesForACreditElseReturnsToTheMenu()
		{
			PlayerController player = Spawn();
			MusicPlayer.PlayMusic(Resources.Load("Prefabs/Music/Comic1") as GameObject);
			// One token and no credits: the first game over can be continued only after the token
			// is turned into a credit.
			GameInfo.SetTokensAndCredits(1, 0);
			var fatal = new Attack { attackStats = new AttackStats { damage = 20f } };
			player.HitByAttack(fatal);
			Loop.Run(70);
			Assert.True(GameUI.instance.IsWindowOpen("GameOverWindow"));

			Press(KeyCode.X);
			Assert.True(player.Dead);	// no credit yet
			Press(KeyCode.Space);	// a token becomes a credit
			Assert.Equal(1, GameInfo.creditCount);
			Press(KeyCode.X);
			Loop.Run(3);
			Assert.False(player.Dead);
			Assert.Equal(0, GameInfo.creditCount);
			Assert.False(GameUI.instance.IsWindowOpen("GameOverWindow"));

			player.HitByAttack(fatal);
			Loop.Run(70);
			Press(KeyCode.X);
			Assert.True(player.Dead);	// no credit left
			// 300 steps of 0.1 s give 30 seconds, enough for a game over with no credit left to
			// return to the Menu scene.
			Loop.Run(300, 0.1f);
			Assert.Equal("Menu", Application.loadedLevelName);
		}

		[Fact]
		public void AFallIntoThePitTakesHealthAndBringsHerBackOrEndsTheGame()
		{
			PlayerController player = Spawn();
			Timer.AttachToLateUpdate(SoundPlayer.PlayBuffer, true);	// SoundPlayer attaches it once; an earlier test's reset dropped it
			int pits = 0;
			PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.Pit, () => pits++);
			// The checkpoint at x 5 is where she must reappear; x 120 lies 20 past the floor's
			// right end at 100, so she falls.
			player.checkpoint = new Vector2(5f, 0f);
			player.transform.position = new Vector3(120f, 0f, 0f);	// past the floor's end
			Loop.Run(90);	// she drops below the death height in about 55 frames
			Assert.True(player.InState(PlayerState.Pit));
			Assert.NotNull(GameObject.Find("Sound: momo_pit_burst"));
			Assert.Equal(1, pits);
			Loop.Run(40);
			Assert.Equal(5f, player.transform.position.x);
			// Forty frames after the pit she must be back at the checkpoint's x with health 9.
			Assert.Equal(9f, player.baseStats.health);
			Assert.False(player.InState(PlayerState.Pit));

			// With 1 health left a second fall must kill her and open the game-over window instead
			// of bringing her back.
			player.SetHealth(1f);
			player.transform.position = new Vector3(120f, 0f, 0f);
			Loop.Run(150);
			Assert.True(player.Dead);
			Assert.True(GameUI.instance.IsWindowOpen("GameOverWindow"));
		}

		[Fact]
		public void DialogShowsItsNodesAdvancesByKeyAndTimeAndEnds()
		{
			Spawn();
			// Walks the event type numbers up from zero to the first that maps to a
			// WorldStartDialog.
			byte type = 0;
			while (!(ScriptedEventType.GetTypeForEvent(type) is WorldStartDialog)) type++;
			EventList list = new GameObject("Script").AddComponent<EventList>();
			// A single event targeting "Intro" starts the dialog; after sixty frames the first
			// line is still appearing, so only its start shows.
			list.events = new[] { new EventList.ScriptedEvent { eventType = type, eventTarget = "Intro" } };
			Loop.Run(60);
			Assert.True(GameUI.instance.IsWindowOpen("DialogWindow"));
			Assert.True(GameUI.instance.IsWindowOpen("PortraitLeft"));
			Assert.False(GameUI.instance.IsWindowOpen("PortraitRight"));
			TextMesh text = Window("DialogWindow").GetComponentInChildren<TextMesh>(true);
			Assert.Contains("Another", text.text);
			Assert.DoesNotContain("Another day at the theme park!", text.text);

			// After one frame a Z press shows the whole line; two more presses and sixty frames
			// move to the next node, which opens the right portrait.
			Loop.Step();
			Press(KeyCode.Z);
			Assert.Contains("Another day at the theme park!", text.text);
			Press(KeyCode.Z);
			Press(KeyCode.Z);
			Loop.Run(60);
			Assert.True(GameUI.instance.IsWindowOpen("PortraitRight"));	// the next node, with the intercom
			Assert.Contains("Momoko", text.text);

			// 720 more frames let the remaining nodes advance on time alone until the list
			// finishes and the window closes.
			Loop.Run(60 * 12);
			Assert.True(list.IsFinished);
			Assert.False(GameUI.instance.IsWindowOpen("DialogWindow"));
		}

		[Fact]
		public void ASpawnerLeavingThePlayersToItsSceneSpawnsThemWithTheirStatsWhenAsked()
		{
			PlayerController first = Spawn();
			// The first spawner is destroyed and the mode cycled so the next spawner starts a
			// fresh one-player game.
			Object.Destroy(first.spawner.gameObject);
			Loop.Step();
			GameInfo.SetCurrentMode(0);	// back to the menu, and a new game
			GameInfo.SetCurrentMode(1);

			var players = new GameObject("Players");
			players.SetActive(false);
			var spawner = players.AddComponent<PlayerSpawner>();
			spawner.AutoInit = false;	// as a scene that picks the playable character itself holds it
			players.SetActive(true);
			Loop.Run(2);
			// Activating the spawner with AutoInit off must log no errors; any that occur are
			// joined into the failure message.
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			// The player exists only once InitializePlayers is called.
			spawner.InitializePlayers();
			Loop.Run(2);
			PlayerController player = PlayerSpawner.Momoko;
			player.HitByAttack(new Attack { attackStats = new AttackStats { damage = 4f } });
			Loop.Run(2);
			Assert.Equal(6f, player.baseStats.health);

			Object.Destroy(players);	// the next level, whose spawner brings her back with her health
			Loop.Step();
			// A spawner added with its defaults must restore her at 6 health rather than starting
			// her over.
			new GameObject("Players").AddComponent<PlayerSpawner>();
			Loop.Run(2);
			Assert.Equal(6f, PlayerSpawner.Momoko.baseStats.health);
		}
	}
}
