/*
 * Moves a Rigidbody2D either by easing its velocity toward a target set through SetVelocity or,
 * once SetPosition is used, by placing the transform directly. Each FixedUpdate also casts a short
 * line under the body against groundLayers and keeps the result as a CollidedBelow bit.
 * TouchingGround reads that bit, and SetVelocity uses it to decide whether to add gravity. Pauses
 * that include the player mover bit sleep the body and restore its saved settings afterward,
 * unless moveWhilePaused is set.
 */
using UnityEngine;

public class MoverBase : MonoBehaviour, IMover
{
	struct MoverInfo
	{
		public Vector2 velocity;
		public float mass;
		public float drag;
		public float angularDrag;
		public float gravityScale;
		public bool fixedAngle;
		public bool isKinematic;
		public RigidbodyInterpolation2D interpolation;
		public RigidbodySleepMode2D sleepMode;
		public CollisionDetectionMode2D collisionDetectionMode;
	}

	public float onGroundDistance = 0.15f;
	public bool useGravity = true;
	public bool useVelocity = true;

	/// <summary>
	/// Pulls each end of the ground line inward; nothing in this class assigns it, so it stays 0
	/// unless a subclass sets it.
	/// </summary>
	protected float epsilon;
	protected Rigidbody2D mover;
	protected bool moveWhilePaused;

	public ProxyCollider baseCollider;
	public LayerMask groundLayers;

	public Vector2 velocity { get; protected set; }
	protected Vector2 newVelocity;
	protected Vector2 previousPosition;
	protected Vector2 deltaPosition;
	protected CollisionFlags collisionFlags;
	protected float moveTimer;

	public float acceleration = 1f;
	protected bool paused = true;
	MoverInfo mi;
	bool recorded;

	/// <returns>The mover object's rigidbody.</returns>
	public Rigidbody2D MoverTransform 
	{
		get { return mover; }
	}

	public Rigidbody2D rigidybody2D { get { return mover; } }

	public Vector2 MovementDelta
	{
		get { return velocity; }
	}

	public bool TouchingGround
	{
		// Reflects the line cast of the last FixedUpdate, so it can lag one physics step behind
		// the body.
		get { return (collisionFlags & CollisionFlags.CollidedBelow) != 0; }
	}

	#region Unity Functions
	protected virtual void Awake()
	{
		mover = gameObject.rigidbody2D;
	}

	// Use this for initialization
	protected virtual void Start()
	{
		// if there is a collider, and it's not null
		if( baseCollider )
		{
			// register for callbacks
			baseCollider.RegisterForCollisionEvent( ProxyCollider.CollisionEvent.Enter, EnterCollision );
			baseCollider.RegisterForCollisionEvent( ProxyCollider.CollisionEvent.Stay, StayCollision );
			baseCollider.RegisterForCollisionEvent( ProxyCollider.CollisionEvent.Exit, ExitCollision );

			baseCollider.RegisterForTriggerEvent( ProxyCollider.TriggerEvent.Enter, EnterTrigger );
			baseCollider.RegisterForTriggerEvent( ProxyCollider.TriggerEvent.Stay, StayTrigger );
			baseCollider.RegisterForTriggerEvent( ProxyCollider.TriggerEvent.Exit, ExitTrigger );
		}

		// A body set to move while paused never registers, so OnPause and the pause check in
		// FixedUpdate stay idle for it.
		if(!moveWhilePaused) PauseManager.RegisterPauseHandler(OnPause);
	}

	public void CancelPauseHandler()
	{
		PauseManager.UnregisterPauseHandler(OnPause);
		if(rigidbody2D) rigidbody2D.WakeUp();
		
		// From here on OnPause returns at once and FixedUpdate keeps running during pauses.
		moveWhilePaused = true;
	}

	protected void OnDestroy()
	{
		PauseManager.UnregisterPauseHandler(OnPause);
	}

	/// <summary>
	/// Sleeps the body on the first pause that includes the player mover bit and wakes it once that
	/// bit clears; the recorded flag keeps a repeated pause from overwriting the recorded state.
	/// </summary>
	void OnPause(ushort pauses)
	{
		if(moveWhilePaused) return;

		if((pauses & (ushort)PauseManager.EntityMask.playerMover) > 0)
		{
			if(!recorded)
			{
				RecordMoverInfo();
				recorded = true;
				rigidbody2D.Sleep();
			}
		}
		else if(recorded)
		{
			recorded = false;
			rigidbody2D.WakeUp();
			RestoreMoverInfo();
		}
	}

	public void Halt()
	{
		if( useVelocity )
		{
			MoverTransform.velocity = Vector2.zero;
			newVelocity = Vector2.zero;
		}
	}

	public void SetVelocity( Vector2 vel )
	{
		if( useVelocity )
		{
			newVelocity = vel;

			// Gravity is folded into the target rather than accumulated: with gravity (0, -9.81),
			// an airborne call with (3, 0) aims at (3, -9.81), and the same call on the ground
			// aims at (3, 0).
			if( useGravity && !TouchingGround )
			{
				newVelocity += Physics2D.gravity;
			}
		}
		else
		{
			// Without velocity control the request becomes a one-off force scaled by 10000, and
			// newVelocity is left as it was.
			mover.AddForce( vel * 10000 );
		}
	}

	void RecordMoverInfo()
	{
		mi.velocity = mover.velocity;
		mi.drag = mover.drag;
		mi.angularDrag = mover.angularDrag;
		mi.gravityScale = mover.gravityScale;
		mi.fixedAngle = mover.fixedAngle;
		mi.isKinematic = mover.isKinematic;
		mi.interpolation = mover.interpolation;
		mi.sleepMode = mover.sleepMode;
		mi.collisionDetectionMode = mover.collisionDetectionMode;
	}

	void RestoreMoverInfo()
	{
		mover.velocity = mi.velocity;
		mover.drag = mi.drag;
		mover.angularDrag = mi.angularDrag;
		mover.gravityScale = mi.gravityScale;
		mover.fixedAngle = mi.fixedAngle;
		mover.isKinematic = mi.isKinematic;
		mover.interpolation = mi.interpolation;
		mover.sleepMode = mi.sleepMode;
		mover.collisionDetectionMode = mi.collisionDetectionMode;
	}

	public void SetPosition( Vector2 pos )
	{
		// Nothing in this class sets useVelocity back to true, so from here FixedUpdate stops
		// steering the rigidbody and Halt does nothing.
		useVelocity = false;
		// This velocity is the displacement since the previous placement, not a rate per second:
		// moving from (0, 0) to (0.5, 0) reports (0.5, 0).
		velocity = pos - previousPosition;
		transform.position = pos;
		previousPosition = pos;
	}

	public void SetGravity( float newGrav )
	{
		MoverTransform.gravityScale = newGrav;
	}

	public virtual void FixedUpdate()
	{
		if(!moveWhilePaused && PauseManager.IsPaused(PauseManager.EntityMask.playerMover)) return;

		if( useVelocity )
		{
			// if they are not the same
			if( MoverTransform.velocity != newVelocity )
			{
				// do a clean snap
				if( acceleration == float.PositiveInfinity )
				{
					MoverTransform.velocity = newVelocity;
				}
				// otherwise lerp to the new velocity
				else
				{
					// Closes acceleration × fixedDeltaTime of the gap per step, so 1 × 0.02 closes
					// 2 percent; PositiveInfinity takes the snap branch instead.
					MoverTransform.velocity += ( newVelocity - MoverTransform.velocity ) * acceleration * Time.fixedDeltaTime;
				}
			}

			// Keeps the velocity the rigidbody actually has after easing, and the position from
			// which SetPosition measures its first displacement.
			velocity = MoverTransform.velocity;
			previousPosition = (Vector2)transform.position;
		}

		TestGround();
	}

	protected void TestGround()
	{
		Vector2 start, end;
		GetStartEndPoints( out start, out end );

		// check if I'm touching the ground
		if( Physics2D.Linecast( start, end, groundLayers ) )
		{
			collisionFlags |= CollisionFlags.CollidedBelow;
		}
		else
		{
			collisionFlags &= ~CollisionFlags.CollidedBelow;
		}
	}

	protected virtual void GetStartEndPoints( out Vector2 start, out Vector2 end )
	{
		// shoot it underneath the player character
		if( baseCollider )
		{
			// pass out the points
			start = baseCollider.center + new Vector2( -( baseCollider.bounds.width/2 - epsilon ), -( baseCollider.bounds.height / 2 + onGroundDistance ) );
			// The line sits onGroundDistance below the collider's bottom edge: width 1, height 2,
			// epsilon 0 and distance 0.15 give a line from center + (-0.5, -1.15) to center +
			// (0.5, -1.15).
			end = baseCollider.center + new Vector2( baseCollider.bounds.width/2 - epsilon, -( baseCollider.bounds.height / 2 + onGroundDistance ) );
		}
		// default to the transform center
		else
		{
			// With no collider the line shrinks to a point at the transform's position.
			start = end = transform.position;
		}
	}

	/// <summary>
	/// Shows where the ground test line is
	/// </summary>
	protected void OnDrawGizmos()
	{
		if( TouchingGround )
		{
			Gizmos.color = Color.green;
		}
		else
		{
			Gizmos.color = Color.red;
		}

		Vector2 start, end;
		GetStartEndPoints( out start, out end );

		// draw the line used to test for the ground
		Gizmos.DrawLine( start, end );
	}

	protected virtual void EnterCollision( Collision2D col )
	{

	}

	protected virtual void StayCollision( Collision2D col )
	{

	}

	protected virtual void ExitCollision( Collision2D col )
	{

	}

	protected virtual void EnterTrigger( Collider2D col )
	{

	}

	protected virtual void StayTrigger( Collider2D col )
	{

	}

	protected virtual void ExitTrigger( Collider2D col )
	{

	}
	#endregion

	public void ToggleGravity(bool on, float scale = 1.0f)
	{
		if(on)
		{
			mover.gravityScale = scale;
			useGravity = true;
		}
		else
		{
			// Clearing useGravity also stops SetVelocity from adding gravity to its target.
			mover.gravityScale = 0.0f;
			useGravity = false;
		}
	}

	// A boss can take its last hit only while its body can be hit.
	public bool CanTakeDamage { get { return baseCollider && baseCollider.collider2D.enabled; } }
}
