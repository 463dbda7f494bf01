/*
 * Extends Entity with the movement settings that AutoWalker reads on each call, and with the
 * mover, looker and animator components on the same object. Awake creates the AutoWalker and
 * routes its jump start and end to the virtual AutoJumpStart and AutoJumpEnd hooks. Non-knockdown
 * damage starts a colour flicker, and ChangeState gives subclasses ordered exit and enter hooks
 * around each state change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// These attributes make sure the GetComponent calls in Awake find these components.
/// </summary>
[RequireComponent (typeof(MoverBase))]
[RequireComponent (typeof(LookerBase))]
[RequireComponent (typeof(AnimatorBase))]

public class MobileEntity : Entity {

	///Inspector fields

	//Movement fields
	public float moveSpeed;
	public float jumpHeight;
	/// <summary>
	/// When the ground ahead differs from the current ground by more than this height, AutoWalker
	/// looks for a jump.
	/// </summary>
	public float maxFallDistance;
	/// <summary>
	/// Multiplies walk speed to give the jump's progress speed.
	/// </summary>
	public float jumpSpeed = 1;
	/// <summary>
	/// Measured in jump-progress units, not seconds: the part of the jump before the arc begins.
	/// </summary>
	public float jumpAnticipation;
	/// <summary>
	/// Also in jump-progress units, compared against AutoWalker's JumpAnimationTime.
	/// </summary>
	public float landTime = 0.2f; //little time to freeze before allowing movement input after jumping/ learning

	//Boss specific AI
	public Transform projectileSpawnPoint; //What point to spawn a projectile from

	/// <summary>
	/// Its collider is bound to this entity in Awake, but it is not in the named attack dictionary,
	/// so TriggerAttack cannot start it.
	/// </summary>
	public Attack collision;

	///Internal fields
	protected static WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
	protected const float flickerTime = .05f; //flickering during damage

	//Components
	[NonSerialized]protected AnimatorBase animatorBase;
	[NonSerialized]protected MoverBase moverBase;
	[NonSerialized]protected LookerBase lookerBase;
	
	//Movement
	protected AutoWalker walker;
	/// <summary>
	/// In the code shown, this is changed only through ChangeState.
	/// </summary>
	[NonSerialized]protected EntityState eState;
	private ProjectilePatternSpawner projectileSpawner; //Projectile spawner


	//Accessors
	internal AnimatorBase AnimatorBase { get { return animatorBase; } }
	internal MoverBase MoverBase { get { return moverBase; } }	
	internal LookerBase LookerBase { get { return lookerBase; } }
	internal AutoWalker Walker { get { return walker; } }
	public ProjectilePatternSpawner ProjectileSpawner { get { return projectileSpawner; } private set { projectileSpawner = value; } }

	///Methods
	protected override void Awake () {
		// Runs first so that health and the attack dictionary exist before anything here uses
		// them.
		base.Awake();
		walker = new AutoWalker(this);
		// Fires only for jumps from StartJump, not for careless hops.
		walker.AddJumpStartCallback(AutoJumpStart);
		walker.AddJumpEndCallback(AutoJumpEnd);
		animatorBase = gameObject.GetComponent<AnimatorBase>();
		moverBase = gameObject.GetComponent<MoverBase>();
		lookerBase = gameObject.GetComponent<LookerBase>();
		if(collision.attackCollider)
			collision.attackCollider.entity = this;
		// Optional: ProjectileSpawner stays null if the spawn point is missing or has no spawner.
		if(projectileSpawnPoint != null && projectileSpawnPoint.GetComponent<ProjectilePatternSpawner>())
			ProjectileSpawner = projectileSpawnPoint.GetComponent<ProjectilePatternSpawner>(); //Gettin the projectile spawner
	}	

	protected override void Start () {
		base.Start();
	}

	public override void TriggerAttack(string triggerName, Entity emitter)
	{
		base.TriggerAttack(triggerName, emitter);
	}

	/// <summary>
	/// Alternates grey and the given colour, holding each for flickerTime, and waits out any pause
	/// of the Player mask between steps.
	/// </summary>
	protected IEnumerator Flicker(Color flickerColor) {
		while(PauseManager.IsPaused(PauseManager.EntityMask.Player))
			yield return waitFrame;
		var baseColor = flickerColor;
		animatorBase.SetBaseColor(Color.grey);
		yield return new WaitForSeconds(flickerTime);
		while(PauseManager.IsPaused(PauseManager.EntityMask.Player))
			yield return waitFrame;
		animatorBase.SetBaseColor(baseColor);
		yield return new WaitForSeconds(flickerTime);
		while(PauseManager.IsPaused(PauseManager.EntityMask.Player))
			yield return waitFrame;
		animatorBase.SetBaseColor(Color.grey);
		yield return new WaitForSeconds(flickerTime);
		// This loop body runs once and then breaks, ending the flash on the base colour.
		do {
			while(PauseManager.IsPaused(PauseManager.EntityMask.Player))
				yield return waitFrame;
			animatorBase.SetBaseColor(baseColor);
			yield return new WaitForSeconds(flickerTime);
			while(PauseManager.IsPaused(PauseManager.EntityMask.Player))
				yield return waitFrame;
			animatorBase.SetBaseColor(baseColor);
			break;
		} while (true);
	}

	/// <summary>
	/// Only the one-argument overload flickers. Knockdown hits reach TakeDamage(float, bool)
	/// directly and skip this, and the flicker still starts if the damage killed the entity.
	/// </summary>
	protected override void TakeDamage(float d) {
		base.TakeDamage(d);
		if(animatorBase)
			StartCoroutine(Flicker(Color.white));
	}

	/// <summary>
	/// ExitState runs while eState still holds the old state, so it can see what is being left.
	/// Changing to the same state still runs both hooks.
	/// </summary>
	protected virtual void ChangeState(EntityState newState) {
		ExitState();
		eState = newState;
		EnterState();
	}

	//Callbacks methods
	protected virtual void AutoJumpStart() {
		
	}
	protected virtual void AutoJumpEnd() {
		
	}
	protected virtual void EnterState() {
		
	}
	protected virtual void ExitState() {
		
	}

	//Enums
	public enum EntityState: byte {
		Idle = 0,
		Move = 1,
		Attack = 2,
		Rush = 3,
		Hit = 4,
		Dead = 5,
		/// <summary>
		/// This is an alias of Dead, so COUNT counts six distinct values.
		/// </summary>
		Destroyed = Dead,
		COUNT = 6, //Count
	}
}
