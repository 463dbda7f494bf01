/*
 * Exercises Timer, PauseManager masks, MoverBase and AnimatorBase under pause, Entity attack hits
 * and SmoothStep against the frame loop. The constructor and Dispose unpause everything and clear
 * pause handlers, so a pause left set cannot freeze the next test's objects. MakeEntity and
 * MakeAttacker build objects inactive and fill their stats and attacks before activating them.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CoreTests : EngineTest
	{
		public CoreTests()
		{
			PauseManager.UnpauseAll();
			PauseManager.ClearHandlers();
		}

		public override void Dispose()
		{
			PauseManager.UnpauseAll();
			PauseManager.ClearHandlers();
			base.Dispose();
		}

		[Fact]
		public void TimerFiresOnceAfterItsDelayAndWaitsOutAPause()
		{
			int fired = 0, modalFired = 0;
			// The 1 s timer, at 60 frames a second, runs 30 frames before the pause. The 60 paused
			// frames do not count toward it, but the modal timer fires during them. After
			// unpausing, 25 more frames make 55, so it has not fired; 10 more make 65, so it has.
			// The last 120 frames show it fires only once.
			Timer.CreateTimer(1f, () => fired++);
			Loop.Run(30);
			PauseManager.PauseEntities(PauseManager.EntityMask.AllEntities);
			Timer.CreateModalTimer(0.5f, () => modalFired++);
			Loop.Run(60);
			Assert.Equal(0, fired);
			Assert.Equal(1, modalFired);
			PauseManager.UnpauseAll();
			Loop.Run(25);
			Assert.Equal(0, fired);
			Loop.Run(10);
			Assert.Equal(1, fired);
			Loop.Run(120);
			Assert.Equal(1, fired);
		}

		[Fact]
		public void TimerStandsStillWhileItsSpecialPauseConditionHolds()
		{
			int fired = 0;
			Timer t = Timer.CreateTimer(0.5f, () => fired++);
			// While the condition holds the timer does not advance, so GetTimer stays 0 over 60
			// frames. Once unpaused, 40 frames pass its 30-frame delay.
			t.AddSpecialPauseCondition(() => PauseManager.IsPaused(PauseManager.EntityMask.Enemy));
			PauseManager.PauseEntities(PauseManager.EntityMask.Enemy);
			Loop.Run(60);
			Assert.Equal(0f, t.GetTimer());
			PauseManager.UnpauseAll();
			Loop.Run(40);
			Assert.Equal(1, fired);
		}

		[Fact]
		public void StoppedTimerNeverFires()
		{
			int fired = 0;
			Timer t = Timer.CreateTimer(0.5f, () => fired++);
			Loop.Run(10);
			// Stopping destroys the timer component; the null test relies on Unity's equality
			// operator for destroyed objects.
			t.StopTimer();
			Loop.Run(60);
			Assert.Equal(0, fired);
			Assert.True(t == null);
		}

		[Fact]
		public void FullPauseIsTheOnlyPauseThatCoversEverything()
		{
			// Pausing enemies and background content pauses Enemy but not Player, AllEntities or
			// Unpausable; only the AllEntities pause at 386 makes everything and Unpausable report
			// paused.
			PauseManager.PauseEntities(PauseManager.EntityMask.BG_CONTENT | PauseManager.EntityMask.Enemies);
			Assert.True(PauseManager.IsPaused(PauseManager.EntityMask.Enemy));
			Assert.False(PauseManager.IsPaused(PauseManager.EntityMask.Player));
			Assert.False(PauseManager.IsPaused(PauseManager.EntityMask.AllEntities));
			Assert.False(PauseManager.IsPaused(PauseManager.EntityMask.Unpausable));
			PauseManager.PauseEntities(PauseManager.EntityMask.AllEntities);
			Assert.True(PauseManager.IsPaused(PauseManager.EntityMask.everything));
			Assert.True(PauseManager.IsPaused(PauseManager.EntityMask.Unpausable));
		}

		[Fact]
		public void PausingOneMaskFreezesThoseEntitiesWhileTheOthersGoOn()
		{
			GameObject body = new GameObject("Body");
			body.AddComponent<Rigidbody2D>().gravityScale = 0f;
			MoverBase mover = body.AddComponent<MoverBase>();
			mover.useGravity = false;
			// Infinite acceleration makes SetVelocity take effect at once: 30 frames at 1 unit a
			// second give about 0.5, hence the check above 0.4.
			mover.acceleration = float.PositiveInfinity;
			GameObject sprite = new GameObject("Sprite");
			sprite.AddComponent<Animator>();
			AnimatorBase anim = sprite.AddComponent<AnimatorBase>();
			Loop.Run(2);
			mover.SetVelocity(new Vector2(1f, 0f));
			Loop.Run(30);
			float x = body.transform.position.x;
			Assert.True(x > 0.4f);

			// A playerMover pause holds the body still while the animator keeps running. An
			// Animations pause disables the animator at once, without a frame passing.
			PauseManager.PauseEntities(PauseManager.EntityMask.playerMover);
			Loop.Run(30);
			Assert.Equal(x, body.transform.position.x, 3);
			Assert.True(anim.animator.enabled);
			PauseManager.PauseEntities(PauseManager.EntityMask.Animations);
			Assert.False(anim.animator.enabled);

			PauseManager.UnpauseAll();
			Loop.Run(30);
			Assert.True(body.transform.position.x > x + 0.4f);
			Assert.True(anim.animator.enabled);

			// A body that has come to rest and fallen asleep when a pause starts gets back its own settings, not an earlier pause's.
			mover.Halt();
			mover.SetGravity(0.5f);
			Loop.Run(2);
			body.GetComponent<Rigidbody2D>().Sleep();
			PauseManager.PauseEntities(PauseManager.EntityMask.playerMover);
			Loop.Run(2);
			PauseManager.UnpauseAll();
			Assert.Equal(0.5f, body.GetComponent<Rigidbody2D>().gravityScale);
		}

		/// <summary>
		/// The object stays inactive while stats and attacks are set, so the components start with
		/// them in place; the caller activates it. Tagged EnemyBase; MakeAttacker retags its entity
		/// PlayerBase.
		/// </summary>
		static Entity MakeEntity(string name, Vector3 position, float health)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.tag = "EnemyBase";
			go.transform.position = position;
			go.AddComponent<Rigidbody2D>().gravityScale = 0f;
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<ProxyCollider>();
			Entity e = go.AddComponent<Entity>();
			e.baseStats = new EntityStats { maxHealth = health };
			e.attacks = new Attack[0];
			return e;
		}

		static Entity MakeAttacker()
		{
			Entity attacker = MakeEntity("Attacker", Vector3.zero, 5f);
			attacker.tag = "PlayerBase";
			GameObject hit = new GameObject("Kick");
			hit.transform.parent = attacker.transform;
			// The kick collider sits 1 unit right of the attacker, so a target placed at x 1.5
			// overlaps it.
			hit.transform.localPosition = new Vector3(1f, 0f, 0f);
			hit.AddComponent<BoxCollider2D>().isTrigger = true;
			ProxyCollider hitBox = hit.AddComponent<ProxyCollider>();
			attacker.attacks = new[] { new Attack { attackName = "Kick", attackCollider = hitBox,
				attackStats = new AttackStats { type = AttackType.Swing, damage = 1f, cooldown = 0.5f } } };
			attacker.baseStats.attack = attacker.gameObject.AddComponent<AttackBase>();
			attacker.gameObject.SetActive(true);
			return attacker;
		}

		[Fact]
		public void AttackColliderOverlappingAnEntityDealsItsDamageOncePerSwing()
		{
			Entity attacker = MakeAttacker();
			Entity target = MakeEntity("Target", new Vector3(1.5f, 0f, 0f), 3f);
			GameObject corpse = new GameObject("Corpse");
			corpse.SetActive(false);
			target.corpse = corpse;
			target.gameObject.SetActive(true);
			Loop.Run(2);
			Assert.Equal(3f, target.baseStats.health);

			// One swing takes health from 3 to 2.
			attacker.TriggerAttack("Kick", null);
			Loop.Run(3);
			Assert.Equal(2f, target.baseStats.health);
			// Leaving and re-entering during the same swing does not hit again.
			target.transform.position = new Vector3(5f, 0f, 0f);
			Loop.Run(2);
			target.transform.position = new Vector3(1.5f, 0f, 0f);
			Loop.Run(2);
			Assert.Equal(2f, target.baseStats.health);
			// A new attack is refused while one runs; the attacker is told when it ends.
			attacker.TriggerAttack("Kick", null);
			Assert.NotNull(attacker.CurrentAttack);
			Loop.Run(30);
			Assert.Null(attacker.CurrentAttack);
			Assert.False(attacker.baseStats.attack.isAttacking);
			Assert.Equal(2f, target.baseStats.health);

			// The swing at 491 takes health from 2 to 1. The one triggered 40 frames later, past
			// the 0.5 s cooldown, takes it to 0, which clones the inactive corpse exactly once.
			attacker.TriggerAttack("Kick", null);
			Loop.Run(40);
			attacker.TriggerAttack("Kick", null);
			Loop.Run(3);
			Assert.Equal(0f, target.baseStats.health);
			Assert.Single(Loop.Objects, g => g.name == "Corpse(Clone)");
		}

		[Fact]
		public void AnimationEventsReachTheAnimatorBaseAndAPauseDropsItsParameters()
		{
			GameObject body = new GameObject("Body");
			GameObject sprite = new GameObject("Sprite");
			sprite.transform.parent = body.transform;
			Animator animator = sprite.AddComponent<Animator>();
			AnimationEventListener listener = sprite.AddComponent<AnimationEventListener>();
			AnimatorBase anim = body.AddComponent<AnimatorBase>();
			int hits = 0;
			// The listener sits on the child sprite and forwards events to the AnimatorBase on the
			// parent. "Miss" has no handler, so only one hit counts.
			anim.RegisterForAnimationEvent("Hit", () => hits++);
			Loop.Run(2);
			listener.PlayAnimationEvent("Hit");
			listener.PlayAnimationEvent("Miss");
			Assert.Equal(1, hits);

			PauseManager.PauseEntities(PauseManager.EntityMask.Animations);
			// A trigger set during an Animations pause never reaches the animator.
			anim.SetTrigger("Jump");
			Assert.False(animator.IsParameterTrue("Jump"));
			PauseManager.UnpauseAll();
			anim.SetTrigger("Jump");
			Assert.True(animator.IsParameterTrue("Jump"));
		}

		[Fact]
		public void MobileEntityMovesByItsMoverAndFlickersGreyWhenHit()
		{
			GameObject go = new GameObject("Walker");
			go.SetActive(false);
			go.AddComponent<Rigidbody2D>().gravityScale = 0f;
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<SpriteRenderer>();
			// MobileEntity brings its own MoverBase: GetComponent finds one without any
			// AddComponent call.
			MobileEntity e = go.AddComponent<MobileEntity>();
			e.baseStats = new EntityStats { maxHealth = 3f };
			e.attacks = new Attack[0];
			e.collision = new Attack();
			go.SetActive(true);
			MoverBase mover = go.GetComponent<MoverBase>();
			mover.useGravity = false;
			mover.acceleration = float.PositiveInfinity;
			Loop.Run(2);
			mover.SetVelocity(new Vector2(-1f, 0f));
			Loop.Run(30);
			Assert.True(go.transform.position.x < -0.4f);

			// A 1-point hit takes health from 3 to 2 and turns the sprite grey. It flickers off
			// grey within 4 frames and is back to white after 30 more.
			e.HitByAttack(new Attack { attackStats = new AttackStats { damage = 1f } });
			Assert.Equal(2f, e.baseStats.health);
			Assert.Equal(Color.grey, e.AnimatorBase.sprite.color);
			Loop.Run(4);
			Assert.NotEqual(Color.grey, e.AnimatorBase.sprite.color);
			Loop.Run(30);
			Assert.Equal(Color.white, e.AnimatorBase.sprite.color);	// the flicker ends on its base colour
		}

		[Fact]
		public void SmoothStepHoldsItsValueWhileEnemiesArePaused()
		{
			// A step from 2 to 4 over 1 s, sampled after 30 frames (half its length), sits near
			// its midpoint of 3. Pausing enemies then holds the value unchanged for the next
			// frame.
			SmoothStep step = new SmoothStep();
			step.StartSmoothStep(2f, 4f, 1f);
			float value = 0f;
			for (int i = 0; i < 30; i++) { Loop.Step(); value = step.Update(); }
			Assert.InRange(value, 2.5f, 3.5f);
			PauseManager.PauseEntities(PauseManager.EntityMask.Enemy);
			Loop.Step();
			Assert.Equal(value, step.Update());
		}
	}
}
