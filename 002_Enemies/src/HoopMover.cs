/*
 * Drives the hoop's rigidbody. Each throw configuration maps to a force, gravity scale and drag
 * from the inspector array, and SetMovementType applies them on a throw. Collisions and enemy hits
 * call Bounce, which switches to bounce mode, informs the WonderHoop, spawns a particle on surface
 * bounces and plays a bounce sound that gets quieter with each bounce. isBounceAttack separates
 * bounces caused by enemy hits from bounces off surfaces.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HoopMover : MoverBase {
	/// <summary>
	/// Reference physics step; throw forces are divided by fixedDeltaTime / kFixedDelta so the
	/// speed a throw gives does not depend on the physics step.
	/// </summary>
	private const float kFixedDelta = 0.01f;
	private const float kBoundsRatio = 10.0f;

	[System.Serializable]
	public class VelocityControls {
		public WonderHoop.ThrowConfigurations throwEnergy;
		public Vector2 force;
		public float gravityScale = 1.0f;
		public float friction = 0.1f;
	}
	private bool bounceHit;
	private int bounceCounter;

	public bool isBounceAttack;
	public GameObject bounceParticle;
	public VelocityControls[] velocityControls;
	public Dictionary<WonderHoop.ThrowConfigurations, VelocityControls> velocityDictionary = new Dictionary<WonderHoop.ThrowConfigurations, VelocityControls>();

	private WonderHoop.ThrowConfigurations throwType;

	/// <summary>
	/// Clearing the flag resets the bounce count and the attack flag, so the next bounce plays at
	/// full volume and counts from one.
	/// </summary>
	public bool isBounce {
		get { return bounceHit; }
		set { 
			bounceHit = value;
			if (!value) {
				bounceCounter = 0;
				isBounceAttack = false;
			}
		}
	}

	protected override void Awake() {
		base.Awake();
		epsilon = 0.2f;
		onGroundDistance = 0.15f;
		// Dictionary.Add throws if two entries share a throwEnergy; the array is dropped
		// afterwards, so velocityControls is null after Awake.
		for(int i = 0; i < velocityControls.Length; i ++) {
			velocityDictionary.Add(velocityControls[i].throwEnergy, velocityControls[i]);
		}
		velocityControls = null;
	}

	public void HitEnemy() {
		HitEnemyBasic();
		WonderCounter.instance.Increment();
	}
	public void HitEnemyBasic() {
		isBounceAttack = true;
		Vector2 velocity = this.velocity;
		// Faster hoops shake harder: at squared speed 170, mod is 1, and with a wonder count of 4
		// the intensity is 1 + 1 + 1 = 3.
		float mod = velocity.sqrMagnitude / 170f;
		float delay = .25f;
		float intensity = 1 + mod + WonderCounter.instance.count*0.25f;
		GameCamera.instance.ShakeScreen (delay, intensity, null);
		Bounce();
	}
	protected override void EnterCollision(Collision2D collision) {
		// A surface contact never counts as an enemy bounce, so the attack flag is cleared before
		// bouncing at the first contact point.
		isBounceAttack = false;
		Bounce(collision.contacts[0].point);
	}
	public override void FixedUpdate() {
		if (PauseManager.IsPaused(PauseManager.EntityMask.WonderHoop))
			return;
		velocity = MoverTransform.velocity;
		TestGround();
		// Ducking throws (stance bit 0x2) go back to gravity scale 1 once the hoop leaves the
		// ground.
		if(((byte)throwType & (byte)WonderHoop.ThrowType.Ducking) > 0 && !TouchingGround)
			MoverTransform.gravityScale = 1;
	}
	protected override void GetStartEndPoints(out Vector2 start, out Vector2 end) {
		// The ground probe runs along the collider's bottom, inset by epsilon at each side and
		// lowered by onGroundDistance.
		start = (Vector2)baseCollider.transform.position + new Vector2(- (baseCollider.bounds.width / 2f - epsilon), - (baseCollider.bounds.height / 2f + onGroundDistance));
		end = (Vector2)baseCollider.transform.position + new Vector2(baseCollider.bounds.width / 2f - epsilon, - (baseCollider.bounds.height / 2f + onGroundDistance));
	}

	public void SetMovementType(int direction, WonderHoop.ThrowConfigurations throwConfigurations) {
		useVelocity = false;
		throwType = throwConfigurations;
		// A surface bounce keeps the current velocity and only changes gravity and drag; an enemy
		// bounce takes the else branch and gets a fresh BounceMode force from the dictionary.
		if(throwConfigurations == WonderHoop.ThrowConfigurations.BounceMode && !isBounceAttack)
		{
			onGroundDistance = 0.15f;
			MoverTransform.gravityScale = 1f;
			MoverTransform.drag = 0.75f;
		} 
		else {
			onGroundDistance = 0.25f;
			Vector2 vel = Vector2.zero;
			VelocityControls control;
			if(velocityDictionary.TryGetValue(throwConfigurations, out control)) {
				// An entry with zero force falls back to the same stance with Normal direction:
				// StandingUp (0x21) keeps its low nibble 0x1 and becomes StandingNormal (0x11).
				if(throwConfigurations != WonderHoop.ThrowConfigurations.NotThrown && control.force.sqrMagnitude == 0) {
					WonderHoop.ThrowType type = (WonderHoop.ThrowType)(throwConfigurations & (WonderHoop.ThrowConfigurations)(0x0F));
					WonderHoop.ThrowConfigurations newConfig = (WonderHoop.ThrowConfigurations)((byte)type | (byte)WonderHoop.ThrowDirection.Normal);
					Debug.Log("Zero velocity found at " + throwConfigurations + ".  Replacing with: " + newConfig);
					velocityDictionary.TryGetValue(newConfig, out control);
				}
				vel = control.force;
				MoverTransform.gravityScale = control.gravityScale;
				MoverTransform.drag = control.friction;
			} else {
				vel = Vector2.zero;
				MoverTransform.gravityScale = 1.0f;
				MoverTransform.drag = 0.1f;
			}
			// Velocity is zeroed so the new force does not add to earlier motion; direction only
			// flips the horizontal component.
			MoverTransform.velocity = Vector2.zero;
			vel.x *= direction;
			// With fixedDeltaTime 0.02, mod is 2 and the force is halved, giving the same velocity
			// change as a full force over a 0.01 step.
			float mod = Time.fixedDeltaTime / kFixedDelta;
			MoverTransform.AddForce(vel / mod);
		}
	}
	private void Bounce(Vector3 pos) {
		WonderHoop wonderHoop = gameObject.GetComponent<WonderHoop>();
		float magnitude = velocity.sqrMagnitude;

		// An enemy bounce re-launches on the first or second bounce or while squared speed is
		// above 1; a surface bounce re-launches only on the first contact after a throw.
		bool condition1 =  (isBounceAttack && bounceCounter <= 1) || (isBounceAttack && magnitude > 1);
		bool condition2 = !isBounce && throwType != WonderHoop.ThrowConfigurations.NotThrown;
		if(condition1 || condition2) {
			// The sign of the horizontal velocity sets the direction, so a hoop with no horizontal
			// speed gets no horizontal force.
			SetMovementType(Math.Sign(velocity.x), WonderHoop.ThrowConfigurations.BounceMode);
			wonderHoop.Bounce();
			isBounce = true;
			if(!isBounceAttack && bounceParticle) {
				GameObject particle = GameObject.Instantiate(bounceParticle, pos, Quaternion.identity) as GameObject;
				particle.AddComponent<TimedLife>().lifeTime = 5.0f;
			}
		}
		bounceCounter ++;
		// Surface bounces make the hoop stale; enemy bounces clear the stale state.
		wonderHoop.SetStale(!isBounceAttack);
		// Volume falls as 1, 1/2, 1/3 with each bounce counted since isBounce was last cleared.
		float volume = 1f / bounceCounter;
		SoundPlayer.SetSoundVolume(PlayerSounds.PlayerSound.HoopFloorBounce, volume);
		SoundPlayer.PlaySound(PlayerSounds.PlayerSound.HoopFloorBounce);
	}
	private void Bounce() {
		Bounce(transform.position);
	}
}
