/*
 * Drives an enemy through state objects built in Awake, one per entity state value. Each tick the
 * state is chosen by precedence: an active override (swing while attacking, hit when damaged),
 * then the current stateTransitions entry, then eState. FixedUpdate runs that state's Execute and,
 * with no override active, moves to the next entry once its minTime has passed. Movement follows
 * the motion type: patrol legs, hovering, jumping along the level path, or homing on the closest
 * player. The walker's arrival callbacks call SetBehaviour to move the sequence on.
 */
using UnityEngine;
using System;

namespace Enemies
{
	public class Enemy : MobileEntity
	{
		//
		// Nested Types
		//
		public enum MotionType
		{
			Static,
			Hover,
			Patrol,
			Jumper,
			Kamikaze,
			Enter
		}

		/// <summary>
		/// One step of the transition list: the entity state to run and the minimum seconds before
		/// FixedUpdate moves on; a minTime of PositiveInfinity never times out, and AdvanceKamikaze
		/// then aims past the player.
		/// </summary>
		[Serializable]
		public class EnemyStateNode
		{
			public MobileEntity.EntityState _state = MobileEntity.EntityState.Idle;
			public float minTime = 1.0f;

			public int state
			{
				get
				{
					return (int)_state;
				}
			}
		}

		//
		// Fields
		//
		public EntitySounds m_entitySounds = default(EntitySounds);
		public VoiceSet m_voiceSet;
		public EntityEffects m_entityEffects;
		public bool m_enable = true;
		public MotionType m_motionType;
		public AnimationCurve m_floatCurve;
		public EnemyStateNode[] stateTransitions;
		public bool m_randomTransition;
		public float patrolDistance = 0.5f;
		public DropTypes m_dropType = DropTypes.Any;
        public Vector2 m_motionOffset = Vector2.zero;
		public float kamikazeRange = 8.0f;
		public bool m_trackingPlayer;
		public bool m_ignoreCulling;
		public bool m_preRendered;
		public bool m_ignoreAirborneHits;

		private bool hasSetBehaviour = false;
		internal EnemyState[] m_enemyStates;
		/// <summary>
		/// -1 means no list entry is active and enemyState falls back to eState; otherwise this
		/// indexes stateTransitions, not m_enemyStates.
		/// </summary>
		protected int stateIndex = -1;
		private EnemyState m_stateOverride;
		/// <summary>
		/// Seconds spent in the current list entry; EnterState zeroes it and FixedUpdate adds each
		/// fixed step while no override is active.
		/// </summary>
		protected float m_state_timer;
		public string currentState;
		private float floatTime;
		/// <summary>
		/// Last position produced by the walker; AdvancePatrol starts each new leg from here.
		/// </summary>
		private Vector2 m_newPosition = Vector2.zero;
		/// <summary>
		/// Incremented before each leg; odd counts head to patrolPosition2 and even counts to
		/// patrolPosition1, so the first leg goes to patrolPosition2.
		/// </summary>
		private int m_patrolCount;
		private Vector2 patrolPosition1;
		private Vector2 patrolPosition2;
		private Vector2 m_startPosition;

		//
		// Properties
		//
		protected bool HasSetBehaviour
		{
			get
			{
				return this.hasSetBehaviour;
			}
			set
			{
				this.hasSetBehaviour = value;
			}
		}

		internal EnemyState stateOverride
		{
			get
			{
				return this.m_stateOverride;
			}
			set
			{
				this.m_stateOverride = value;
			}
		}

		/// <summary>
		/// Reading this also writes the chosen state's name into currentState. With stateIndex 1
		/// and stateTransitions[1]._state cast to 3, the result is m_enemyStates[3], the rush
		/// state; the enum's integer value is the array index, so it must fall in the six slots
		/// Awake fills.
		/// </summary>
		internal EnemyState enemyState
		{
			get
			{
				if (this.stateOverride != null)
				{
					this.currentState = this.stateOverride.ToString();
					return this.stateOverride;
				}
				else
				{
					if (this.stateIndex >= 0)
					{
						int state = this.stateTransitions[this.stateIndex].state;
						this.currentState = this.m_enemyStates[state].ToString();
						return this.m_enemyStates[state];
					}
					return this.m_enemyStates[(int)this.eState];
				}
			}
		}

		/// <summary>
		/// Setting true passes -1 to the looker and false passes 1.
		/// </summary>
		public bool isFacingLeft { get { return lookerBase.IsLookingLeft(); } set { lookerBase.SetLookDirection(value ? -1 : 1); } }

		// Speed ramp over a jump's progress (AutoWalker), keyed 0 to 1.
		public AnimationCurve jumpCurve = new AnimationCurve();
		// Set by spawners and the entry state.
		public bool invulnerable;
		public bool menuSetup;
		public bool useEnterCallback;
		public Vector3 controlPoint;
		public float lifeTime;

		//
		// Methods
		//
		public virtual void SetMovePosition(Vector2 position)
		{
			// SetBehaviour is handed to the walker as its callback, so the state sequence
			// continues from there.
			walker.SetDestination(this.transform.position, position, SetBehaviour);
		}

		protected override void Awake()
		{
			if (GameInfo.hardEnemies)
			{
				this.baseStats.maxHealth *= 2.0f;
			}
			base.Awake();
            // Recorded before Start adds m_motionOffset, so Patrol and Hover enemies can be put
            // back here after their points are computed from the offset position.
            m_startPosition = this.transform.position;
            m_newPosition = this.transform.position;
			// Slot order must match the integer values of EntityState, since enemyState and
			// GetState index by them; the rush state receives the move state instance from slot 1.
			this.m_enemyStates = new EnemyState[6];
			this.m_enemyStates[0] = new EnemyIdle(this);
			this.m_enemyStates[1] = new EnemyMove(this);
			this.m_enemyStates[2] = new EnemySwing(this);
			this.m_enemyStates[3] = new EnemyRush(this, this.m_enemyStates[1] as EnemyMove);
			this.m_enemyStates[4] = new EnemyHit(this);
			this.m_enemyStates[5] = new EnemyDeath(this);
		}

		protected override void Start()
		{
			base.Start();
			// The collider becomes a trigger, gravity is zeroed and rotation locked; position is
			// set directly through the walker and SetPosition.
			this.moverBase.baseCollider.GetComponent<Collider2D>().isTrigger = true;
			this.moverBase.MoverTransform.gravityScale = 0.0f;
			this.moverBase.MoverTransform.fixedAngle = true;
			this.transform.position += (Vector3)this.m_motionOffset;
			// A disabled enemy skips setup here; the first later SetBehaviour runs SetupEnemy
			// because HasSetBehaviour is still false.
			if (this.m_enable == true)
			{
				this.SetupEnemy();
				if (m_motionType == MotionType.Patrol || m_motionType == MotionType.Hover)
                    transform.position = m_startPosition;
				this.SetBehaviour();
			}
			
			walker.AddJumpFXCallback(DoJumpFX);
		}

		/// <summary>
		/// Attacks are refused while a patrolling enemy is airborne in its move state or while it
		/// is entering; otherwise it turns toward the launcher, and equal x positions give a look
		/// direction of 0.
		/// </summary>
		public override void TriggerAttack(string attackName, Entity launcher)
		{
			if (m_motionType == MotionType.Patrol && moverBase.TouchingGround == false
				&& this.enemyState is EnemyMove)
			{
				return;
			}

			if (this.enemyState is EnemyEnter)
			{
				return;
			}

			int dir;

			Vector3 pos = launcher.transform.position;
			dir = Math.Sign(pos.x - this.transform.position.x);

			lookerBase.SetLookDirection(dir);

			base.TriggerAttack(attackName, launcher);
		}

		protected override void Attack(Attack attack)
		{
            // A pre-rendered enemy attacks only when already facing the closest player; otherwise
            // the animation trigger, sounds and base attack are all skipped.
            if (m_preRendered)
            {
                Vector3 pos = PlayerSpawner.GetClosestPlayer(transform.position).MoverBase.baseCollider.center;
                float dir = Math.Sign(pos.x - this.transform.position.x);
                if (dir != lookerBase.GetLookDirection())
                {
                    return;
                }
            }
            if (attack.attackStats.type == AttackType.Swing)
			{
				// A swing resets its own cooldown and runs as an override on slot 2 until
				// EndAttack clears it.
				attack.currentTime = attack.attackStats.cooldown;
				this.stateOverride = this.m_enemyStates[2];
				this.enemyState.Enter();
			}

			if (this.animatorBase)
			{
				this.animatorBase.SetTrigger("Attacking");
			}

			this.m_voiceSet.PlayAttack();
			SoundPlayer.PlaySound(attack.attackSound);
			base.Attack(attack);
		}

		/// <summary>
		/// Exit is called on whichever state is current, but the override is cleared only when it
		/// is the swing state, so a hit override begun during the attack stays.
		/// </summary>
		public override void EndAttack()
		{
			base.EndAttack();
			this.enemyState.Exit();
			if (this.stateOverride == this.m_enemyStates[2])
			{
				this.stateOverride = null;
			}
		}

		/// <summary>
		/// Patrol points are inset by half the collider width: patrolDistance 0.5 and width 0.4
		/// give points 0.3 each side. Each point is then clamped inside the level bounds; if off
		/// the path, it is replaced by the path's edge point and pulled inward by half the width.
		/// </summary>
		protected virtual void SetupEnemy()
		{
			switch (m_motionType)
			{
				case MotionType.Patrol:
					{
						float x = this.moverBase.baseCollider.bounds.width / 2.0f;

						this.patrolPosition1 = this.transform.position - Vector3.right * (patrolDistance - x);
						this.patrolPosition2 = this.transform.position + Vector3.right * (patrolDistance - x);

                        patrolPosition1.x = Mathf.Max(patrolPosition1.x, LevelInfo.instance.levelBounds.Left + x);
                        patrolPosition2.x = Mathf.Min(patrolPosition2.x, LevelInfo.instance.levelBounds.Right - x);

						Vector2 bottom;
                    	if (LevelInfo.instance.pathData.IsOnPath(patrolPosition1, out bottom) == false)
                    	{
                        	patrolPosition1 = LevelInfo.instance.pathData.GetRightPoint(patrolPosition1);
                        	patrolPosition1.x += x;
                    	}
                    
						Vector2 top;
                    	if (LevelInfo.instance.pathData.IsOnPath(patrolPosition2, out top) == false)
                    	{
                        	patrolPosition2 = LevelInfo.instance.pathData.GetLeftPoint(patrolPosition2);
                        	patrolPosition2.x -= x;
                    	}
						break;
					}
				case MotionType.Hover:
					// Enabled hovering spans patrolDistance each side and starts at the left
					// point; otherwise the span runs 2 × patrolDistance from the current position
					// in moveSpeed's direction.
					if (m_enable == true)
					{
						this.patrolPosition1 = this.transform.position - Vector3.right * this.patrolDistance;
						this.patrolPosition2 = this.transform.position + Vector3.right * this.patrolDistance;
						this.transform.position = patrolPosition1;
					}
					else
					{
						this.patrolPosition1 = this.transform.position;
						this.patrolPosition2 = this.transform.position + Vector3.right * this.patrolDistance * 2.0f * Mathf.Sign(this.moveSpeed);
					}
					break;
			}
			HasSetBehaviour = true;
		}

		/// <summary>
		/// Called from Start, on walker arrival and after a jump lands; any override is exited and
		/// dropped first, so a damaged or swinging enemy resumes its list.
		/// </summary>
		protected virtual void SetBehaviour()
		{
			if (this.stateOverride != null)
			{
				this.stateOverride.Exit();
				this.stateOverride = null;
			}

			if (this.HasSetBehaviour == false)
			{
				SetupEnemy();
			}

			AdvanceState();
		}

		/// <summary>
		/// Sequential order wraps: with three entries, index 2 goes to 0, and the starting -1 goes
		/// to 0. Random order may pick the current index again.
		/// </summary>
		private void AdvanceState()
		{
			this.ExitState();
			if (this.stateTransitions.Length > 0)
			{
				int newState;
				if (m_randomTransition == true)
                {
                    newState = UnityEngine.Random.Range(0, stateTransitions.Length);
                }
                else
                {
                    newState = (this.stateIndex + 1) % this.stateTransitions.Length;  
                }

                ChangeState(newState);
            }
            // EnterState also runs when the list is empty, re-entering the state chosen by
            // eState.
            EnterState();
		}

		/// <summary>
		/// Ignored while a leg is in progress. Targets are kept at least half the collider width
		/// inside the level bounds: with Right at 20 and width 1, a point at 20.3 becomes 19.5.
		/// </summary>
		public virtual void AdvancePatrol()
		{
            if (walker.IsWalking)
            {
                return;
            }

			float x = this.moverBase.baseCollider.bounds.width / 2.0f;

			m_patrolCount++;

			Vector2 position;
			if (m_patrolCount % 2 == 0)
			{
                if (patrolPosition1.x > LevelInfo.instance.levelBounds.Right - x)
				{
					position = new Vector3(LevelInfo.instance.levelBounds.Right - x, patrolPosition1.y, 0.0f);
				}
				else
				{
                    if (patrolPosition1.x < LevelInfo.instance.levelBounds.Left + x)
					{
						position = new Vector3(LevelInfo.instance.levelBounds.Left + x, patrolPosition1.y, 0.0f);
					}
					else
					{
						position = patrolPosition1;
					}
				}
			}
			else
			{
                if (patrolPosition2.x > LevelInfo.instance.levelBounds.Right - x)
				{
					position = new Vector3(LevelInfo.instance.levelBounds.Right - x, patrolPosition2.y, 0.0f);
				}
				else
				{
                    if (patrolPosition2.x < LevelInfo.instance.levelBounds.Left + x)
					{
						position = new Vector3(LevelInfo.instance.levelBounds.Left + x, patrolPosition2.y, 0.0f);
					}
					else
					{
						position = patrolPosition2;
					}
				}
			}

			walker.SetDestination(m_newPosition, position, SetBehaviour);
		}

		public virtual void AdvanceKamikaze()
		{
            if (walker.IsWalking)
            {
                return;
            }

			Vector3 thisPos = this.transform.position;
			Vector3 playerPos = PlayerSpawner.GetClosestPlayer(this.transform.position).transform.position + (Vector3.up * 2.0f);
			Vector3 position;
			// Needs stateIndex >= 0. With a finite minTime the enemy heads moveSpeed × minTime
			// toward a point two units above the player (speed 3, minTime 2 gives 6 units); with
			// an infinite one it aims 1.2 units beyond that point.
			if (stateTransitions[stateIndex].minTime < float.PositiveInfinity)
			{
				position = thisPos - (thisPos - playerPos).normalized * this.moveSpeed * stateTransitions[stateIndex].minTime;
			}
			else
			{
				position = playerPos - (thisPos - playerPos).normalized * 1.2f;
			}
			walker.SetDestination(transform.position, position, SetBehaviour);
		}

		private void HandleJumpEnd()
		{
			// Heavier bodies shake the camera: mass 25 gives strength 2.5, and mass 10 or less
			// gives none.
			float shakeStrength = this.moverBase.MoverTransform.mass / 10.0f;
			if (shakeStrength > 1.0f)
			{
				GameCamera.instance.ShakeScreen(0.5f, shakeStrength, null);
			}

			float pathHeight = LevelInfo.instance.pathData.GetPathHeight(this.transform.position);
			// The enemy is snapped 0.1 below the path height at its x before the land effects and
			// SetBehaviour.
			Vector2 pos = new Vector2(this.transform.position.x, pathHeight - 0.1f);
			this.moverBase.SetPosition(pos);

			DoLandFX();
			SetBehaviour();
		}

		/// <summary>
		/// The landing point is moveSpeed along x, so its sign sets the direction. On the path it
		/// jumps there; beyond either path end it reverses moveSpeed and jumps back without
		/// rechecking; over a gap it lands on the edge if within one collider width, or else jumps
		/// into the pit.
		/// </summary>
		public virtual void AdvanceJump()
		{
            if (walker.IsWalking)
            {
                return;
            }

			if (this.eState != MobileEntity.EntityState.Dead)
			{
				Vector2 position = this.transform.position;
				float targetWidth = this.moverBase.baseCollider.bounds.width;
				Vector2 landing = position + Vector2.right * this.moveSpeed;
				Vector2 pathPoint;
				if (LevelInfo.instance.pathData.IsOnPath(landing, out pathPoint) == true)
				{
                    walker.SetDestination(position, pathPoint, new System.Action(HandleJumpEnd));
				}
				else 
                    if (landing.x < LevelInfo.instance.pathData.GetPathEnd(0))
				{
                    this.moveSpeed *= -1.0f;
                    landing = position + Vector2.right * this.moveSpeed;
                    walker.SetDestination(position, landing, new System.Action(HandleJumpEnd));
                }
                else if (landing.x > LevelInfo.instance.pathData.GetPathEnd(1))
				{
                    this.moveSpeed *= -1.0f;
                    landing = position + Vector2.right * this.moveSpeed;
					walker.SetDestination(position, landing, new System.Action(HandleJumpEnd));
				}
				else
				{
					// Zero or rightward velocity looks up the edge with GetLeftPoint, leftward
					// velocity with GetRightPoint.
					Vector2 edgePoint = (Math.Sign(this.moverBase.velocity.x) >= 0) ? LevelInfo.instance.pathData.GetLeftPoint(landing) : LevelInfo.instance.pathData.GetRightPoint(landing);
					if (Mathf.Abs(edgePoint.x - landing.x) < targetWidth)
					{
						walker.SetDestination(position, edgePoint, new System.Action(HandleJumpEnd));
					}
					else
					{
						// FallInPit replaces HandleJumpEnd as the arrival callback for a jump into
						// the pit.
						walker.SetDestination(position, landing, new System.Action(this.FallInPit));
						landTime = -0.1f;
					}
				}
			}
		}

		public void DoJumpFX()
		{
			// The effect spawns only when both its anchor transform and prefab are set; the in-air
			// object shown below is hidden again by DoLandFX.
			if (m_entityEffects.jump.transform && m_entityEffects.jump.effectPrefab)
			{
				UnityEngine.Object.Instantiate(m_entityEffects.jump.effectPrefab, m_entityEffects.jump.transform.position, Quaternion.identity);
			}

			SoundPlayer.PlaySound(m_entitySounds.jumpSound);

            if (m_entityEffects.inAir)
            {
                m_entityEffects.inAir.SetActive(true);
            }
		}

		public void DoLandFX()
		{
			if (m_entityEffects.land.transform && m_entityEffects.land.effectPrefab)
			{
				UnityEngine.Object.Instantiate(m_entityEffects.land.effectPrefab, m_entityEffects.land.transform.position, Quaternion.identity);
			}

            if (m_entityEffects.inAir)
            {
                m_entityEffects.inAir.SetActive(false);
            }

			if (m_entitySounds.landSound != string.Empty)
			{
				SoundPlayer.PlaySound(m_entitySounds.landSound);
			}

		}

		/// <summary>
		/// The previous state is not exited; the new override is entered directly.
		/// </summary>
		internal void SetOverrideState(EnemyState state)
		{
			this.stateOverride = state;
			this.enemyState.Enter();
		}

		protected override void TakeDamage(float damage)
		{
			base.TakeDamage(damage);
			SoundPlayer.PlaySound(this.m_entitySounds.damageSound);
			this.m_voiceSet.PlayHit();

			// With m_ignoreAirborneHits, hits taken airborne or while entering clear the Hit
			// trigger and leave the state alone; otherwise the hit state in slot 4 is entered only
			// when no override is active, so a swing or earlier hit is not replaced.
			if (m_ignoreAirborneHits == true && (moverBase.TouchingGround == false || this.enemyState is EnemyEnter))
			{
				this.animatorBase.ResetTrigger("Hit");
			}
			else
			{
				if (this.animatorBase != null)
				{
					this.animatorBase.SetTrigger("Hit");
				}

				if (this.stateOverride == null)
				{
					this.SetOverrideState(this.m_enemyStates[4]);
				}
			}
		}

		public void FallInPit()
		{
			this.moverBase.useVelocity = false;
			this.moverBase.MoverTransform.gravityScale = 0.0f;
			this.moverBase.MoverTransform.velocity = Vector2.zero;
			// The walker's per-step velocity, turned into a rate and scaled by 100 × mass, pushes
			// the body once the mover is disabled; drops are emptied and Die runs one second
			// later.
			Vector2 force = 100.0f * this.moverBase.MoverTransform.mass * (this.walker.velocity / Time.fixedDeltaTime);
			this.moverBase.MoverTransform.AddForce(force);
			this.moverBase.enabled = false;
			this.m_dropType = DropTypes.Empty;
			this.ChangeState(MobileEntity.EntityState.Dead);
			Timer.CreateTimer(1.0f, Die);
		}

		protected override void Die()
		{
			base.Die();
			this.m_voiceSet.PlayDeath();
			SoundPlayer.PlaySound(this.m_entitySounds.deathSound);
			// Unity destroys the object at the end of the frame, so the state change and pickup
			// spawn below still run.
			UnityEngine.Object.Destroy(base.gameObject);
			this.ChangeState(MobileEntity.EntityState.Dead);
			Vector3 position = this.moverBase.baseCollider.center - Vector2.up;
			float pathHeight = 0.0f;
			 if (LevelInfo.instance.pathData != null)
			 {
				 pathHeight = LevelInfo.instance.pathData.GetPathHeight(position);
			 }

			 // Pickups spawn one unit below the collider centre but at least 0.5 above the path
			 // height; without path data the height is 0, so y is at least 0.5.
			 position.y = Mathf.Max(position.y, pathHeight + 0.5f);
			 PickupSpawner.SpawnPickups(position, m_dropType);
		}

		protected override void EnterState()
		{
			if (enemyState != null)
				enemyState.Enter();
			m_state_timer = 0.0f;
		}

		protected override void ExitState()
		{
			if (enemyState != null)
				enemyState.Exit();
		}

		protected override void FixedUpdate()
		{
			if (PauseManager.IsPaused(PauseManager.EntityMask.Enemies))
			{
				return;
			}

			// Unless m_ignoreCulling is set, enemies farther from the camera centre than
			// kamikazeRange plus half the camera width are frozen: range 8 and half width 10 cull
			// beyond 18 units, with the animator off and no state or timer update.
			float cull_radius = kamikazeRange + GameCamera.instance.halfWidth;
			if (Mathf.Abs(GameCamera.instance.cameraCenterPoint.x - this.transform.position.x) > cull_radius && m_ignoreCulling == false)
			{
				if(this.animatorBase != null && this.animatorBase.animator.enabled == true)
				{
					this.animatorBase.animator.enabled = false;
				}

				return;
			}
			else
			{
				if(this.animatorBase != null && this.animatorBase.animator.enabled == false)
				{
					this.animatorBase.animator.enabled = true;
				}

				if (enemyState != null)
					enemyState.Execute();
				// A list entry times out only while no override is active and stateIndex points
				// into the list.
				if (enemyState != null && this.stateOverride == null)
				{
					if (stateTransitions.Length > stateIndex && stateIndex >= 0)
					{
						m_state_timer += Time.fixedDeltaTime;
						if (m_state_timer > stateTransitions[stateIndex].minTime)
						{
							AdvanceState();
						}
					}
				}
			}
		}

		/// <summary>
		/// Patrol and Jumper movement pauses during an attack, while Hover, Enter and Kamikaze keep
		/// moving; Hover adds the float curve, sampled at its accumulated floatTime, as a vertical
		/// offset.
		/// </summary>
		internal virtual void UpdateMovement()
		{
			if (!this.baseStats.attack.isAttacking)
			{
				if (this.m_motionType == MotionType.Patrol)
				{
					m_newPosition = this.walker.UpdateWalker();
					this.moverBase.SetPosition(m_newPosition);
				}
				else
				{
					if (this.m_motionType == MotionType.Jumper)
					{
						m_newPosition = this.walker.UpdateJump(true);
					    this.moverBase.SetPosition(m_newPosition);
                    }
				}
			}

			if (m_motionType == MotionType.Hover)
			{
				this.floatTime += Time.deltaTime;
				m_newPosition = this.walker.UpdateFloat();
				this.moverBase.SetPosition(m_newPosition + (Vector2.up * m_floatCurve.Evaluate(this.floatTime)));
			}
			else
			{
				if (m_motionType == MotionType.Enter)
				{
					m_newPosition = this.walker.UpdateFloat();
					this.moverBase.SetPosition(m_newPosition);
				}
				else
				{
					if (m_motionType == MotionType.Kamikaze)
					{
						m_newPosition = this.walker.UpdateFloat();
						this.moverBase.SetPosition(m_newPosition);
					}
				}
			}

		}

		internal virtual void UpdateAnim()
		{
			if (this.animatorBase != null && this.animatorBase.enabled == true)
            {
                // Horizontal and Vertical carry the sign of the velocity, with Vertical forced to
                // 0 on the ground.
                this.animatorBase.SetInt("Horizontal", Math.Sign(this.moverBase.velocity.x));
				if (this.moverBase.TouchingGround == true)
				{
                	this.animatorBase.SetInt("Vertical", 0);
				}
				else
				{
                	this.animatorBase.SetInt("Vertical", Math.Sign(this.moverBase.velocity.y));
				}
			}

			// Outside attacks the enemy looks along its horizontal velocity, or toward the closest
			// player when m_trackingPlayer is set.
			if (!this.baseStats.attack.isAttacking)
			{
				if (!m_trackingPlayer)
				{
					int moveDir = Math.Sign(this.moverBase.velocity.x);
					lookerBase.SetLookDirection(moveDir);
				}
				else
				{
					Vector3 pos = PlayerSpawner.GetClosestPlayer(this.transform.position).MoverBase.baseCollider.center;
					int lookDir = Math.Sign(pos.x - this.transform.position.x);
					lookerBase.SetLookDirection(lookDir);
					// A tracking enemy turns its move direction to match its look direction; a
					// lookDir of 0 keeps the direction it has.
					if (lookDir != 0 && Mathf.Sign(this.moveSpeed) != lookDir)
					{
						this.moveSpeed = Mathf.Abs(this.moveSpeed) * lookDir;
					}
				}
			}
		}

		/// <summary>
		/// Casts on the Ground layer only, from the collider's side facing dest to dest, so the
		/// half width is excluded from the distance.
		/// </summary>
		private RaycastHit2D Raycast(Vector2 dest)
		{
			Vector2 origin = this.moverBase.baseCollider.center;
			if (dest.x > origin.x)
			{
				origin.x += this.moverBase.baseCollider.bounds.width / 2.0f;
			}
			else
			{
				origin.x -= this.moverBase.baseCollider.bounds.width / 2.0f;
			}
			float distance = Vector2.Distance(origin, dest);
			int layer = 1 << LayerMask.NameToLayer("Ground");
			return Physics2D.Raycast(origin, dest - origin, distance, layer);
		}

		protected override void ChangeState(MobileEntity.EntityState state)
		{
			this.ExitState();
			// Setting the index to -1 makes enemyState fall back to eState.
			this.stateIndex = -1;
			this.eState = state;
			this.EnterState();
		}

		protected virtual void ChangeState(int i)
		{
			this.ExitState();
			this.stateIndex = i;
			this.EnterState();
		}

		/// <summary>
		/// Cooldowns tick only while the collider is visible; non-swing attacks fire at zero and
		/// reset, and swing attacks never fire from here.
		/// </summary>
		internal void UpdateAttack()
		{
			if (moverBase.baseCollider.isVisible)
			{
				for (int i = 0; i < attacks.Length; i++)
				{
					attacks[i].currentTime -= Time.deltaTime;
					if (attacks[i].currentTime <= 0.0f && attacks[i].attackStats.type != AttackType.Swing)
					{
						Attack(attacks[i]);
						attacks[i].currentTime = attacks[i].attackStats.cooldown;
					}
				}
			}
		}

		private EnemyState GetState(MobileEntity.EntityState state)
		{
			return this.m_enemyStates[(int)state];
		}

		protected virtual void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.red;

			// Play mode draws the computed patrol points; edit mode previews from the offset
			// position.
			if (Application.isPlaying == true)
			{
				Gizmos.DrawWireSphere(patrolPosition1, 0.25f * 0.35f);
				Gizmos.DrawWireSphere(patrolPosition2, 0.25f * 0.35f);
				Gizmos.DrawLine(patrolPosition1, patrolPosition2);
			}
			else
			{
				Vector2 position = m_motionOffset + (Vector2)this.transform.position;
				Gizmos.DrawSphere(position, 0.125f);
				if (m_motionType == MotionType.Hover)
				{
					Vector2 start = position - Vector2.right * patrolDistance;
					Vector2 end = position + Vector2.right * patrolDistance;
					Gizmos.DrawWireSphere(start, 0.25f * 0.35f);
					Gizmos.DrawWireSphere(end, 0.25f * 0.35f);
					Gizmos.DrawLine(start, end);
				}
				else
				{
					if (m_motionType == MotionType.Patrol)
					{
						Vector2 p1 = position - Vector2.right * patrolDistance;
						Vector2 p2 = position + Vector2.right * patrolDistance;
						Gizmos.DrawWireSphere(p1, 0.25f * 0.35f);
						Gizmos.DrawWireSphere(p2, 0.25f * 0.35f);
						Gizmos.DrawLine(p1, p2);
					}
					else
					{
						if (m_motionType == MotionType.Jumper)
						{
							Vector2 start = position;
							for (int i = 1; i < 4; i++)
							{
								Vector2 end = position + Vector2.right * moveSpeed * i * 0.8f;
								Vector2 current = start;
								for (float d = 0.1f; d <= 1.0f; d += 0.075f)
								{
									Vector2 next = Vector2.Lerp(start, end, d);
									// Arc height is |(2d − 1)² − 1| × jumpHeight: 0 at d = 0 and
									// 1, full jumpHeight at d = 0.5, over three hops each 0.8 ×
									// moveSpeed long.
									next.y += Mathf.Abs((((d * 2) - 1) * ((d * 2) - 1)) - 1) * jumpHeight;
									Gizmos.DrawLine(current, next);
									current = next;
								}
								Gizmos.DrawLine(current, end);
								Gizmos.DrawSphere(end, 0.125f);
								start = end;
							}
						}
					}
				}
			}
		}
	}
}
