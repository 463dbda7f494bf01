/*
 * Drives one playable character frame by frame. Update is skipped while the Player pause group is
 * set; otherwise it handles token insertion and the pit check, then lets the timed and scripted
 * states take the whole frame. The remaining states go on to the wonder drain, ReadInput and
 * UpdateMovementState, which derive the next state from input and ground contact. FixedUpdate
 * turns the moveInput left by Update into horizontal velocity. Every state change goes through
 * ChangeState, which restarts stateTimer and informs the animator and sound; stat changes are
 * reported through spawner, so spawner and playerID must be set before use.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One playable character. Reads its player's MomoInput actions (move, Jump, Kick, Shoot, Henshin,
/// Pose, Token), moves through its PlayerMover, attacks through PlayerAttack, throws and catches
/// its WonderHoop in wonder form, and reports health, wonder, token, pose, pit and death changes to the
/// PlayerSpawner's event system.
/// </summary>
[RequireComponent (typeof(PlayerMover))]
public class PlayerController : MobileEntity
{
	/// <summary>
	/// Upper bound of wonder, enforced by Energize.
	/// </summary>
	public const float MAX_WONDER = 100f;
	/// <summary>
	/// Three of the meter's eight segments, where PlayerInfo shows the meter as ready.
	/// </summary>
	public const float HENSHIN_WONDER = 37.5f;

	/// <summary>
	/// Seconds spent in Hit, Knockdown and Pose, measured by stateTimer, before Update returns her
	/// to Idle.
	/// </summary>
	public float hitTime = 0.5f;
	public float knockdownTime = 1.0f;
	public float poseTime = 1.0f;
	public float pitTime = 1.0f;	// how long she falls in the pit before the loss and the way back
	public float pitDamage = 1f;	// health a fall into the pit takes
	public float wonderDrain = 4f;	// wonder spent per second while in wonder form

	[NonSerialized] public Players playerID;
	[NonSerialized] public PlayerSpawner spawner;
	/// <summary>
	/// Holds one of the PlayerForms values; the animator receives it through
	/// PlayerForms.FORM_INDEX.
	/// </summary>
	[NonSerialized] public byte form;
	[NonSerialized] public float wonder;
	[NonSerialized] public WonderHoop hoop;
	[NonSerialized] public bool canCollectHoop = true;
	[NonSerialized] public PlayerState _playerState = PlayerState.Idle;
	/// <summary>
	/// Grows only while Idle and is zeroed on entering any other state, so it counts time since the
	/// last non-Idle state.
	/// </summary>
	[NonSerialized] public float idleTimer;
	/// <summary>
	/// Set to the starting position in Start; ResetPosition and the pit return her here.
	/// </summary>
	[NonSerialized] public Vector2 checkpoint;
	public bool isLocalPlayer = true;

	/// <summary>
	/// Without control, ReadInput is skipped and a Pose is held until control returns.
	/// </summary>
	bool hasControl = true;
	bool invulnerable;
	/// <summary>
	/// Seconds since the last ChangeState. It stops advancing while the Player group is paused, so
	/// timed states freeze too.
	/// </summary>
	float stateTimer;
	/// <summary>
	/// Holds -1, 0 or 1 from Left and Right; FixedUpdate multiplies it by moveSpeed.
	/// </summary>
	float moveInput;

	#region Accessors
	public bool isMomoko { get { return form == PlayerForms.MOMOKO || form == PlayerForms.WONDER_MOMO; } }
	public Animator animator { get { return animatorBase.animator; } }
	public ProxyCollider baseCollider { get { return moverBase.baseCollider; } }
	#endregion

	protected override void Start()
	{
		base.Start();
		checkpoint = transform.position;
	}

	#region State
	public bool InState(PlayerState state)
	{
		return _playerState == state;
	}

	/// <summary>
	/// Even a change to the current state restarts the timer and replays its sounds, so callers
	/// check InState first where that matters.
	/// </summary>
	void ChangeState(PlayerState state)
	{
		_playerState = state;
		stateTimer = 0f;
		if (state != PlayerState.Idle)
			idleTimer = 0f;
		animatorBase.SetInt("State", (int)state);

		SoundPlayer.PlaySound(PlayerSounds.GetStateEntrySound(state));
		SoundPlayer.PlaySound(PlayerSounds.GetStateEntryVoice(state, playerID));
	}

	public void SetControl(bool control)
	{
		hasControl = control;
		// A continue from the game-over window hands control back to a dead player: she comes
		// back with full health where she fell.
		if (control && Dead)
		{
			Dead = false;
			SetHealth(baseStats.maxHealth);
			ChangeState(PlayerState.Idle);
		}
		// ReadInput no longer runs, so without clearing moveInput FixedUpdate would keep applying
		// the last direction.
		if (!control)
		{
			moveInput = 0f;
			moverBase.Halt();
		}
	}

	public void SetInvulnerable(bool val)
	{
		invulnerable = val;
	}
	#endregion

	#region Stats
	public void SetHealth(float health)
	{
		// Example: with maxHealth 3, Heal(5) from health 2 gives 3, and a pit fall from health 1
		// gives 0.
		baseStats.health = Mathf.Clamp(health, 0f, baseStats.maxHealth);
		spawner.SetEvent(playerID, PlayerMessages.HealthChanged);
	}

	public void Heal(float amount)
	{
		SetHealth(baseStats.health + amount);
	}

	public void Energize(float amount)
	{
		// Negative amounts drain the meter. The default drain of 4 per second empties a full meter
		// in 25 seconds.
		wonder = Mathf.Clamp(wonder + amount, 0f, MAX_WONDER);
		spawner.SetEvent(playerID, PlayerMessages.WonderChanged);
	}

	public void AddToken()
	{
		GameInfo.AddToken();
		spawner.SetEvent(playerID, PlayerMessages.TokensChanged);
	}

	public void SetPlayerForm(byte newForm, bool playEffects)
	{
		form = newForm;
		animatorBase.SetInt("Form", PlayerForms.FORM_INDEX[newForm]);
		// Effects play only when entering a wonder form and only when playEffects is set.
		if (playEffects && PlayerForms.InWonderForm(newForm))
		{
			SoundPlayer.PlaySound(PlayerSounds.GetActionEntrySound(PlayerSounds.PlayerSoundActions.Transform));
			SoundPlayer.PlaySound(PlayerSounds.GetActionEntryVoice(PlayerSounds.PlayerSoundActions.Transform, playerID));
		}
	}
	#endregion

	#region Damage
	protected override void TakeDamage(float d, bool knockdown)
	{
		// No further damage lands during Hit or Knockdown, so each blow grants hitTime or
		// knockdownTime of grace.
		if (invulnerable || Dead || InState(PlayerState.Hit) || InState(PlayerState.Knockdown))
			return;

		base.TakeDamage(d, knockdown);
		spawner.SetEvent(playerID, PlayerMessages.HealthChanged);

		// Only if the base damage left her alive is her attack ended and the stun state entered.
		if (!Dead)
		{
			EndAttack();
			ChangeState(knockdown ? PlayerState.Knockdown : PlayerState.Hit);
		}
	}

	protected override void Die()
	{
		// A second call would otherwise send a second Death message.
		if (Dead)
			return;
		base.Die();
		Dead = true;
		// Health is set directly, so no HealthChanged message is sent; the Death message follows
		// instead.
		baseStats.health = 0f;
		ChangeState(PlayerState.Dead);
		SetControl(false);
		spawner.SetEvent(playerID, PlayerMessages.Death);
	}

	/// <summary>
	/// Below the level's death height: the Pit state (which holds the pause off), its sound and the Pit message.
	/// </summary>
	void FallInPit()
	{
		// FixedUpdate still applies moveInput in the Pit state, so clearing it stops sideways
		// drift during the fall.
		moveInput = 0f;
		ChangeState(PlayerState.Pit);
		SoundPlayer.PlaySound(PlayerSounds.GetActionEntrySound(PlayerSounds.PlayerSoundActions.Pit));
		spawner.SetEvent(playerID, PlayerMessages.Pit);
	}

	/// <summary>
	/// The pit takes its health and she goes back to her checkpoint; with no health left she dies
	/// there, which opens the game-over window.
	/// </summary>
	void LeavePit()
	{
		// She is moved before the damage is taken, so a fatal fall leaves her dead at the
		// checkpoint. Example: health 1 with pitDamage 1 drops to 0 and calls Die.
		ResetPosition();
		ChangeState(PlayerState.Idle);
		SetHealth(baseStats.health - pitDamage);
		if (baseStats.health <= 0f)
			Die();
	}
	#endregion

	#region Update
	protected override void Update()
	{
		base.Update();
		// base.Update still runs while paused; everything after it waits, including stateTimer.
		if (PauseManager.IsPaused(PauseManager.EntityMask.Player))
			return;

		// A token can be inserted in any state, also dead on the game-over countdown.
		if (MomoInput.GetActionStart(playerID, InputAction.Token) && GameInfo.UseToken())
			spawner.SetEvent(playerID, PlayerMessages.TokensChanged);

		stateTimer += Time.deltaTime;

		// Skipped while already in Pit, so the fall and its timer are not restarted every frame.
		if (!Dead && !InState(PlayerState.Pit) && transform.position.y < LevelInfo.instance.levelBounds.deathHeight)
			FallInPit();

		switch (_playerState)
		{
		// A path that ends in its update has already handed control back (EndAuto); its last
		// placement must not turn velocity mode off again.
		case PlayerState.AutoWalk:
			moverBase.SetPosition(walker.UpdateWalker());
			moverBase.useVelocity = !IsAuto();
			return;
		case PlayerState.AutoSlide:
			moverBase.SetPosition(walker.UpdateFloat());
			moverBase.useVelocity = !IsAuto();
			return;
		case PlayerState.AutoJump:
			moverBase.SetPosition(walker.UpdateJump());
			moverBase.useVelocity = !IsAuto();
			return;
		case PlayerState.Dead:
			return;
		case PlayerState.Hit:
			if (stateTimer >= hitTime) ChangeState(PlayerState.Idle);
			return;
		case PlayerState.Knockdown:
			if (stateTimer >= knockdownTime) ChangeState(PlayerState.Idle);
			return;
		case PlayerState.Pose:
			// A pose entered without control holds until SetControl(true), however long poseTime
			// is.
			if (stateTimer >= poseTime && hasControl) ChangeState(PlayerState.Idle);
			return;
		case PlayerState.Pit:
			if (stateTimer >= pitTime) LeavePit();
			return;
		case PlayerState.Idle:
			idleTimer += Time.deltaTime;
			break;
		}

		// The wonder > 0 test makes the transform call happen once, on the frame the meter reaches
		// zero.
		if (PlayerForms.InWonderForm(form) && wonder > 0f)
		{
			Energize(-wonderDrain * Time.deltaTime);
			if (wonder <= 0f)
				spawner.TransformPlayer(playerID);
		}

		if (hasControl)
			ReadInput();

		UpdateMovementState();
	}

	void ReadInput()
	{
		moveInput = 0f;
		// Holding both Left and Right cancels to 0.
		if (MomoInput.GetActionStay(playerID, InputAction.Left)) moveInput -= 1f;
		if (MomoInput.GetActionStay(playerID, InputAction.Right)) moveInput += 1f;
		lookerBase.SetLookDirection((int)moveInput);

		bool grounded = moverBase.TouchingGround;
		// Ducking needs ground, no horizontal input and Down held.
		bool ducking = grounded && moveInput == 0f && MomoInput.GetActionStay(playerID, InputAction.Down);

		// No jump is allowed while in the Land state.
		if (MomoInput.GetActionStart(playerID, InputAction.Jump) && grounded && !InState(PlayerState.Land))
			Jump();

		if (MomoInput.GetActionStart(playerID, InputAction.Kick))
			Kick(grounded, ducking);

		if (MomoInput.GetActionStart(playerID, InputAction.Shoot))
			ThrowHoop(grounded, ducking);

		if (MomoInput.GetActionStart(playerID, InputAction.Henshin))
			Henshin();

		if (MomoInput.GetActionStart(playerID, InputAction.Pose) && grounded)
			Pose();

		if (ducking && !InState(PlayerState.Duck))
			ChangeState(PlayerState.Duck);
	}

	/// <summary>
	/// Runs after ReadInput and picks the movement state in priority order: airborne, touching
	/// down, the landing pause, a held duck, then Run or Idle from the input.
	/// </summary>
	void UpdateMovementState()
	{
		Vector2 velocity = moverBase.MoverTransform.velocity;
		if (!moverBase.TouchingGround || velocity.y > 0f)	// a rising player has left the ground
		{
			// Rising gives Jump even while touching the ground, so a jump started this frame is
			// not turned into Land.
			if (velocity.y > 0f && !InState(PlayerState.Jump)) ChangeState(PlayerState.Jump);
			else if (velocity.y <= 0f && !InState(PlayerState.Fall)) ChangeState(PlayerState.Fall);
		}
		else if (InState(PlayerState.Jump) || InState(PlayerState.Fall))
		{
			ChangeState(PlayerState.Land);
		}
		else if (InState(PlayerState.Land) && stateTimer < landTime)
		{
			// Clearing the input stops her for the first landTime seconds after touching down.
			moveInput = 0f;
		}
		else if (InState(PlayerState.Duck) && MomoInput.GetActionStay(playerID, InputAction.Down) && moveInput == 0f)
		{
		}
		else if (moveInput != 0f && !InState(PlayerState.Run))
		{
			ChangeState(PlayerState.Run);
		}
		else if (moveInput == 0f && !InState(PlayerState.Idle))
		{
			ChangeState(PlayerState.Idle);
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		// In the scripted states the walker places her, so no velocity is applied.
		if (IsAuto() || PauseManager.IsPaused(PauseManager.EntityMask.Player))
			return;

		// Only the horizontal speed is replaced; the mover's vertical velocity is kept, so gravity
		// and jumps go on while she stands still.
		float speed = (InState(PlayerState.Duck) || InState(PlayerState.Pose) || InState(PlayerState.Dead)
			|| InState(PlayerState.Hit) || InState(PlayerState.Knockdown)) ? 0f : moveInput * moveSpeed;
		moverBase.SetVelocity(new Vector2(speed, moverBase.MoverTransform.velocity.y));
	}

	bool IsAuto()
	{
		return InState(PlayerState.AutoWalk) || InState(PlayerState.AutoSlide) || InState(PlayerState.AutoJump);
	}
	#endregion

	#region Actions
	void Jump()
	{
		// The mover closes acceleration times the gap to its target each second, so gravity acts
		// acceleration times as strongly; this start speed reaches jumpHeight under it.
		float gravity = -Physics2D.gravity.y * moverBase.acceleration;
		Vector2 velocity = moverBase.MoverTransform.velocity;
		velocity.y = Mathf.Sqrt(2f * gravity * jumpHeight);
		moverBase.MoverTransform.velocity = velocity;
		ChangeState(PlayerState.Jump);
	}

	void Kick(bool grounded, bool ducking)
	{
		string attackName;
		PlayerSounds.PlayerSoundActions sound;
		// In the air the aerial kick is chosen whatever Down does, since ducking needs ground.
		if (!grounded)
		{
			attackName = PlayerAttacks.Aeroscrew;
			sound = PlayerSounds.PlayerSoundActions.SplitsKick;
		}
		else if (ducking)
		{
			attackName = PlayerAttacks.DownwardKick;
			sound = PlayerSounds.PlayerSoundActions.LowKick;
		}
		else
		{
			attackName = PlayerAttacks.HighKick;
			sound = PlayerSounds.PlayerSoundActions.HighKick;
		}

		// A kick pressed while an attack is running is ignored.
		if (baseStats.attack.isAttacking)
			return;
		TriggerAttack(attackName, this);
		animatorBase.SetTrigger("Kick");
		SoundPlayer.PlaySound(PlayerSounds.GetActionEntrySound(sound));
		SoundPlayer.PlaySound(PlayerSounds.GetActionEntryVoice(sound, playerID));
	}

	void ThrowHoop(bool grounded, bool ducking)
	{
		// A throw needs a hoop that is not already in flight.
		if (hoop == null || hoop.isThrown)
			return;

		WonderHoop.ThrowType type = !grounded ? WonderHoop.ThrowType.Jumping
			: ducking ? WonderHoop.ThrowType.Ducking
			: moveInput != 0f ? WonderHoop.ThrowType.Running
			: WonderHoop.ThrowType.Standing;

		bool up = MomoInput.GetActionStay(playerID, InputAction.Up);
		// Down while ducking is the duck itself, so it does not aim the throw downward. Example:
		// running with Up held gives UpDiag, and standing with Up held gives Up.
		bool down = !ducking && MomoInput.GetActionStay(playerID, InputAction.Down);
		WonderHoop.ThrowDirection direction = up ? (moveInput != 0f ? WonderHoop.ThrowDirection.UpDiag : WonderHoop.ThrowDirection.Up)
			: down ? (moveInput != 0f ? WonderHoop.ThrowDirection.DownDiag : WonderHoop.ThrowDirection.Down)
			: WonderHoop.ThrowDirection.Normal;

		hoop.Throw(lookerBase.GetLookDirection(), type, direction);
		animatorBase.SetTrigger("Throw");
		SoundPlayer.PlaySound(PlayerSounds.PlayerSound.HoopThrow);
		spawner.SetEvent(playerID, PlayerMessages.HoopThrown);
	}

	public void CollectHoop()
	{
		if (canCollectHoop)
			hoop.Collect(playerID);
	}

	void Henshin()
	{
		// In a wonder form a press always calls TransformPlayer; otherwise it needs
		// HENSHIN_WONDER, 37.5 of 100.
		if (PlayerForms.InWonderForm(form) || wonder >= HENSHIN_WONDER)
			spawner.TransformPlayer(playerID);
	}

	public void Pose()
	{
		// Input is cleared and the mover halted before entering Pose, in which FixedUpdate keeps
		// horizontal speed at zero until Update returns her to Idle.
		moveInput = 0f;
		moverBase.Halt();
		ChangeState(PlayerState.Pose);
		animatorBase.SetTrigger("Pose");
		SoundPlayer.PlaySound(PlayerSounds.PlayerSound.TransformPose);
		spawner.SetEvent(playerID, PlayerMessages.PoseEnter);
	}
	#endregion

	#region Scripted movement
	public void EnterScene(bool control)
	{
		// Enter has no case in the Update switch, so UpdateMovementState replaces it on the next
		// unpaused frame: with Jump or Fall in the air, and Idle or Run on the ground.
		ChangeState(PlayerState.Enter);
		SetControl(control);
	}

	public void FaceDirection(int direction)
	{
		lookerBase.SetLookDirection(direction);
	}

	public void ResetPosition()
	{
		// Halting first keeps the old velocity from carrying her away from the checkpoint.
		moverBase.Halt();
		transform.position = checkpoint;
	}

	public void SetSlide(Vector2 position, Action callback)
	{
		StartAuto(PlayerState.AutoSlide, position, callback);
	}

	public void SetAutoJump(Vector2 position, Action callback)
	{
		StartAuto(PlayerState.AutoJump, position, callback);
	}

	void StartAuto(PlayerState state, Vector2 position, Action callback)
	{
		ChangeState(state);
		// EndAuto is the walker's destination callback, and the caller's callback is added beside
		// it; meanwhile Update moves her along the path each frame.
		walker.SetDestination(transform.position, position, EndAuto);
		walker.AddDestinationCallback(callback);
	}

	void EndAuto()
	{
		// Gives the mover back to velocity control, which the auto states turn off through IsAuto.
		moverBase.useVelocity = true;
		moverBase.Halt();
		ChangeState(PlayerState.Idle);
	}
	#endregion
}
