using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayerTests : EngineTest
	{
		/// <summary>A floor, the level's bounds and the spawner, which brings in the player prefab(s).</summary>
		static PlayerController Spawn()
		{
			MomoInput.Init();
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

			new GameObject("Players").AddComponent<PlayerSpawner>();
			Loop.Run(2);
			return PlayerSpawner.player;
		}

		static void Press(KeyCode key, int frames = 1)
		{
			Input.SetKey(key, true);
			Loop.Run(frames);
			Input.SetKey(key, false);
			Loop.Step();
		}

		[Fact]
		public void PlayerRunsAndJumpsByInput()
		{
			PlayerController player = Spawn();
			Assert.True(player.movement.TouchingGround);

			Press(KeyCode.RightArrow, 30);
			Assert.True(player.transform.position.x > 0.5f);
			Assert.Equal(1, player.Looker.GetLookDirection());

			float top = 0f;
			Input.SetKey(KeyCode.X, true);
			for (int i = 0; i < 60; i++) { Loop.Step(); top = Mathf.Max(top, player.transform.position.y); }
			Input.SetKey(KeyCode.X, false);
			Loop.Run(60);
			Assert.InRange(top, 1.5f, 3f);
			Assert.InRange(player.transform.position.y, -0.2f, 0.1f);
			Assert.True(player.InState(PlayerState.Idle));
		}

		[Fact]
		public void CoopSpawnsBothPlayers()
		{
			GameInfo.SetCurrentMode(2);
			Spawn();
			Assert.NotNull(PlayerSpawner.player2);
			Assert.False(PlayerSpawner.player2.isMomoko);
			Assert.Equal(Players.Two, PlayerSpawner.player2.playerID);
		}

		[Fact]
		public void KickHitsAFoeInFront()
		{
			PlayerController player = Spawn();
			var foe = new GameObject("Foe");
			foe.SetActive(false);
			foe.transform.position = new Vector3(0.8f, 1f, 0f);
			foe.tag = "EnemyBase";
			foe.AddComponent<BoxCollider2D>();
			Entity entity = foe.AddComponent<Entity>();
			entity.baseStats = new EntityStats { maxHealth = 3f };
			entity.attacks = new Attack[0];
			foe.AddComponent<ProxyCollider>();
			foe.SetActive(true);

			Press(KeyCode.Z);
			Loop.Run(5);
			Assert.Equal(2f, entity.baseStats.health);
		}

		[Fact]
		public void DamageIsReportedAndNoHealthLeftKills()
		{
			PlayerController player = Spawn();
			int healthEvents = 0, deaths = 0;
			PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.HealthChanged, () => healthEvents++);
			PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.Death, () => deaths++);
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
			Assert.True(player.isDead);
			Assert.Equal(1, deaths);

			float x = player.transform.position.x;
			Press(KeyCode.RightArrow, 20);
			Assert.Equal(x, player.transform.position.x);
		}

		[Fact]
		public void HenshinWaitsForTheWonderMeter()
		{
			PlayerController player = Spawn();
			Press(KeyCode.S);
			Assert.Equal(PlayerForms.MOMOKO, player.form);

			player.Energize(40f);
			Press(KeyCode.S);
			Assert.Equal(PlayerForms.WONDER_MOMO, player.form);
			Assert.True(PlayerSpawner.PlayerInWonderForm(Players.One));
		}

		[Fact]
		public void HoopIsThrownAndCaught()
		{
			PlayerController player = Spawn();
			WonderHoop hoop = PlayerProjectile.SpawnHoop(Players.One);
			hoop.owner = Players.One;
			player.hoop = hoop;
			player.SetPlayerForm(PlayerForms.WONDER_MOMO, false);
			Loop.Run(2);
			Assert.False(hoop.isThrown);

			Press(KeyCode.A);
			Loop.Run(40);
			Assert.True(hoop.isThrown);
			Assert.True(hoop.transform.position.x > player.transform.position.x + 3f);

			player.transform.position = hoop.transform.position - new Vector3(0f, 0.9f, 0f);
			Loop.Run(3);
			Assert.False(hoop.isThrown);
		}

		[Fact]
		public void TokenPickupIsCollectedOnTouch()
		{
			PlayerController player = Spawn();
			int tokens = GameInfo.tokenCount, changes = 0;
			PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.TokensChanged, () => changes++);
			var token = new GameObject("Token");
			token.transform.position = new Vector3(2.5f, 0.8f, 0f);
			token.AddComponent<CircleCollider2D>();
			token.AddComponent<TokenPickup>();

			Loop.Run(40);
			Assert.Equal(tokens, GameInfo.tokenCount);	// not yet reached
			Press(KeyCode.RightArrow, 40);
			Loop.Run(20);
			Assert.Equal(tokens + 1, GameInfo.tokenCount);
			Assert.Equal(1, changes);
			Assert.True(token == null);
		}
	}
}
