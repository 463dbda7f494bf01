using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FoesTests : EngineTest
	{
		/// <summary>A level with its floor, bounds, HUD, camera and the player, as PlayerTests starts one.</summary>
		static PlayerController Level()
		{
			PlayerController player = PlayerTests.Spawn();
			Camera.main.gameObject.AddComponent<TiranoCamera>();
			return player;
		}

		static string State(GameObject boss)
		{
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			return boss.GetComponentInChildren<BossFSM>().GetCurrentState().GetType().Name;
		}

		/// <summary>The player kicks the boss from just left of its body, from a jump for a body above its reach, and waits out the kick:
		/// 40 frames of 1/60 s in all, 60 for a jump kick.</summary>
		internal static void Kick(Component boss, bool jump = false)
		{
			PlayerSpawner.Momoko.transform.position = new Vector3(boss.transform.position.x - 1.2f, 0f, 0f);
			if (jump) Press(KeyCode.X, 19);
			Press(KeyCode.Z);
			Loop.Run(38, 1f / 60f);
		}

		/// <summary>The first object of the type that comes up within the frames, or null.</summary>
		static T WaitFor<T>(int frames) where T : UnityEngine.Object
		{
			T found = null;
			for (int i = 0; i < frames && found == null; i++)
			{
				Loop.Step(1f / 60f);
				found = UnityEngine.Object.FindObjectOfType<T>();
			}
			return found;
		}

		static Attack Hit(float damage) { return new Attack { attackStats = new AttackStats { damage = damage } }; }

		// ---- Tirano ----

		static TiranoEnemy Tirano() { return Place<TiranoEnemy>("Tirano", new Vector3(6f, 0f, 0f)); }

		[Fact]
		public void TiranoRisesPicksItsAttacksAndEntersPhaseTwo()
		{
			Level();
			TiranoEnemy tirano = Tirano();
			Loop.Run(2);
			Assert.Equal("TiranoStateIntro", State(tirano.gameObject));
			Assert.Equal(-9f, tirano.transform.position.y);
			Loop.Run(60 * 10, 1f / 60f);
			Assert.Equal(0f, tirano.transform.position.y);
			Assert.Equal("TiranoStateIdle", State(tirano.gameObject));

			Kick(tirano, true);
			Assert.Equal(20f, tirano.baseStats.health);	// no damage while idle
			Loop.Run(60 * 2 + 5 - 60, 1f / 60f);
			Assert.Equal("TiranoStateFireSpit", State(tirano.gameObject));
			Kick(tirano, true);
			Assert.Equal(19f, tirano.baseStats.health);	// a jump kick at its head is one point

			tirano.baseStats.health = 5f;	// a quarter: low health
			Loop.Run(60 * 6 - 60, 1f / 60f);	// the spit's six seconds, set as it began
			Assert.Equal("TiranoStateIdle", State(tirano.gameObject));
			Loop.Run(60 + 5, 1f / 60f);
			Assert.Equal("TiranoStateChomp", State(tirano.gameObject));
			for (int i = 0; i < 60 * 10 && State(tirano.gameObject) == "TiranoStateChomp"; i++) Loop.Step(1f / 60f);
			Assert.Equal("TiranoStatePhase2Start", State(tirano.gameObject));
			Loop.Run(60 * 4 + 5, 1f / 60f);
			Assert.True(tirano.vfx.damagedLayers.activeSelf);
			Assert.Equal("TiranoStateIdle", State(tirano.gameObject));
		}

		[Fact]
		public void TiranoSpitClipFiresFireballsThatFallOnThePlayer()
		{
			Level();
			TiranoEnemy tirano = Tirano();
			Loop.Run(60 * 10, 1f / 60f);
			for (int i = 0; i < 60 * 3 && State(tirano.gameObject) != "TiranoStateFireSpit"; i++) Loop.Step(1f / 60f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<TiranoProjectile>());
			var spit = WaitFor<TiranoProjectile>(60);	// its spit clip's event fires it
			Assert.NotNull(spit);
			float y = spit.transform.position.y;
			Loop.Run(10, 1f / 60f);
			Assert.True(spit.transform.position.y > y + 1f);	// the spit flies up
			PlayerSpawner.Momoko.transform.position = new Vector3(1.5f, 0f, 0f);	// under a column
			Loop.Run(60 * 6, 1f / 60f);	// then six fireballs drop across the six columns, one on the player
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);
		}

		[Fact]
		public void TiranoDeathMidChompSinksItInPlaceAndLoadsItsFinale()
		{
			Level();
			TiranoEnemy tirano = Tirano();
			Loop.Run(60 * 10, 1f / 60f);
			tirano.ChangeState(TiranoStates.Chomp);
			Loop.Run(30, 1f / 60f);	// walking in on the player
			tirano.baseStats.health = 1f;	// its last point
			Kick(tirano, true);
			Assert.Equal("TiranoStateDeath", State(tirano.gameObject));
			float x = tirano.transform.position.x;
			Loop.Run(60 * 16 - 60, 1f / 60f);
			Assert.Equal(new Vector3(x, -10f, 0f), tirano.transform.position);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<EventList>());
			Assert.Equal("4-1", SceneAfter(60 * 5));	// its finale ends the level and the Loader loads the next
		}

		/// <summary>The scene the game is in once the frames have run, the Loader scene starting as the host starts it.</summary>
		static string SceneAfter(int frames)
		{
			Loop.SceneLoaded = LoaderTests.StartScene;
			Loop.Run(frames, 1f / 60f);
			return Application.loadedLevelName;
		}

		/// <summary>The states a boss goes into from its idle, a frame at a time, until it reaches the last one or the frames run out.</summary>
		static System.Collections.Generic.List<string> Picks(GameObject boss, string idle, string last, int frames = 60 * 60)
		{
			var picks = new System.Collections.Generic.List<string>();
			string state = "";
			for (int i = 0; i < frames && state != last; i++)
			{
				Loop.Step(1f / 60f);
				if (State(boss) != state && (state = State(boss)) != idle) picks.Add(state);
			}
			return picks;
		}

		[Fact]
		public void TiranoChompWalksToThePlayerBitesAndGoesBackToIdle()
		{
			Level();
			TiranoEnemy tirano = Tirano();
			Loop.Run(60 * 10, 1f / 60f);
			tirano.ChangeState(TiranoStates.Chomp);
			Loop.Run(60, 1f / 60f);
			Assert.InRange(tirano.transform.position.x, 2.8f, 3.2f);	// 3 a second toward the player
			Loop.Run(60 * 5, 1f / 60f);
			Assert.Equal("TiranoStateChomp", State(tirano.gameObject));
			Assert.InRange(tirano.transform.position.x, -1.5f, 0f);	// its mover brakes the walk
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);	// its jaw closed on him as it came on
			Loop.Run(30, 1f / 60f);
			Assert.Equal("TiranoStateIdle", State(tirano.gameObject));	// five seconds after it came within reach, not after its four second limit
		}

		[Fact]
		public void TiranoFireBreathSweepsPastThePlayerEachWayDroppingEmbers()
		{
			Level();
			TiranoEnemy tirano = Tirano();
			Loop.Run(60 * 10, 1f / 60f);
			PlayerSpawner.Momoko.transform.position = new Vector3(10f, 0f, 0f);
			UnityEngine.Random.InitState(7);
			Assert.Equal("TiranoStateFireSpit TiranoStateChomp TiranoStateFireSpit TiranoStateFireBreath", string.Join(" ", Picks(tirano.gameObject, TiranoStates.Idle, TiranoStates.FireBreath)));
			float left = 99f, right = -99f;
			bool burnt = false, dropped = false;
			for (int i = 0; i < 60 * 15; i++)
			{
				Loop.Step(1f / 60f);
				if (i > 60 * 4) { left = Mathf.Min(left, tirano.transform.position.x); right = Mathf.Max(right, tirano.transform.position.x); }
				var ember = UnityEngine.Object.FindObjectOfType<TiranoEmber>();
				if (ember != null && !burnt)
				{
					Assert.Equal(1f, ember.transform.position.y);
					burnt = ember.HitByAttack(Hit(1f), null);	// kicked out, it drops wonder pickups
				}
				dropped |= UnityEngine.Object.FindObjectOfType<PickupBase>() != null;
			}
			Assert.True(left < 8.5f && right > 11.5f, left + " " + right);	// it turns once it is two past the player
			Assert.True(burnt);
			Assert.True(dropped);
			Loop.Run(60 * 2, 1f / 60f);
			Assert.Equal("TiranoStateIdle", State(tirano.gameObject));
			Assert.Equal(0f, tirano.transform.position.y);
		}

		[Fact]
		public void TiranoFireTraceRunsEdgeToEdgeDroppingEmbersThenGoesHome()
		{
			Level();
			TiranoEnemy tirano = Tirano();
			Loop.Run(60 * 10, 1f / 60f);
			tirano.baseStats.health = 5f;	// low health: the fourth pick is the trace
			UnityEngine.Random.InitState(7);
			Assert.Equal("TiranoStateFireSpit TiranoStateChomp TiranoStatePhase2Start TiranoStateFireSpit TiranoStateFireTrace", string.Join(" ", Picks(tirano.gameObject, TiranoStates.Idle, TiranoStates.FireTrace)));
			Vector3 home = tirano.transform.position;
			float left = 99f, right = -99f;
			int embers = 0;
			for (int i = 0; i < 60 * 60 && State(tirano.gameObject) == "TiranoStateFireTrace"; i++)
			{
				Loop.Step(1f / 60f);
				left = Mathf.Min(left, tirano.transform.position.x);
				right = Mathf.Max(right, tirano.transform.position.x);
				embers = Mathf.Max(embers, UnityEngine.Object.FindObjectsOfType<TiranoEmber>().Length);
			}
			Assert.Equal("TiranoStateIdle", State(tirano.gameObject));
			Assert.True(left < -9.8f && right > 23.8f, left + " " + right);
			Assert.True(embers > 0);
			Assert.True(Mathf.Abs(tirano.transform.position.x - home.x) <= 0.3f);	// home, within its 0.3 tolerance
			Assert.Equal(0f, tirano.transform.position.y);
		}

		// ---- Daruma ----

		/// <summary>The Daruma fight's manager as its scene holds it, under the name the boss finds it by, with the level's path its spawner sets out; its spawner held off: the fight is past its first minions.</summary>
		static GameObject DarumaManager()
		{
			var manager = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/DarumaBossManager"));
			manager.name = "DarumaBossManager";
			manager.GetComponent<DarumaBossSpawner>().enabled = false;
			var path = LevelInfo.instance.pathData = LevelInfo.instance.gameObject.AddComponent<EnemyPath>();
			path.points.Add(new EnemyPathNode(Vector2.zero));
			path.points.Add(new EnemyPathNode(Vector2.zero));
			return manager;
		}

		/// <summary>Daruma as its spawn brings it in, above the arena.</summary>
		static DarumaBossEnemy Daruma()
		{
			DarumaManager();
			return Place<DarumaBossEnemy>("DarumaBoss", new Vector3(5f, 6f, 0f));
		}

		[Fact]
		public void DarumaFallsInAttacksAndJumpsOutAtItsPhaseThreshold()
		{
			Level();
			DarumaBossEnemy daruma = Daruma();
			Loop.Run(2);
			Assert.Equal("DarumaBossStateIntro", State(daruma.gameObject));
			for (int i = 0; i < 60 * 3 && !daruma.GetComponent<MoverBase>().TouchingGround; i++) Loop.Step(1f / 60f);
			Assert.Equal(0.5f, daruma.transform.position.y, 2);	// landed on the floor
			Kick(daruma);
			Kick(daruma);
			Assert.Equal(7f, daruma.baseStats.health);	// a point a kick
			for (int i = 0; i < 60 * 4 && (State(daruma.gameObject) == "DarumaBossStateIntro" || State(daruma.gameObject) == "DarumaBossStateIdle"); i++) Loop.Step(1f / 60f);
			Assert.Contains(State(daruma.gameObject), new[] { "DarumaBossStateAttackJump", "DarumaBossStateAttackCharge" });	// the player is near
			for (int i = 0; i < 60 * 4 && State(daruma.gameObject) != "DarumaBossStateIdle"; i++) Loop.Step(1f / 60f);
			Kick(daruma);
			Assert.Equal(6f, daruma.baseStats.health);
			Assert.Equal("DarumaBossStateJumpOut", State(daruma.gameObject));	// two thirds of its health gone: its idle takes it out
			Loop.Run(60 * 5, 1f / 60f);
			Assert.Equal(1, daruma.darumaBossPhaseManager.currentBossPhase);
			Assert.True(daruma.darumaBossSpawner.enabled);
		}

		[Fact]
		public void DarumaJumpSpinArcsOntoThePlayerLandsAndIdles()
		{
			Level();
			DarumaBossEnemy daruma = DarumaOnGroundIn(DarumaBossStates.jump_spin);
			Vector3 start = daruma.transform.position;
			float target = PlayerSpawner.Momoko.transform.position.x;
			float top = start.y;
			for (int i = 0; i < 60 * 4 && State(daruma.gameObject) == "DarumaBossStateAttackJumpSpin"; i++)
			{
				Loop.Step(1f / 60f);
				top = Mathf.Max(top, daruma.transform.position.y);
			}
			Assert.Equal("DarumaBossStateIdle", State(daruma.gameObject));
			Assert.True(top > start.y + 1.2f, "top " + top + " start " + start);	// 5 units at 6 a second: 0.83 s in the air at gravity 15, a 1.3 high arc
			Assert.True(Mathf.Abs(daruma.transform.position.x - target) < 0.5f, "x " + daruma.transform.position.x);	// where the player stood (its landing pushes him aside)
		}

		/// <summary>Daruma fallen in and standing on the ground at x 5, put into the given state.</summary>
		static DarumaBossEnemy DarumaOnGroundIn(string state)
		{
			DarumaBossEnemy daruma = Daruma();
			for (int i = 0; i < 60 * 6 && !daruma.GetComponent<MoverBase>().TouchingGround; i++) Loop.Step(1f / 60f);
			daruma.ChangeState(state);
			return daruma;
		}

		[Fact]
		public void DarumaChargesTwoUnitsThroughThePlayerAndStops()
		{
			Level();
			DarumaBossEnemy daruma = DarumaOnGroundIn(DarumaBossStates.charge);
			Loop.Run(60, 1f / 60f);
			Assert.Equal(5f, daruma.transform.position.x);	// winding up
			for (int i = 0; i < 60 * 4 && State(daruma.gameObject) == "DarumaBossStateAttackCharge"; i++) Loop.Step(1f / 60f);
			Assert.Equal("DarumaBossStateIdle", State(daruma.gameObject));
			Assert.Equal(-2f, daruma.transform.position.x);
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);	// it ran into the player
		}

		[Fact]
		public void DarumaHopsTowardThePlayerLandsAndIdlesAndFromPhaseOneOnRaisesATower()
		{
			Level();
			DarumaBossEnemy daruma = DarumaOnGroundIn(DarumaBossStates.jump);
			float top = 0f, landedX = 0f;
			for (int i = 0; i < 60 * 4 && State(daruma.gameObject) == "DarumaBossStateAttackJump"; i++)
			{
				Loop.Step(1f / 60f);
				top = Mathf.Max(top, daruma.transform.position.y);
				if (top > 1f && landedX == 0f && daruma.GetComponent<MoverBase>().TouchingGround) landedX = daruma.transform.position.x;
			}
			Assert.Equal("DarumaBossStateIdle", State(daruma.gameObject));
			Assert.InRange(top, 4f, 5f);	// 9 up, falling by 10 a second
			Assert.InRange(landedX, 1f, 2f);	// 2 a second toward the player for its 1.8 s in the air
			Assert.Null(daruma.darumaBossTowerManager._right);

			daruma.darumaBossPhaseManager.NextPhase();	// as its jump-out does: from phase one on, its landings raise a tower
			daruma.GetComponent<MoverBase>().SetPosition(new Vector2(5f, 0.5f));
			daruma.ChangeState(DarumaBossStates.jump);
			for (int i = 0; i < 60 * 4 && State(daruma.gameObject) == "DarumaBossStateAttackJump"; i++) Loop.Step(1f / 60f);
			Assert.NotNull(daruma.darumaBossTowerManager._right);
		}

		[Fact]
		public void DarumaInItsLastPhaseAttacksDropsAMinionAndDiesIntoItsFinale()
		{
			Level();
			DarumaBossEnemy daruma = DarumaOnGroundIn(DarumaBossStates.idle);
			daruma.darumaBossPhaseManager.NextPhase();
			daruma.darumaBossPhaseManager.NextPhase();	// as its two jump-outs do
			daruma.darumaBossSpawner.enabled = false;	// its minion waves done, as when its big boss spawn brings it back
			UnityEngine.Random.InitState(3);	// its idle picks a hop first
			Assert.NotNull(WaitFor<Enemies.Enemy>(60 * 3));	// the hop's landing drops a minion
			daruma.baseStats.health = 1f;	// its last point
			Kick(daruma);
			Assert.False(daruma.fsm.gameObject.activeSelf);
			Assert.True(GameObject.Find("DarumaFinale").activeSelf);
			Assert.False(daruma.darumaBossSpawner.enabled);
			Assert.Equal("Loader", SceneAfter(60 * 5));	// its finale ends the level
			Assert.Equal("4-3", GameInfo.GetNextLevel());	// for the comic before the next
		}

		// ---- Amazona ----

		static void Anchors()
		{
			new GameObject("AnchorLeft").transform.position = new Vector3(-6f, 0.5f, 0f);
			new GameObject("AnchorCenter").transform.position = new Vector3(0f, 0.5f, 0f);
			new GameObject("AnchorRight").transform.position = new Vector3(6f, 0.5f, 0f);
		}

		/// <summary>One of the Amazonas at the right anchor of her arena.</summary>
		static T Amazona<T>(string prefab) where T : Component
		{
			Anchors();
			return Place<T>(prefab, new Vector3(6f, 0.5f, 0f));
		}

		static AmazonaEnemy Amazona() { return Amazona<AmazonaEnemy>("Amazona"); }

		[Fact]
		public void AmazonaIntroThenAttacksInHerCycleTakesHitsAndIsDefeated()
		{
			Level();
			AmazonaEnemy amazona = Amazona();
			Loop.Run(2);
			Assert.Equal("AmazonaStateIntro", State(amazona.gameObject));
			Kick(amazona);
			Assert.Equal(2f, amazona.baseStats.health);	// a point a kick
			Assert.Equal(2f / 3f, (float)PlayerTests.Window("BossMeter").GetValue("BossHealth").GetValue(), 3);	// the HUD's boss meter follows
			Loop.Run(60 + 40, 1f / 60f);
			Assert.Equal("AmazonaStateJumpAttack", State(amazona.gameObject));	// the first of her cycle

			for (int i = 0; i < 60 * 10 && State(amazona.gameObject) != "AmazonaStateIdle"; i++) Loop.Step(1f / 60f);
			Kick(amazona);
			Kick(amazona);
			Assert.Equal("AmazonaStateDefeated", State(amazona.gameObject));
			Assert.True(amazona.Dead);
			amazona.HitByAttack(Hit(1f), null);
			Assert.Equal(0f, amazona.baseStats.health);	// no damage once defeated
		}

		static RAmazonaEnemy RAmazona() { return Amazona<RAmazonaEnemy>("RAmazona"); }

		[Fact]
		public void RAmazonaOpensWithSliceJumpShootAndOnlyFallsOnHardMode()
		{
			Level();
			RAmazonaEnemy amazona = RAmazona();
			Loop.Run(2);
			Kick(amazona);
			Kick(amazona);
			Assert.Equal(1f, amazona.baseStats.health);	// normal mode: she holds at one point
			Loop.Run(60 + 60, 1f / 60f);
			Assert.Equal("RAmazonaStateSliceJumpShoot", State(amazona.gameObject));
			Assert.False(amazona.visitedTeleport);
		}

		[Fact]
		public void RAmazonaOnHardModeHasDoubleHealthAndIsDefeated()
		{
			GameInfo.hardEnemies = true;
			Level();
			RAmazonaEnemy amazona = RAmazona();
			Loop.Run(2);
			Assert.Equal(4f, amazona.baseStats.health);
			for (int i = 0; i < 4; i++) Kick(amazona);
			Assert.Equal("RAmazonaStateDefeated", State(amazona.gameObject));
			Assert.True(amazona.visitedTeleport);
		}

		[Fact]
		public void RAmazonaIdlePicksHerAttacksByHerCycleFacingAcrossTheArena()
		{
			Level();
			UnityEngine.Random.InitState(1);	// one fixed run of her picks
			RAmazonaEnemy amazona = RAmazona();
			var seen = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 60 * 40 && seen.Count < 4; i++)
			{
				Loop.Step(1f / 60f);
				string state = State(amazona.gameObject);
				if (state == "RAmazonaStateIdle" || state == "RAmazonaStateIntro" || (seen.Count > 0 && seen[seen.Count - 1] == state)) continue;
				seen.Add(state);
				Assert.Equal(amazona.destination == amazona.anchorL ? 1 : -1, amazona.GetComponent<LookerBase>().GetLookDirection());	// idle turned her toward the far side
				Assert.False(amazona.allowShot);	// idle cleared the last clip's shot
			}
			Assert.Equal("RAmazonaStateSliceJumpShoot", seen[0]);
			Assert.Contains(seen[1], new[] { "RAmazonaStateSliceCharge", "RAmazonaStateShootJump" });
			Assert.Contains(seen[2], new[] { "RAmazonaStateChargeShoot", "RAmazonaStateJumpCharge" });
			Assert.Equal("RAmazonaStateSliceJumpShoot", seen[3]);	// and round again
		}

		/// <summary>Puts the Amazona into each state in turn, each from where the last ended: it hands back to idle at the anchor
		/// named, stopping at the centre on the way or not; then the check, if any, is given the state and the player's health before it.</summary>
		static void Moves(BossEnemy amazona, Func<GameObject> anchor, string idle, (string, string, bool)[] moves, Action<string, float> check = null)
		{
			foreach (var move in moves)
			{
				amazona.ChangeState(move.Item1);
				float health = PlayerSpawner.Momoko.baseStats.health;
				int atCentre = 0;
				for (int i = 0; i < 60 * 10 && State(amazona.gameObject) == move.Item1; i++)
				{
					Loop.Step(1f / 60f);
					if (Mathf.Abs(amazona.transform.position.x) < 0.05f) atCentre++;
				}
				Assert.Equal(idle, State(amazona.gameObject));
				Assert.Equal(move.Item1 + " to " + move.Item2, move.Item1 + " to " + anchor().name);
				Assert.Equal(anchor().transform.position.x, amazona.transform.position.x);
				Assert.True(move.Item3 == (atCentre > 30), move.Item1 + " at the centre " + atCentre);
				if (check != null) check(move.Item1, health);
			}
		}

		[Fact]
		public void RAmazonaAttacksCarryHerBetweenHerAnchorsAndHandBackToIdle()
		{
			Level();
			UnityEngine.Random.InitState(1);	// her slice jump shoot's even-odds hover comes up
			RAmazonaEnemy amazona = RAmazona();
			Loop.Run(2);
			var moves = new[] {	// from her right anchor on, each from where the last ended: the state, where she ends, whether she stops at the centre on the way
				("RAmazonaStateSliceJumpShoot", "AnchorLeft", false),	// shoots from her jump, hovers, air-dashes across
				("RAmazonaStateChargeShoot", "AnchorLeft", true),	// dashes to the centre, jumps back
				("RAmazonaStateJumpCharge", "AnchorRight", true),	// jumps to the centre, dashes on across
				("RAmazonaStateShootJump", "AnchorLeft", false),	// shoots, then jumps across
				("RAmazonaStateSliceCharge", "AnchorRight", false) };	// slices, then dashes across
			Moves(amazona, () => amazona.destination, "RAmazonaStateIdle", moves, (state, health) => {
				if (state == RAmazonaStates.ShootJump) Assert.Equal(health - 1f, PlayerSpawner.Momoko.baseStats.health);	// her level shot met the player at the centre
			});
		}

		/// <summary>Runs the boss's charge: once she stands on the anchor she heads for, her idle timer is queued, and no more on
		/// the frames she waits there; a quarter second later she is idle.</summary>
		static void OneIdleTimerOnHerAnchor(BossEnemy boss, string charge, Func<GameObject> anchor, string idle)
		{
			Loop.Run(2);
			boss.ChangeState(charge);
			int timers = -1, frames = 0;
			bool away = false;
			for (int i = 0; i < 60 * 10 && State(boss.gameObject) == charge; i++)
			{
				Loop.Step(1f / 60f);
				int now = UnityEngine.Object.FindObjectsOfType<Timer>().Length;
				if (anchor() == null || boss.transform.position.x != anchor().transform.position.x) { timers = -1; frames = 0; away = true; continue; }
				if (!away) continue;	// still where she set out from
				if (timers < 0) timers = now;	// on the anchor she heads for: her idle timer is queued
				Assert.True(now <= timers, "timers " + now + " after " + timers);	// and no more on the frames she waits there
				frames++;
			}
			Assert.Equal(idle, State(boss.gameObject));
			Assert.InRange(frames, 10, 20);	// a quarter second on her anchor
			UnityEngine.Object.Destroy(boss.gameObject);
		}

		[Fact]
		public void EachAmazonaQueuesOneIdleTimerOnceHerChargeBringsHerToHerAnchor()
		{
			Level();
			RAmazonaEnemy rAmazona = RAmazona();
			OneIdleTimerOnHerAnchor(rAmazona, RAmazonaStates.SliceCharge, () => rAmazona.furtherDestination, "RAmazonaStateIdle");
			AmazonaEnemy amazona = Amazona();
			OneIdleTimerOnHerAnchor(amazona, AmazonaStates.SliceCharge, () => amazona.nextAnchor, "AmazonaStateIdle");
			TAmazonaEnemy tAmazona = TAmazona();
			OneIdleTimerOnHerAnchor(tAmazona, TAmazonaStates.TAmazonaStateJumpCharge, () => tAmazona.target, "TAmazonaStateIdle");
		}

		[Fact]
		public void RAmazonaChargeShootFiresThreeShotsTwentyDegreesApartAtThePlayer()
		{
			Level();
			RAmazonaEnemy amazona = RAmazona();
			PlayerSpawner.Momoko.transform.position = new Vector3(-4f, 0f, 0f);	// ahead of her, away from the centre she jumps from
			Loop.Run(2);
			amazona.ChangeState(RAmazonaStates.ChargeShoot);
			Assert.NotNull(WaitFor<Projectile>(60 * 4));	// her dash, skid and jump, and the shot her shoot clip allows
			Assert.True(amazona.transform.position.y > 0.55f);	// from her leap
			Projectile[] shots = UnityEngine.Object.FindObjectsOfType<Projectile>();
			Assert.Equal(3, shots.Length);
			Vector3 from = amazona.swordAnchor.transform.position;
			Vector2 aim = ((Vector2)(PlayerSpawner.Momoko.transform.position + new Vector3(0f, 1.5f, 0f) - from)).normalized;	// 1.5 above the player
			float[] angles = Array.ConvertAll(shots, s => Vector2.Angle(aim, s.GetComponent<Rigidbody2D>().velocity));
			Array.Sort(angles);
			Assert.Equal(new[] { 0f, 20f, 20f }, Array.ConvertAll(angles, a => Mathf.Round(a)));
			Assert.All(shots, s => Assert.Equal(10f, s.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
			Loop.Run(10, 1f / 60f);
			Assert.Equal(from, amazona.swordAnchor.transform.position);	// her jump holds for 0.2 s after the shot
			Loop.Run(60, 1f / 60f);
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);
		}

		/// <summary>The shots of the boss's charge shoot at a player who stands high above her, as on a ledge: her aim is held
		/// 60 degrees off her facing, up toward him, not down away from him.</summary>
		static void ShotsClampUpToAPlayerHighAbove(BossEnemy boss, string chargeShoot, float above, params float[] angles)
		{
			Loop.Run(2);
			boss.ChangeState(chargeShoot);
			Projectile[] shots = new Projectile[0];
			for (int i = 0; i < 60 * 4 && shots.Length == 0; i++)
			{
				PlayerSpawner.Momoko.transform.position = boss.transform.position + new Vector3(-0.5f, above, 0f);
				Loop.Step(1f / 60f);
				shots = UnityEngine.Object.FindObjectsOfType<Projectile>();
			}
			Vector2 facing = boss.GetComponent<LookerBase>().IsLookingLeft() ? new Vector2(-1f, 0f) : new Vector2(1f, 0f);
			float[] seen = Array.ConvertAll(shots, s => Mathf.Round(Vector2.Angle(facing, s.GetComponent<Rigidbody2D>().velocity)));
			Array.Sort(seen);
			Assert.Equal(angles, seen);
			Assert.All(shots, s => Assert.True(s.GetComponent<Rigidbody2D>().velocity.y > 0f));
			foreach (Projectile shot in shots) UnityEngine.Object.Destroy(shot.gameObject);
			UnityEngine.Object.Destroy(boss.gameObject);
		}

		[Fact]
		public void EachAmazonasChargeShootAtAPlayerHighAboveHerClampsToTheUpperEdgeOfHerCone()
		{
			Level();
			ShotsClampUpToAPlayerHighAbove(RAmazona(), RAmazonaStates.ChargeShoot, 4f, 40f, 60f, 80f);
			ShotsClampUpToAPlayerHighAbove(Amazona(), AmazonaStates.ChargeShoot, 8f, 60f);
			ShotsClampUpToAPlayerHighAbove(TAmazona(), TAmazonaStates.TAmazonaStateChargeShoot, 4f, 40f, 60f, 80f);
		}

		[Fact]
		public void RAmazonaSwordSwipeSendsASliceAlongTheGroundIntoThePlayer()
		{
			Level();
			RAmazonaEnemy amazona = RAmazona();
			Loop.Run(2);
			amazona.ChangeState(RAmazonaStates.SliceCharge);
			var slice = WaitFor<AmazonaSlice>(60);	// her slice clip's swipe sends it
			Assert.NotNull(slice);
			Assert.Equal(new Vector2(-4f, 0f), slice.GetComponent<Rigidbody2D>().velocity);	// the way she faces, at the right anchor
			Assert.True(slice.mirror);
			Loop.Run(60 + 30, 1f / 60f);
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);
		}

		static TAmazonaEnemy TAmazona() { return Amazona<TAmazonaEnemy>("TAmazona"); }

		[Fact]
		public void TAmazonaIsShieldedUntilAPoseDuringHerLaughStunsHer()
		{
			PlayerController player = Level();
			TAmazonaEnemy amazona = TAmazona();
			Loop.Run(60 * 2 + 20, 1f / 60f);
			Assert.Equal("TAmazonaStateSliceJump", State(amazona.gameObject));
			for (int i = 0; i < 60 * 10 && State(amazona.gameObject) != "TAmazonaStateIdle"; i++) Loop.Step(1f / 60f);
			Kick(amazona);
			Assert.Equal(3f, amazona.baseStats.health);	// the shield takes it

			amazona.ChangeState(TAmazonaStates.TAmazonaStateLaugh);
			Loop.Run(30, 1f / 60f);
			player.Pose();
			Loop.Run(2);
			Assert.Equal("TAmazonaStateStunned", State(amazona.gameObject));
			Loop.Run(60, 1f / 60f);	// the player's pose
			Kick(amazona);
			Assert.Equal(2f, amazona.baseStats.health);
			Loop.Run(60 * 5 + 10 - 100, 1f / 60f);
			Assert.True(amazona.IsShieldActive());
			Assert.Equal("TAmazonaStateIdle", State(amazona.gameObject));
		}


		[Fact]
		public void TAmazonaGroundStabChargeScreenAndSliceJumpHellEachHandBackToIdle()
		{
			Level();
			TAmazonaEnemy amazona = TAmazona();
			Loop.Run(60 * 2 + 20, 1f / 60f);
			foreach (string attack in new[] { TAmazonaStates.TAmazonaStateGroundStab, TAmazonaStates.TAmazonaStateChargeScreen, TAmazonaStates.TAmazonaStateSliceJumpHell })
			{
				amazona.ChangeState(attack);
				Loop.Run(2);
				Assert.Equal(attack, State(amazona.gameObject));
				for (int i = 0; i < 60 * 15 && State(amazona.gameObject) != "TAmazonaStateIdle"; i++) Loop.Step(1f / 60f);
				Assert.Equal("TAmazonaStateIdle", State(amazona.gameObject));
			}
		}

		[Fact]
		public void TAmazonaStandShootStreamsShotsAtThePlayerAndItAndHerOtherJumpsHandBackToIdle()
		{
			PlayerController player = Level();
			TAmazonaEnemy amazona = TAmazona();
			Loop.Run(60 * 2 + 20, 1f / 60f);
			// no file picks the stand shoot (the idle's attack cycle has no slot for it): entered by its name
			foreach (string attack in new[] { TAmazonaStates.TAmazonaStateStandShoot, TAmazonaStates.TAmazonaStateShootJump, TAmazonaStates.TAmazonaStateJumpCharge, TAmazonaStates.TAmazonaStateSliceJump })
			{
				amazona.ChangeState(attack);
				Loop.Run(30, 1f / 60f);
				Assert.Equal(attack, State(amazona.gameObject));
				if (attack == TAmazonaStates.TAmazonaStateStandShoot)
				{
					Loop.Run(60, 1f / 60f);
					Assert.Equal(9f, player.baseStats.health);	// her stream reached the player
				}
				for (int i = 0; i < 60 * 15 && State(amazona.gameObject) != "TAmazonaStateIdle"; i++) Loop.Step(1f / 60f);
				Assert.Equal("TAmazonaStateIdle", State(amazona.gameObject));
			}
		}

		[Fact]
		public void TAmazonaPhaseTwoDropsHerShieldForGoodAndHerLaughLeadsToHerSubBossAndLongerCycle()
		{
			Level();
			TAmazonaEnemy amazona = TAmazona();
			Loop.Run(2);
			amazona.SetPhase2();	// no game file calls it
			Assert.False(amazona.IsShieldActive());
			amazona.HitByAttack(Hit(1f), null);
			Assert.Equal(2f, amazona.baseStats.health);	// unshielded, a hit tells
			var seen = Picks(amazona.gameObject, "TAmazonaStateIdle", "TAmazonaStateSliceJumpHell");
			Assert.Equal(new[] { "TAmazonaStateIntro", "TAmazonaStateSliceJump", seen[2], "TAmazonaStateGroundStab", "TAmazonaStateLaugh",
				"TAmazonaStateSubBoss", "TAmazonaStateChargeScreen", "TAmazonaStateSliceJumpHell" }, seen);
			Assert.Contains(seen[2], new[] { "TAmazonaStateShootJump", "TAmazonaStateJumpCharge" });
			Assert.False(amazona.IsShieldActive());	// for good: no pose stuns her in this phase's laugh
		}

		[Fact]
		public void TAmazonaOnHardModeIsDefeatedAndClosesHerMeter()
		{
			GameInfo.hardEnemies = true;	// only then can she fall
			Level();
			TAmazonaEnemy amazona = TAmazona();
			Loop.Run(2);
			amazona.SetPhase2();	// unshielded
			amazona.baseStats.health = 1f;	// her last point
			Kick(amazona);
			Assert.Equal("TAmazonaStateDefeated", State(amazona.gameObject));
			Assert.True(PlayerTests.Window("BossMeter").isOpen);
			Loop.Run(60 * 6, 1f / 60f);	// her reaction and hurt idle, 5.5 s
			Assert.False(PlayerTests.Window("BossMeter").isOpen);
		}

		[Fact]
		public void TAmazonaSubBossHidesHerAndBringsInHerEarlierBossesInTurn()
		{
			Level();
			TAmazonaEnemy amazona = TAmazona();
			DarumaManager();	// the Daruma she brings in finds its fight's manager
			float[] lasts = amazona.GetComponent<TAmazonaStateSubBoss>().subBossDurations;
			Loop.Run(60 * 2 + 20, 1f / 60f);
			GameObject sprite = amazona.transform.Find("Sprite").gameObject;
			Vector3 at = amazona.transform.position;

			amazona.ChangeState(TAmazonaStates.TAmazonaStateSubBoss);
			Assert.False(sprite.activeSelf);
			RAmazonaEnemy[] twins = UnityEngine.Object.FindObjectsOfType<RAmazonaEnemy>();
			Assert.Equal(2, twins.Length);
			Assert.Equal(new[] { -6f, 6f }, new[] { twins[0].transform.position.x, twins[1].transform.position.x });	// at the side anchors
			Assert.Equal(1000f, twins[1].baseStats.health);
			Loop.Run((int)(60 * lasts[0]) + 5, 1f / 60f);
			Assert.Equal("TAmazonaStateIdle", State(amazona.gameObject));
			Assert.True(sprite.activeSelf);
			Assert.Equal(at, amazona.transform.position);	// back where she vanished
			Assert.True(twins[0] == null && twins[1] == null);

			amazona.ChangeState(TAmazonaStates.TAmazonaStateSubBoss);
			TiranoEnemy tirano = UnityEngine.Object.FindObjectOfType<TiranoEnemy>();
			Assert.Equal("TiranoStateChomp", State(tirano.gameObject));
			Assert.Equal(240f, tirano.baseStats.health);
			Loop.Run((int)(60 * lasts[1]) + 5, 1f / 60f);
			Assert.Equal("TAmazonaStateIdle", State(amazona.gameObject));
			Assert.True(tirano == null);

			amazona.ChangeState(TAmazonaStates.TAmazonaStateSubBoss);
			DarumaBossEnemy daruma = UnityEngine.Object.FindObjectOfType<DarumaBossEnemy>();
			Assert.Equal("DarumaBossStateIntro", State(daruma.gameObject));
			Assert.Equal(6.7f, daruma.transform.position.y, 3);	// dropping in from 6.2 above the centre anchor
			Loop.Run((int)(60 * lasts[2]) + 5, 1f / 60f);
			Assert.Equal("TAmazonaStateIdle", State(amazona.gameObject));
			Assert.True(daruma == null);
		}

		[Fact]
		public void TAmazonaSwordSlamSendsSparksThatHurtThePlayerAndDropPickupsWhenHit()
		{
			PlayerController player = Level();
			TAmazonaEnemy amazona = TAmazona();
			Loop.Run(2);
			for (int i = 0; i < 60 * 3 && State(amazona.gameObject) != "TAmazonaStateIdle"; i++) Loop.Step(1f / 60f);	// past her intro
			player.transform.position = new Vector3(-4f, 0f, 0f);
			amazona.ChangeState(TAmazonaStates.TAmazonaStateGroundStab);	// her ground stab: its sparks go out from the slam her stab clip plays
			Assert.NotNull(WaitFor<TAmazonaSpark>(60 * 5));
			TAmazonaSpark[] sparks = UnityEngine.Object.FindObjectsOfType<TAmazonaSpark>();
			Assert.Equal(2, sparks.Length);
			int r = sparks[0].GetComponent<Rigidbody2D>().velocity.x > 0f ? 0 : 1;
			TAmazonaSpark right = sparks[r], left = sparks[1 - r];
			float x = right.transform.position.x;
			Loop.Run(40, 1f / 60f);
			Assert.InRange(right.transform.position.x - x, 5f, 5.5f);	// 8 a second
			Assert.True(left == null);
			Assert.Equal(9f, player.baseStats.health);	// the left one ran into the player
			right.HitByAttack(Hit(1f), null);
			Loop.Step();
			Assert.True(right == null);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PickupBase>());
		}

		[Fact]
		public void NatsuhikoPhotographsAPoseTheStageCameraTurnsToHimAndHisFlashWhitensTheScreen()
		{
			PlayerController player = Level();
			TAmazona();
			var akiho = Place<TAamazonaNatsuhiko>("Natsuhiko", new Vector3(-8f, 0.5f, 0f));
			var view = new GameObject("Stage Camera");
			view.AddComponent<Camera>();
			view.AddComponent<StageCamera>();	// a boss level's
			Loop.Run(60 * 2, 1f / 60f);
			Assert.False(akiho.busy);

			player.Pose();
			Loop.Run(2);
			Assert.True(akiho.busy && akiho.busy);
			Loop.Run(60, 1f / 60f);
			Assert.Equal(-7.75f, view.transform.position.x, 3);	// on him
			Assert.Null(UnityEngine.Object.FindObjectOfType<ScreenFader>());
			ScreenFader fader = WaitFor<ScreenFader>(60);	// his camera clip's flash
			Assert.Equal(Color.white, fader.color);
			Loop.Run(30, 1f / 60f);
			Assert.True(akiho.busy);
			Loop.Run(40, 1f / 60f);
			Assert.False(akiho.busy);
		}

		// ---- Projectiles ----

		/// <summary>A turret at (5, 1) with its muzzle and a pattern spawner of its own settings.</summary>
		static ProjectilePatternSpawner Turret(out GameObject muzzle)
		{
			var turret = new GameObject("Turret");
			turret.transform.position = new Vector3(5f, 1f, 0f);
			muzzle = Child(turret, "Muzzle");
			return turret.AddComponent<ProjectilePatternSpawner>();
		}

		[Fact]
		public void PatternSpawnerFiresAShotThatHitsThePlayer()
		{
			PlayerController player = Level();
			var spawner = Turret(out GameObject muzzle);
			muzzle.transform.rotation = Quaternion.Euler(0f, 0f, 90f);	// up points left, at the player
			spawner.isAttacking = false;
			spawner.spawnPattern = new[] { new ProjectilePatternSpawner.ProjectilePattern {
				spawners = new[] { new ProjectilePatternSpawner.ProjectileSpawner {
					projectile = Resources.Load<GameObject>("Prefabs/Enemies/Projectile"), transform = muzzle.transform } } } };
			Loop.Step();

			spawner.Attack();
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Projectile shot = UnityEngine.Object.FindObjectOfType<Projectile>();
			Assert.NotNull(shot);
			Loop.Run(20, 1f / 60f);
			Assert.True(shot.transform.position.x < 4.5f);
			Loop.Run(60, 1f / 60f);
			Assert.Equal(9f, player.baseStats.health);
			Assert.True(shot == null);

			muzzle.transform.rotation = Quaternion.Euler(0f, 0f, -90f);	// away from the player
			spawner.Attack();
			shot = UnityEngine.Object.FindObjectOfType<Projectile>();
			Loop.Run(60, 1f / 60f);
			Assert.False(shot == null);
			Loop.Run(60 * 3, 1f / 60f);
			Assert.True(shot == null);	// gone offscreen
		}

		/// <summary>A pattern that fires the projectile prefab from the muzzle.</summary>
		static ProjectilePatternSpawner.ProjectilePattern Pattern(GameObject muzzle, float patternTime = 0f, bool additive = false,
			ProjectilePatternSpawner.ProjectilePattern.PatternBehavior behavior = ProjectilePatternSpawner.ProjectilePattern.PatternBehavior.Stationary)
		{
			return new ProjectilePatternSpawner.ProjectilePattern { patternTime = patternTime, delay = 0.25f, additive = additive, behavior = behavior,
				spawners = new[] { new ProjectilePatternSpawner.ProjectileSpawner {
					projectile = Resources.Load<GameObject>("Prefabs/Enemies/Projectile"), transform = muzzle.transform } } };
		}

		/// <summary>Runs the frames, adding every shot that comes up meanwhile to the set.</summary>
		static void RunCounting(System.Collections.Generic.HashSet<Projectile> shots, int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Loop.Step(1f / 60f);
				shots.UnionWith(UnityEngine.Object.FindObjectsOfType<Projectile>());
			}
		}

		[Fact]
		public void PatternSpawnerWaitsForItsAttackAimsAtThePlayerStopsWhenSuspendedAndChainsAdditivePatternsOnce()
		{
			Level();
			var spawner = Turret(out GameObject muzzle);	// its own settings: attacking, no auto-run
			spawner.spawnPattern = new[] { Pattern(muzzle, 1f, false, ProjectilePatternSpawner.ProjectilePattern.PatternBehavior.Target) };
			var shots = new System.Collections.Generic.HashSet<Projectile>();
			RunCounting(shots, 30);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Empty(shots);	// nothing until its Attack acquires a target

			spawner.Attack();
			RunCounting(shots, 20);	// volleys at 0 and 0.25 s
			Assert.Equal(2, shots.Count);
			Assert.All(UnityEngine.Object.FindObjectsOfType<Projectile>(), s => Assert.True(s.GetComponent<Rigidbody2D>().velocity.x < 0f));	// at the player
			spawner.SuspendPattern();
			RunCounting(shots, 60);
			Assert.Equal(2, shots.Count);	// no volley once suspended
			spawner.Attack();
			RunCounting(shots, 70);
			Assert.Equal(6, shots.Count);	// the four volleys of one pattern, no second pattern beside it

			spawner.spawnPattern = new[] { Pattern(muzzle, 0f, true), Pattern(Child(spawner.gameObject, "Second"), 0f, true) };
			spawner.Attack();
			RunCounting(shots, 5);
			Assert.Equal(6 + 2, shots.Count);	// each additive pattern once, side by side
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
		}

		[Fact]
		public void PatternSpawnerOnAutoRunWithNoCooldownStartsItsNextPatternAtOnce()
		{
			Level();
			var spawner = Turret(out GameObject muzzle);	// its muzzle up, away from the player
			spawner.autoRun = true;
			spawner.spawnPattern = new[] { Pattern(muzzle, 0.5f) };
			var shots = new System.Collections.Generic.HashSet<Projectile>();
			RunCounting(shots, 65);
			Assert.Equal(5, shots.Count);	// volleys at 0 and 0.25 s, and the pattern again from 0.5 s on
		}

		// ---- Enemies, hazards and towers: the prefabs of Resources/Prefabs/Enemies, placed as a scene places them ----

		static T Place<T>(string prefab, Vector3 at) where T : Component
		{
			var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/" + prefab), at, Quaternion.identity);
			return go.GetComponent<T>();
		}

		/// <summary>The level's path, traced along its floor, as the walking and hopping enemies need.</summary>
		static void Path() { LevelInfo.instance.pathData = LevelInfo.instance.gameObject.AddComponent<EnemyPath>(); }

		/// <summary>The player walks up to the foe and kicks it (ducking for a low kick) until it is gone or has had the most kicks; the kicks it took.</summary>
		/// <param name="dropped">whether a pickup came up meanwhile (the player, standing by, may pick it up at once)</param>
		static int KickDown(PlayerController player, Component foe, out bool dropped, bool low = false, int most = 40)
		{
			int kicks = 0;
			dropped = false;
			for (int i = 0; i < 200 && kicks < most && foe != null; i++)
			{
				float dx = foe.transform.position.x - player.transform.position.x;
				if (Mathf.Abs(dx) > 1.2f || player.LookerBase.GetLookDirection() != Math.Sign(dx))
				{
					Press(dx < 0f ? KeyCode.LeftArrow : KeyCode.RightArrow, Mathf.Abs(dx) > 1.2f ? 5 : 1);
					continue;
				}
				if (low) Input.SetKey(KeyCode.DownArrow, true);
				Press(KeyCode.Z);
				Input.SetKey(KeyCode.DownArrow, false);
				kicks++;
				for (int f = 0; f < 30; f++)
				{
					Loop.Step(1f / 60f);
					dropped |= UnityEngine.Object.FindObjectOfType<PickupBase>() != null;
				}
			}
			return kicks;
		}

		[Theory]
		[InlineData("Foe", 3f, 1.5f)]
		[InlineData("DarumaMinion", 3f, 0f)]
		[InlineData("GoldDaruma", 3f, 0f)]
		[InlineData("Suika", 3f, 0f)]
		[InlineData("CrabMan", 2f, 0f)]
		[InlineData("KyuketsuMozu", 4f, 3f)]
		[InlineData("CycloneBot", 4f, 0f)]
		[InlineData("WarudemonModoki", 3f, 0f)]
		public void EnemyHurtsThePlayerByItsOwnAttackAndFallsToKicksDroppingPickups(string prefab, float x, float y)
		{
			PlayerController player = Level();
			Path();
			Enemies.Enemy foe = null;
			for (int i = 0; i < 20 && foe == null; i++)
			{
				foe = Place<Enemies.Enemy>(prefab, new Vector3(x, y, 0f));
				Loop.Step(1f / 60f);	// a gold daruma appears only by its chance
			}
			for (int i = 0; i < 60 * 6 && player.baseStats.health == 10f; i++) Loop.Step(1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.True(player.baseStats.health < 10f, prefab + " never hurt the player");
			Loop.Run(60, 1f / 60f);	// the player gets up
			bool dropped;
			int kicks = KickDown(player, foe, out dropped);
			Assert.True(foe == null, prefab + " still stands after " + kicks + " kicks");
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.True(dropped);
		}

		[Fact]
		public void LaserGateSwitchesOnAndOffAtItsTimerFramesAndItsBeamHurtsThePlayerWhoWalksIntoIt()
		{
			PlayerController player = Level();
			var gate = Place<LaserGate>("LaserGate", new Vector3(1.5f, 0.5f, 0f));
			Loop.Run(2);
			Assert.True(gate.on && gate.enabled);	// on from its timer's first frame
			Assert.True(gate.laser.enabled && gate.beamSprite.enabled);
			Assert.Equal(1000.5f, gate.dest.position.y, 3);	// the beam runs up its length: nothing above stops it
			Assert.Equal(gate.beamWidth, ((BoxCollider2D)gate.laser).size.x, 3);	// each beam collider as wide as its own beam
			Assert.Equal(gate.beamHotWidth, ((BoxCollider2D)gate.laserHot).size.x, 3);
			Assert.Equal("On", gate.GetComponent<Animator>().currentState);
			Loop.Run(65, 1f / 60f);	// its timer's frame 2, half a second a frame
			Assert.False(gate.on);
			Assert.False(gate.laser.enabled);
			Assert.Equal("Off", gate.GetComponent<Animator>().currentState);
			Loop.Run(60 * 2, 1f / 60f);	// frame 6: on again

			Press(KeyCode.RightArrow, 60);
			Loop.Run(5, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Equal(9f, player.baseStats.health);
		}

		[Fact]
		public void HoverEnemyFliesItsRouteReelsFromAHitAndDiesDroppingPickups()
		{
			Level();
			var foe = Place<Enemies.Enemy>("Foe", new Vector3(4f, 2f, 0f));
			Loop.Run(60, 1f / 60f);
			Assert.InRange(foe.transform.position.x, 5f, 6f);	// its first leg runs right, to 2 past its start
			Loop.Run(60 * 3, 1f / 60f);
			Assert.InRange(foe.transform.position.x, 2f, 5f);	// and back

			foe.HitByAttack(Hit(1f), null);
			Assert.Equal(1f, foe.baseStats.health);
			Assert.Equal("Enemies.EnemyHit", foe.currentState);
			foe.HitByAttack(Hit(1f), null);
			Loop.Step();
			Assert.True(foe == null);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PickupBase>());
		}

		[Fact]
		public void SpawnerBringsItsEnemyInAndKillAllEnemiesClearsIt()
		{
			Level();
			var go = new GameObject("Spawner");
			go.transform.position = new Vector3(3f, 2f, 0f);
			var spawner = go.AddComponent<Enemies.EnemySpawner>();
			spawner.enemy = Resources.Load<GameObject>("Prefabs/Enemies/Foe");
			spawner.motion = new Vector3(-2f, 0f, 0f);
			Loop.Run(5, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.True(spawner == null);	// it spawns once, then goes
			Enemies.Enemy foe = UnityEngine.Object.FindObjectOfType<Enemies.Enemy>();
			Assert.NotNull(foe);
			Assert.Equal(new Vector3(1f, 2f, 0f), foe.controlPoint);

			var killAll = new Enemies.KillAllEnemies();
			killAll.StartEvent();
			Assert.True(killAll.IsFinished);	// it reports its end, so a script waiting on it goes on
			Loop.Step();
			Assert.True(foe == null);
		}

		[Fact]
		public void BattleSpawnerSendsTheNextFoeOnlyOnceThePlayerHasBeatenTheLast()
		{
			PlayerController player = Level();
			Path();
			var go = new GameObject("Battle");
			go.SetActive(false);
			var battle = go.AddComponent<BattleSpawner>();
			battle.firstSpawn = 1f;
			battle.waveTime = 1f;
			battle.waitForDeath = true;
			battle.pointOne = Child(go, "One").transform;
			battle.pointTwo = Child(go, "Two").transform;
			battle.pointTwo.position = new Vector3(4f, 0f, 0f);
			battle.entryAngles = new[] { new Vector2(-1f, 0f) };
			battle.enemies = new[] { new BattleSpawner.SpawnChance { enemy = Resources.Load<GameObject>("Prefabs/Enemies/DarumaMinion") } };
			go.SetActive(true);

			Loop.Run(30, 1f / 60f);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Enemies.Enemy>());
			Loop.Run(40, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Enemies.Enemy[] foes = UnityEngine.Object.FindObjectsOfType<Enemies.Enemy>();
			Assert.Single(foes);
			Loop.Run(60 * 3, 1f / 60f);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Enemies.Enemy>());	// waits for its death
			bool dropped;
			KickDown(player, foes[0], out dropped);
			Assert.True(foes[0] == null);
			Loop.Run(70, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Enemies.Enemy>());
		}

		[Fact]
		public void SpikeBallBurstsOnTouchAndItsBlastHurtsThePlayer()
		{
			PlayerController player = Level();
			var ball = Place<SpikeBallEnemy>("SpikeBallEnemy", new Vector3(3.5f, 1f, 0f));
			Loop.Run(2);
			Press(KeyCode.RightArrow, 60);
			Loop.Run(5, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.True(ball == null);
			Assert.Equal(9f, player.baseStats.health);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PickupBase>());
		}

		[Fact]
		public void CrabManBlocksALowKickAndRipostesThenTakesAHighKickAndSwitchesGuard()
		{
			PlayerController player = Level();
			Path();
			var crab = Place<Enemies.CrabMan>("CrabMan", new Vector3(1.2f, 0f, 0f));
			Loop.Run(62, 1f / 60f);	// it pinches the player at once; he gets up, its reach stays disarmed for two seconds
			bool dropped;
			KickDown(player, crab, out dropped, true, 1);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Equal(2f, crab.baseStats.health);	// its low guard blocked
			Assert.Equal("Pinch", crab.CurrentAttack.attackName);	// its riposte

			Loop.Run(60, 1f / 60f);
			KickDown(player, crab, out dropped, false, 1);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Equal(1f, crab.baseStats.health);
			Assert.True(crab.GetComponentInChildren<Animator>().GetBool("High"));	// guards high next
		}

		[Fact]
		public void GoldDarumaAppearsOnlyByItsChance()
		{
			Level();
			Path();
			UnityEngine.Random.InitState(5);
			for (int i = 0; i < 30; i++) Place<GoldDaruma>("GoldDaruma", new Vector3(3f + i, 0f, 0f));
			Loop.Step();
			Assert.InRange(UnityEngine.Object.FindObjectsOfType<GoldDaruma>().Length, 4, 17);	// about a third of them
		}

		[Fact]
		public void WarudemonModokiComesThroughItsPortalAndDissolvesInItsDeathPose()
		{
			Level();
			Path();
			var modoki = Place<WarudemonModoki>("WarudemonModoki", new Vector3(3f, -1f, 0f));	// below the floor: it comes up through it
			Loop.Run(2);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			var portal = UnityEngine.Object.FindObjectOfType<ModokiPortal>();
			Assert.Equal(0f, modoki.transform.position.y);	// set on the path
			Assert.True(portal.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("floating"));	// set on the floor, its body's centre is above it
			Assert.False(modoki.gameObject.activeSelf);	// hidden until the portal opens
			Loop.Run(65, 1f / 60f);
			Assert.True(modoki.gameObject.activeSelf);
			Loop.Run(60, 1f / 60f);	// it rests half a second, then hops moveSpeed to the left, up out of the floor
			Assert.InRange(modoki.transform.position.x, 1.5f, 2.5f);
			Assert.True(modoki.transform.position.y > 0.5f);
			Loop.Run(70, 1f / 60f);
			Assert.Equal(1f, modoki.transform.position.x, 3);	// landed on the path
			Assert.Equal(0f, modoki.transform.position.y, 3);

			modoki.Kill();
			Loop.Run(20, 1f / 60f);
			var corpse = UnityEngine.Object.FindObjectOfType<ModokiDissolveController>();
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.True(corpse.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("GetHit"));	// killed on the ground
		}

		[Fact]
		public void SuikaTurnsBackAfterEveryLanding()
		{
			Level();
			Path();
			var suika = Place<Enemies.Suika>("Suika", new Vector3(6f, 0f, 0f));
			Loop.Run(76, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.InRange(suika.transform.position.x, 4f, 4.5f);	// one hop of moveSpeed left, landed
			Assert.Equal(2f, suika.moveSpeed);	// and turned back
			Loop.Run(70, 1f / 60f);
			Assert.InRange(suika.transform.position.x, 5.7f, 6f);
		}

		[Fact]
		public void CycloneBotReAimsAtThePlayerEveryHalfSecondAndShootsAtHim()
		{
			PlayerController player = Level();
			var bot = Place<Enemies.CycloneBot>("CycloneBot", new Vector3(4f, 0f, 0f));
			var anim = bot.GetComponentInChildren<Animator>();
			Loop.Run(10, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.False(anim.GetBool("Homing"));
			Loop.Run(10, 1f / 60f);	// its rush state runs its aim as well as its move, twice a step
			Assert.True(anim.GetBool("Homing"));
			Assert.Equal(-2, anim.GetInteger("Horizontal"));	// the player is level with it
			Assert.Equal(-1, bot.LookerBase.GetLookDirection());	// to its left
			Loop.Run(60 * 3, 1f / 60f);	// its first shot went the way it faced before it aimed; the next goes at the player
			Assert.Equal(9f, player.baseStats.health);
		}

		[Fact]
		public void CycloneBotAtPointBlankHurtsThePlayerWithAShotThatComesOutInsideHim()
		{
			PlayerController player = Level();
			Place<Enemies.CycloneBot>("CycloneBot", new Vector3(-0.8f, 0f, 0f));	// its fire point on the player
			for (int i = 0; i < 60 * 3 && player.baseStats.health == 10f; i++) Loop.Step(1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Equal(9f, player.baseStats.health);
		}

		[Fact]
		public void KyuketsuMozuSlowsAlongItsCurveAsItSwoopsAtThePlayer()
		{
			Level();
			var mozu = Place<Enemies.KyuketsuMozu>("KyuketsuMozu", new Vector3(4f, 3f, 0f));
			Loop.Run(20, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.InRange(mozu.moveSpeed, 1f, 3.9f);
			Assert.True(mozu.transform.position.x < 4f);	// swooping toward the player
			Assert.Equal(-1, mozu.LookerBase.GetLookDirection());
		}

		[Fact]
		public void DarumaManagerSendsItsMinionsThenBringsTheBossIn()
		{
			Level();
			GameObject manager = DarumaManager();
			manager.GetComponent<DarumaBossSpawner>().enabled = true;	// the fight from its start
			var big = manager.GetComponent<DarumaBigBossSpawn>();
			int beaten = 0;
			for (int i = 0; i < 60 * 60 && !big.enabled; i++)
			{
				Loop.Step(1f / 60f);
				Enemies.Enemy[] minions = UnityEngine.Object.FindObjectsOfType<Enemies.Enemy>();
				Assert.True(minions.Length <= 1, minions.Length + " at once");
				if (minions.Length == 1 && minions[0].m_motionType == Enemies.Enemy.MotionType.Jumper)	// hopping after its entry
				{
					minions[0].HitByAttack(Hit(5f), null);
					beaten++;
				}
			}
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Equal(3, beaten);	// its first phase's minions, one at a time
			DarumaBossEnemy daruma = UnityEngine.Object.FindObjectOfType<DarumaBossEnemy>();
			Assert.Equal(new Vector3(7f, 11f, 0f), daruma.transform.position);	// the boss comes in above the arena
			Assert.Equal("HoopPassThrough", daruma.transform.Find("sprite/BaseCollider").tag);
			for (int i = 0; i < 60 * 6 && !daruma.GetComponent<MoverBase>().TouchingGround; i++) Loop.Step(1f / 60f);
			Assert.Equal(0.5f, daruma.transform.position.y, 2);	// and drops in onto the floor
			Assert.Equal("DarumaBossStateIntro", State(daruma.gameObject));
		}

		[Fact]
		public void CrystalTowerRisesAsThePlayerComesShootsShardsAndFallsToKicks()
		{
			PlayerController player = Level();
			Path();
			UnityEngine.Random.InitState(3);
			var tower = Place<CT_Entity>("CrystalTower", new Vector3(6f, 0f, 0f));
			Loop.Run(2);
			Assert.Equal(-7f, tower.transform.position.y);	// hidden below its spot
			Press(KeyCode.RightArrow, 30);	// into its reach
			Loop.Run(60 * 4, 1f / 60f);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.Equal(0f, tower.transform.position.y);	// risen
			bool shot = false;
			player.transform.position = Vector3.zero;	// where its shards come down
			for (int i = 0; i < 60 * 30 && player.baseStats.health == 10f; i++)
			{
				Loop.Step(1f / 60f);
				shot |= UnityEngine.Object.FindObjectOfType<CTP_Projectile>() != null;
			}
			Assert.True(shot);
			Assert.True(player.baseStats.health < 10f);	// a shard fell on the player
			Loop.Run(60, 1f / 60f);
			bool dropped;
			KickDown(player, tower, out dropped);
			Assert.True(tower == null);
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
		}
		[Fact]
		public void DarumaTowerManagerRaisesOneTowerOppositeThePlayer()
		{
			Level();
			var manager = DarumaManager().GetComponent<DarumaBossTowerManager>();
			Loop.Step();
			manager.StartTower();
			manager.StartTower();
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			Assert.NotNull(manager._right);
			Assert.Null(manager._left);	// the player stands left of the middle
			Assert.InRange(manager._right.transform.position.x, 11f, 14.75f);
			var tower = manager._right.GetComponent<CT_Entity>();
			Assert.Equal(45f, tower.baseStats.health);
			Assert.True(tower.collision.knockdown);
		}

		[Fact]
		public void AmazonaIdlePicksHerNextAttacksByHerCycle()
		{
			Level();
			UnityEngine.Random.InitState(1);	// one fixed run of her picks
			AmazonaEnemy amazona = Amazona();
			var seen = Picks(amazona.gameObject, "AmazonaStateIdle", null, 60 * 20);
			Assert.True(seen.Count >= 5, string.Join(" ", seen));	// each attack ran out and handed back to her idle
			Assert.Equal("AmazonaStateJumpAttack", seen[1]);
			Assert.Contains(seen[2], new[] { "AmazonaStateSliceCharge", "AmazonaStateShootJump" });
			Assert.Contains(seen[3], new[] { "AmazonaStateChargeShoot", "AmazonaStateJumpCharge" });
			Assert.Equal("AmazonaStateJumpAttack", seen[4]);	// and round again
		}

		[Fact]
		public void AmazonaShootsAtThePlayerWhenHerJumpClipAllowsTheShot()
		{
			Level();
			AmazonaEnemy amazona = Amazona();
			Loop.Run(60 * 2 + 50, 1f / 60f);
			Assert.Equal("AmazonaStateJumpAttack", State(amazona.gameObject));
			var shot = WaitFor<Projectile>(60);	// the shot her jump's shoot clip allows
			Assert.NotNull(shot);
			Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < 0f);	// toward the player
			float x = shot.transform.position.x;
			Loop.Run(10, 1f / 60f);
			Assert.True(shot.transform.position.x < x - 0.5f);	// her velocity carries it: the shot's mover does not steer it
			Loop.Run(60, 1f / 60f);
			Assert.True(shot == null);
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);
		}

		[Fact]
		public void AmazonaAttacksCarryHerBetweenHerAnchorsAndHandBackToIdle()
		{
			Level();
			AmazonaEnemy amazona = Amazona();
			Loop.Run(2);
			var moves = new[] {	// from her right anchor on, each from where the last ended: the state, where she ends, whether she stops at the centre on the way
				("AmazonaStateShootJump", "AnchorLeft", false),	// shoots, then jumps across
				("AmazonaStateChargeShoot", "AnchorLeft", true),	// dashes to the centre, jumps back
				("AmazonaStateJumpCharge", "AnchorRight", true),	// jumps to the centre, dashes on across
				("AmazonaStateSliceCharge", "AnchorLeft", false) };	// slices, then dashes across
			Moves(amazona, () => amazona.currentAnchor, "AmazonaStateIdle", moves);
		}

		[Fact]
		public void AmazonaChargeShootFiresFromHerJumpBackAtThePlayer()
		{
			Level();
			AmazonaEnemy amazona = Amazona();
			PlayerSpawner.Momoko.transform.position = new Vector3(-4f, 0f, 0f);	// ahead of her, away from the centre she jumps from
			Loop.Run(2);
			amazona.ChangeState(AmazonaStates.ChargeShoot);
			Projectile shot = WaitFor<Projectile>(60 * 4);	// her dash, skid and jump, and the shot her shoot clip allows
			Assert.True(amazona.transform.position.y > 0.55f);	// from her leap
			Vector3 from = amazona.projectileSpawnPoint.position;
			Vector2 aim = ((Vector2)(PlayerSpawner.Momoko.transform.position + new Vector3(0f, 1.5f, 0f) - from)).normalized;	// 1.5 above the player
			Assert.Equal(0f, Vector2.Angle(aim, shot.GetComponent<Rigidbody2D>().velocity), 1);
			Assert.Equal(10f, shot.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
			Loop.Run(10, 1f / 60f);
			Assert.Equal(from, amazona.projectileSpawnPoint.position);	// her jump holds for 0.2 s after the shot
			Loop.Run(60, 1f / 60f);
			Assert.True(shot == null);
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);
		}

		[Fact]
		public void AmazonaShootJumpMissileFliesLevelTheWaySheFacesIntoThePlayer()
		{
			Level();
			AmazonaEnemy amazona = Amazona();
			Loop.Run(2);
			amazona.ChangeState(AmazonaStates.ShootJump);
			var missile = WaitFor<AmazonaProjectile>(60);	// the missile her shoot clip allows
			Assert.Equal(new Vector2(-10f, 0f), missile.GetComponent<Rigidbody2D>().velocity);	// she faces left at the right anchor
			Loop.Run(60, 1f / 60f);
			Assert.True(missile == null);
			Assert.Equal(9f, PlayerSpawner.Momoko.baseStats.health);
		}
	}
}
