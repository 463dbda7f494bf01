/*
 * Controls the hoop as it is held by its player, thrown, bounced and collected again. Throw joins
 * a ThrowType and a ThrowDirection into one ThrowConfigurations byte, passes it to HoopMover for
 * the launch force and starts the attack, while a timer keeps the player from collecting it at
 * once. FixedUpdate ends a resting bouncing hoop after a countdown, and also ends hoops that stray
 * far from the player or fall below the level. Die hands the hoop back through Collect, and while
 * it is held LateUpdate pulls it toward the player's collider center.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WonderHoop : MobileEntity {
	private const float kFreeDist = 0.03f;
	private const float kHoopNudge = 0.1f;
	private const float kSnapThreshold = 0.75f;
	private const float kSmoothSpeed = 25f;
	private const float kAirIncrease = 3.5f;
	private const float kDistMax = 50f;

	[System.FlagsAttribute]
	public enum ThrowDirection : byte {
		None = 0,
		Normal = 0x10,
		Up = 0x20,
		Down = 0x40,
		Bounce = 0x80,
		UpDiag = 0x30,
		DownDiag = 0x50
	}
	[System.FlagsAttribute]
	public enum ThrowType : byte {
		None = 0,
		Standing = 0x1,
		Ducking = 0x2,
		Jumping = 0x4,
		Running = 0x8
	};
	/// <summary>
	/// Each value is stance | direction, e.g. JumpingUpDiagonal = 0x04 | 0x30 = 0x34.
	/// </summary>
	public enum ThrowConfigurations : byte {
		NotThrown = (byte)ThrowType.None | (byte)ThrowDirection.None,
		StandingNormal = (byte)ThrowType.Standing | (byte)ThrowDirection.Normal,
		StandingUp = (byte)ThrowType.Standing | (byte)ThrowDirection.Up,
		StandingDown = (byte)ThrowType.Standing | (byte)ThrowDirection.Down,
		StandingUpDiagonal = (byte)ThrowType.Standing | (byte)ThrowDirection.UpDiag,
		StandingDownDiagonal = (byte)ThrowType.Standing | (byte)ThrowDirection.DownDiag,

		DuckingNormal = (byte)ThrowType.Ducking | (byte)ThrowDirection.Normal,
		DuckingUp = (byte)ThrowType.Ducking | (byte)ThrowDirection.Up,
		DuckingDown = (byte)ThrowType.Ducking | (byte)ThrowDirection.Down,
		DuckingUpDiagonal = (byte)ThrowType.Ducking | (byte)ThrowDirection.UpDiag,
		DuckingDownDiagonal = (byte)ThrowType.Ducking | (byte)ThrowDirection.DownDiag,

		JumpingNormal = (byte)ThrowType.Jumping | (byte)ThrowDirection.Normal,
		JumpingUp = (byte)ThrowType.Jumping | (byte)ThrowDirection.Up,
		JumpingDown = (byte)ThrowType.Jumping | (byte)ThrowDirection.Down,
		JumpingUpDiagonal = (byte)ThrowType.Jumping | (byte)ThrowDirection.UpDiag,
		JumpingDownDiagonal = (byte)ThrowType.Jumping | (byte)ThrowDirection.DownDiag,

		RunningNormal = (byte)ThrowType.Running | (byte)ThrowDirection.Normal,
		RunningUp = (byte)ThrowType.Running | (byte)ThrowDirection.Up,
		RunningDown = (byte)ThrowType.Running | (byte)ThrowDirection.Down,
		RunningUpDiagonal = (byte)ThrowType.Running | (byte)ThrowDirection.UpDiag,
		RunningDownDiagonal = (byte)ThrowType.Running | (byte)ThrowDirection.DownDiag,

		//Other
		BounceMode = 0x80,
		Empty = 0xFF
	};

	private HoopMover mover; 

	public float kThrowCollectionDelay = 0.55f;
	public float kHitEnemyCollectionDelay = 0.32f;

	public GameObject throwEffect;
	private List<ParticleSystem> throwEmitters;
	public GameObject stationaryEffect;
	private List<ParticleSystem> stationaryEmitters;
	public GameObject warnEffect;
	private List<ParticleSystem> warnEmitters;
	public GameObject staleEffect;
	private List<ParticleSystem> staleEmitters;
	public GameObject collectEffect;

	/// <summary>
	/// Seconds a resting bouncing hoop stays alive; refilled to kAirIncrease whenever it moves
	/// again.
	/// </summary>
	private float bounceLiveTimer = kAirIncrease;
	private bool emit;
	private bool maxBounce;

	private Players playerEntered;
	private ThrowConfigurations throwType;

	/// <summary>
	/// Timer from the latest throw that lets the player collect again; HitEnemy can replace it.
	/// </summary>
	public Timer t;
	private float existTimer;
	private bool isStale;

	public bool isThrown {
		// Any non-zero configuration counts as thrown, including BounceMode and Empty.
		get { return this.throwType > 0; }
	}
	public bool isBounce {
		get { return throwType == ThrowConfigurations.BounceMode; }
	}
	public bool staleHoop {
		get { return isStale; }
		set { isStale = value;}
	}
	public Players enteredPlayer {
		get { return playerEntered; }
		set { playerEntered = value; }
	}
	public ThrowConfigurations throwConfig {
		get { return throwType; }
		private set { throwType = value; }
	}

	protected override void Start() {
		base.Start();
		mover = moverBase as HoopMover;
		this.throwConfig = ThrowConfigurations.NotThrown;
		throwEmitters = GetChildrenEmitters(throwEffect);
		stationaryEmitters = GetChildrenEmitters(stationaryEffect);
		warnEmitters = GetChildrenEmitters(warnEffect);
		staleEmitters = GetChildrenEmitters(staleEffect);

		// The hoop starts held: it snaps to the player's collider center, and Collect runs with
		// onStart true so no collect effect spawns.
		PlayerController player = PlayerSpawner.GetPlayer(enteredPlayer);
		transform.position = player.MoverBase.baseCollider.center;

		Collect(enteredPlayer, true);
	}
	private List<ParticleSystem> GetChildrenEmitters(GameObject parent) {
		List<ParticleSystem> emitters = new List<ParticleSystem>(parent.GetComponentsInChildren<ParticleSystem>());
		// Iterates backward so RemoveAt skips nothing; GetComponentsInChildren includes the
		// parent, whose own emitter is dropped.
		for(int i = emitters.Count - 1; i >= 0; i--) {
			if(emitters[i].gameObject == parent) {
				emitters.RemoveAt(i);
			}
		}
		return emitters;
	}
	private void SetLayerCollision(bool val) {
		// true blocks the owning player from collecting, false allows it; the Unity null check
		// skips the call once the hoop has been destroyed.
		if(this && gameObject) {
			PlayerSpawner.GetPlayer(enteredPlayer).canCollectHoop = !val;
		}
	}
	public void Throw(int direction, ThrowType type, ThrowDirection subType) {
		mover.MoverTransform.gravityScale = 1;
		mover.MoverTransform.isKinematic = false;
		// Standing with Up gives 0x01 | 0x20 = 0x21, StandingUp.
		throwType = (ThrowConfigurations)((byte)type | (byte)subType);
		mover.SetMovementType(direction, throwType);
		collider2D.isTrigger = false;
		existTimer = 0;
		transform.localScale = Vector3.one;
		transform.position = PlayerSpawner.GetPlayer(enteredPlayer).MoverBase.baseCollider.center;
		emit = false;
		// Collection stays blocked until the kThrowCollectionDelay timer fires (0.55 s by
		// default).
		SetLayerCollision(true);

		(moverBase as HoopMover).isBounce = false;

		this.Attack (attacks [0]);
		if (this.throwConfig == ThrowConfigurations.Empty)
			baseStats.attack._isAttacking = false;
		mover.isBounceAttack = false;
		maxBounce = false;
		t = Timer.CreateTimer(kThrowCollectionDelay, () => {
			SetLayerCollision(false);
		});
		SetStale(false);
		SetParticles(false);
	}
	public void SetStale(bool val) {
		staleHoop = val;
		SetParticles(false);
	}
	public void Bounce() {
		// Only the configuration changes here; HoopMover applies the bounce physics before calling
		// this.
		throwType = ThrowConfigurations.BounceMode;
		
	}
	public void Collect(Players player, bool onStart = false) {
		// Requests from any other player are ignored.
		if (player == enteredPlayer) {
			PlayerController playerCont = PlayerSpawner.GetPlayer(enteredPlayer);
			// A knocked-down or dead owner cannot take the hoop; the coroutine checks every half
			// second and collects once the player leaves those states.
			if (playerCont.InState(PlayerState.Knockdown) || playerCont.InState(PlayerState.Dead)) {
				StartCoroutine (WaitForPlayerState());
				return;
			}
			// A held hoop is a kinematic trigger with no gravity, so it follows the player without
			// physics.
			mover.MoverTransform.gravityScale = 0;
			mover.MoverTransform.isKinematic = true;
			collider2D.isTrigger = true;
			throwType = ThrowConfigurations.NotThrown;
			transform.localScale = Vector3.one;
			mover.SetMovementType(0, ThrowConfigurations.NotThrown);
			baseStats.attack.EndAttack();
			// Held hoops keep canCollectHoop false until the next throw's timer fires.
			SetLayerCollision(true);
			existTimer = 0;
			if (!onStart) {
				Vector2 center = PlayerSpawner.GetPlayer(player).MoverBase.baseCollider.center;
				GameObject t = GameObject.Instantiate (collectEffect, center, Quaternion.identity) as GameObject;
				t.transform.parent = PlayerSpawner.GetPlayer (player).transform;
				t.AddComponent<TimedLife> ().lifeTime = 3.0f;
			}
			mover.isBounceAttack = false;
			emit = false;
			baseStats.attack.EndAttack();
			SetStale(false);
			SetParticles(false);
		}
	}
	private IEnumerator WaitForPlayerState() {
		PlayerController player = PlayerSpawner.GetPlayer (enteredPlayer);
		while (player.InState(PlayerState.Knockdown) || player.InState(PlayerState.Dead)) {
			yield return new WaitForSeconds (.5f);
		}
		Collect (enteredPlayer);
	}
	private void SetParticles(bool val = false) {
		foreach(ParticleSystem emitter in throwEmitters) {
			// Throw trails show only on a thrown hoop that is not stale, stale particles only on a
			// stale hoop; stationary and warning emitters are cleared on every call, and warnings
			// emit only when val is true.
			if (!isThrown || isStale) {
				emitter.Clear();
			}
			emitter.enableEmission = isThrown && !isStale;
		}
		foreach(ParticleSystem emitter in staleEmitters) {
			if (!isStale) {
				emitter.Clear();
			}
			emitter.enableEmission = isStale;
		}
		foreach(ParticleSystem emitter in stationaryEmitters) {
			emitter.Clear();
			emitter.enableEmission = !isThrown;
		}
		foreach(ParticleSystem emitter in warnEmitters) {
			emitter.Clear();
			emitter.enableEmission = val;
		}
	}
	protected override void FixedUpdate() {
		if (PauseManager.IsPaused(PauseManager.EntityMask.WonderHoop))
			return;
		existTimer += Time.fixedDeltaTime;

		UpdateMovement();
	}
	private void UpdateMovement() {
		transform.localRotation = Quaternion.identity;
		switch(throwType) {
		case ThrowConfigurations.BounceMode:
			// A bouncing hoop below squared speed 0.1 counts down from 3.5 s with warning
			// particles and then dies; any movement refills the timer and stops the warnings.
			if(moverBase.velocity.sqrMagnitude < kHoopNudge) {
				if(bounceLiveTimer > 0) {
					if(!emit) {
						SetParticles(true);
						emit = true;
					}
					bounceLiveTimer -= Time.fixedDeltaTime;
					if(bounceLiveTimer < 0) {
						Die();
					}
				}
			} else {
				if(emit) {
					emit = false;
					SetParticles(false);
				}
				bounceLiveTimer = kAirIncrease;
			}
			break;
		// Held and fallen hoops skip the distance and height checks below.
		case ThrowConfigurations.NotThrown:
		case ThrowConfigurations.Empty:
			return;
		}
		Vector3 player = PlayerSpawner.GetPlayer(enteredPlayer).transform.position;
		// More than 50 units horizontally from the owner ends the hoop at once.
		if(Mathf.Abs(player.x - transform.position.x) > kDistMax) {
			Die();
		}
		else if(transform.position.y < LevelInfo.instance.levelBounds.deathHeight) {
			// Setting Empty keeps this branch from running again while the 2-second modal timer
			// waits to call Die.
			throwType = ThrowConfigurations.Empty;
			Timer.CreateModalTimer(2.0f, Die);
		}
	}
	private void LateUpdate() {
		if (!isThrown) {
			PlayerController player = PlayerSpawner.GetPlayer(enteredPlayer);
			player.MoverBase.baseCollider.SetBoundingRect();
			Vector3 position = player.MoverBase.baseCollider.center;
			if (position != transform.position) {
				float distSqr = (position - transform.position).sqrMagnitude;
				// Within squared distance 0.75 the hoop snaps to the player; farther away it
				// covers 25 × deltaTime of the gap per frame, about 0.42 of it at 60 fps.
				if (distSqr < kSnapThreshold) {
					mover.SetPosition(position);
				} else {
					mover.SetPosition((Vector2)(transform.position + ((position - transform.position) * kSmoothSpeed * Time.deltaTime)));
				}
			}
		} else if(mover.isBounceAttack && !maxBounce) {
			HitEnemy();
		}
	}
	public void HitEnemy() {
		maxBounce = true;
		// When the throw timer exists and its GetTimer value is below kHitEnemyCollectionDelay, it
		// is replaced by a new 0.32 s timer that lets the player collect again.
		if (t && t.GetTimer() < kHitEnemyCollectionDelay) {
			t.StopTimer();
			t = Timer.CreateTimer(kHitEnemyCollectionDelay, () => {
				SetLayerCollision(false);
			});
		}
	}
	/// <summary>
	/// Die hands the hoop back to its player instead of removing it.
	/// </summary>
	protected override void Die() {
		base.Die();
		Collect(enteredPlayer, false);
	}
	public void Disappear() {
		Die();
	}
	/// <summary>
	/// Unlike Die, this removes the hoop object and resets the wonder counter's maximum.
	/// </summary>
	public void Destroy() {
		base.Die();
		GameObject.Destroy (gameObject);
		WonderCounter.instance.ResetMaxCount();
	}
}
