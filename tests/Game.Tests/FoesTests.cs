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
			MomoInput.Init();
			GameInfo.SetCurrentMode(0);
			GameInfo.SetCurrentMode(1);
			var ground = new GameObject("Ground");
			ground.layer = LayerMask.NameToLayer("Ground");
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 1f);
			var level = new GameObject("Level");
			level.SetActive(false);
			var bounds = level.AddComponent<WorldBoundaries>();
			bounds.leftBounds = -100f; bounds.rightBounds = 100f; bounds.deathHeight = -20f;
			level.AddComponent<LevelInfo>().levelBounds = bounds;
			level.SetActive(true);
			var cam = new GameObject("Game Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<GameCamera>();
			cam.AddComponent<GrayscaleEffect>();
			cam.AddComponent<TiranoCamera>();
			new GameObject("Players").AddComponent<PlayerSpawner>();
			Loop.Run(2);
			return PlayerSpawner.player;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			return go;
		}

		/// <summary>A boss object as its scene holds one: body with mover, looker, animator, attack, and the FSM child with the states.</summary>
		static GameObject Boss(string name, Vector3 at, float health, params Type[] states)
		{
			var boss = new GameObject(name);
			boss.SetActive(false);
			boss.tag = "EnemyBase";
			boss.transform.position = at;
			boss.AddComponent<BoxCollider2D>();
			boss.AddComponent<Rigidbody2D>().isKinematic = true;
			var sprite = Child(boss, "Sprite");
			sprite.AddComponent<SpriteRenderer>();
			sprite.AddComponent<Animator>();
			boss.AddComponent<MoverBase>();
			boss.AddComponent<LookerBase>();
			boss.AddComponent<AnimatorBase>();
			boss.AddComponent<ProxyCollider>();
			var fsm = Child(boss, "FSM").AddComponent<BossFSM>();
			fsm.bossObject = boss;
			foreach (Type t in states) fsm.gameObject.AddComponent(t);
			return boss;
		}

		static void Stats(Entity e, float health)
		{
			e.baseStats = new EntityStats { maxHealth = health };
			var mobile = e as MobileEntity;
			if (mobile != null) mobile.collision = new Attack();
			e.baseStats.attack = e.gameObject.AddComponent<AttackBase>();
			if (e.attacks == null) e.attacks = new Attack[0];
		}

		static string State(GameObject boss)
		{
			Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
			return boss.GetComponentInChildren<BossFSM>().GetCurrentState().GetType().Name;
		}

		static Attack Hit(float damage) { return new Attack { attackStats = new AttackStats { damage = damage } }; }

		// ---- Tirano ----

		static TiranoEnemy Tirano()
		{
			GameObject boss = Boss("Tirano", new Vector3(6f, 0f, 0f), 20f, typeof(TiranoStateIntro), typeof(TiranoStateIdle),
				typeof(TiranoStateFireBreath), typeof(TiranoStateChomp), typeof(TiranoStateFireSpit), typeof(TiranoStateFireTrace),
				typeof(TiranoStatePhase2Start), typeof(TiranoStateDeath));
			var head = Child(boss.transform.Find("Sprite").gameObject, "Head");
			head.AddComponent<SpriteRenderer>();
			head.AddComponent<Animator>();
			head.AddComponent<AnimatorBase>();
			var vfx = boss.AddComponent<TiranoVfx>();
			vfx.introVfx = vfx.deathVfx = vfx.chompVfx = vfx.chompSurgeVfx = vfx.fireSpitVfx = vfx.fireBreathVfx = vfx.splash = new GameObject("Vfx");
			vfx.damagedLayers = Child(boss, "Damaged");
			vfx.damagedLayers.SetActive(false);
			vfx.jawUpper = vfx.jawLower = boss.transform;
			var tirano = boss.AddComponent<TiranoEnemy>();
			tirano.bodyCenter = boss.transform;
			tirano.attacks = new[] { new Attack { attackName = "Chomp", attackStats = new AttackStats { damage = 1f } } };
			Stats(tirano, 20f);
			boss.AddComponent<BoxCollider2D>();
			boss.SetActive(true);
			return tirano;
		}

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

			tirano.HitByAttack(Hit(5f), null);
			Assert.Equal(20f, tirano.baseStats.health);	// no damage while idle
			Loop.Run(60 * 2 + 5, 1f / 60f);
			Assert.Equal("TiranoStateFireSpit", State(tirano.gameObject));
			tirano.HitByAttack(Hit(5f), null);
			Assert.Equal(19f, tirano.baseStats.health);	// any hit is one point

			tirano.baseStats.health = 5f;	// a quarter: low health
			Loop.Run(60 * 6, 1f / 60f);	// the spit's six seconds, set as it began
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
		public void TiranoDeathSinksItAndLoadsItsFinale()
		{
			Level();
			TiranoEnemy tirano = Tirano();
			Loop.Run(60 * 10, 1f / 60f);
			Loop.Run(60 * 2 + 5, 1f / 60f);
			tirano.baseStats.health = 1f;
			tirano.HitByAttack(Hit(1f), null);
			Assert.Equal("TiranoStateDeath", State(tirano.gameObject));
			Loop.Run(60 * 16, 1f / 60f);
			Assert.Equal(-10f, tirano.transform.position.y);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<EventList>());
		}
	}
}
