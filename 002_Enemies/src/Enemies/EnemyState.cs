/*
 * A small state hierarchy for enemies in which every state holds its Enemy and offers Enter,
 * Execute and Exit. The base Execute refreshes the animation, and each override calls it before
 * doing its own work. Through the enemy's public members, the states stop the enemy in place,
 * start a motion routine, run attacks, count down hit stun and log kills. EnemyRush composes an
 * EnemyMove so a ranged enemy moves and attacks together. EnemyEnter extends EnemyMove: it saves
 * the enemy's motion settings on Enter and restores them on Exit, so those two calls must be
 * paired.
 */
using UnityEngine;

namespace Enemies
{
    /// <summary>
    /// By default Enter and Exit do nothing and Execute only updates the animation, so each
    /// subclass overrides just the parts it needs.
    /// </summary>
    internal class EnemyState
    {
        internal EnemyState(Enemy self) { enemy = self; }
        private Enemy _enemy;
        protected Enemy enemy { get { return _enemy; } set { _enemy = value; } }
        // Virtual methods (essentially this is a python-esque abstract class)

        internal virtual void Enter() { /* body intentionally left blank (non-abstract) */ }
        internal virtual void Exit() { /* body intentionally left blank (non-abstract) */ }
        internal virtual void Execute() { enemy.UpdateAnim(); }
    }


    internal class EnemyIdle : EnemyState
    {
        internal EnemyIdle(Enemy self) : base(self) { }

        internal override void Execute()
        {
            base.Execute();

            // Velocity mode with a zero velocity, reapplied every step, holds the enemy still.
            enemy.MoverBase.useVelocity = true;
            enemy.MoverBase.SetVelocity(Vector2.zero);
        }
    }


    internal class EnemyMove : EnemyState
    {
        internal EnemyMove(Enemy self) : base(self) { }

        internal override void Enter()
        {
            // The routine is chosen by motion type, and Hover reuses the patrol advance. Any other
            // motion type starts nothing here.
            if (enemy.m_motionType == Enemy.MotionType.Patrol) { enemy.AdvancePatrol(); }
            else if (enemy.m_motionType == Enemy.MotionType.Jumper) { enemy.AdvanceJump(); }
            else if (enemy.m_motionType == Enemy.MotionType.Hover) { enemy.AdvancePatrol();  }
            else if (enemy.m_motionType == Enemy.MotionType.Kamikaze) { enemy.AdvanceKamikaze(); }
        }

        internal override void Execute()
        {
            base.Execute();

            enemy.UpdateMovement();
        }
    }


    internal class EnemySwing : EnemyState
    {
        internal EnemySwing(Enemy self) : base(self) { }
        internal override void Execute()
        {
            base.Execute();

            enemy.MoverBase.useVelocity = true;
            enemy.MoverBase.SetVelocity(Vector2.zero);


            // Motion is zeroed before the attack update, so the enemy stands still while swinging.
            enemy.UpdateAttack();
        }
    }
    

    internal class EnemyRush : EnemyState
    {
        internal EnemyMove motion;

        internal EnemyRush(Enemy self, EnemyMove other) : base(self)
        {
            motion = other;
        }

        internal override void Enter()
        {
            // The wrapped move state's Enter starts the motion routine; the base Enter adds
            // nothing.
            motion.Enter();
            base.Enter();
        }

        internal override void Execute()
        {
            base.Execute();

            // Movement runs first and the attack second in every step, so a rushing enemy attacks
            // while it travels.
            motion.Execute();
            enemy.UpdateAttack();
        }
    }


    internal class EnemyHit : EnemyState
    {
        internal EnemyHit(Enemy self) : base(self) { }
        /// <summary>
        /// The starting value of 1.0 is replaced by the stun duration in Enter, so a normal stun
        /// lasts a third of a second.
        /// </summary>
        private float hitTimer = 1.0f;
        private const float HIT_STUN_DURATION = 0.33333334f;


        internal override void Enter()
        {
            hitTimer = HIT_STUN_DURATION;
        }

        internal override void Execute()
        {
            base.Execute();

            // At 60 fps (deltaTime about 0.0167), the timer reaches zero after about 20 frames.
            hitTimer -= Time.deltaTime;
            if (hitTimer <= 0.0f)
            {
                // Clearing the state ends the stun once the timer expires; whatever reads stateOverride
                // decides the next state.
                enemy.stateOverride = null;
            }
        }    
    }


    internal class EnemyDeath : EnemyState
    {
        internal EnemyDeath(Enemy self) : base(self) { }

        internal override void Enter()
        {
            // analytics:
            string enemyName = enemy.name;
            // Lower-casing first lets the "(Clone)" suffix that Unity appends to instantiated
            // names match "(clone)". An instantiated "Bat(Clone)" is logged as "bat".
            enemyName = enemyName.ToLower().Replace("(clone)", string.Empty);
            GoogleAnalytics.LogEvent(GoogleAnalytics.AnalyticsCategories.Enemy, "Enemy Killed", enemyName );
        }
    }


    internal class EnemyEnter : EnemyMove
    {
        internal EnemyEnter(Enemy self) : base(self) { }

        /// <summary>
        /// These fields hold the enemy's settings from before Enter so that Exit can put them back.
        /// </summary>
        Enemy.MotionType storeMotionType;
        AnimationCurve storeCurve;
        float storeMovespeed;
        float timer;
        bool storeInvuln;

        internal override void Enter()
        {
            storeMotionType = enemy.m_motionType;
            enemy.m_motionType = Enemy.MotionType.Enter;
            storeCurve = enemy.m_floatCurve;
            storeMovespeed = enemy.moveSpeed;
            // Both keys of this curve sit at time 0 with value 0, so the float curve is flat
            // during entry.
            enemy.m_floatCurve = AnimationCurve.Linear(0.0f, 0.0f, 0.0f, 0.0f);
            storeInvuln = enemy.invulnerable;
            // Invulnerability is cleared while entering; the saved value returns on Exit.
            enemy.invulnerable = false;
            timer = 0.0f;
        }

        internal override void Execute()
        {

            if (storeMotionType == Enemy.MotionType.Patrol)
            {
                // Only patrollers ramp their speed. The timer grows at half real time and Lerp
                // clamps t at 1, so the speed climbs from 0 to twice the stored speed over 2
                // seconds: after 1 s it equals the stored speed.
                timer += Time.deltaTime / 2.0f;
                enemy.moveSpeed = Mathf.Lerp(0.0f, storeMovespeed * 2.0f, timer);
            }

            // This is EnemyMove.Execute, which refreshes the animation and runs the movement with
            // the adjusted speed.
            base.Execute();

        }

        internal override void Exit()
        {
            base.Exit();

            // Exit writes back all four saved values. Called without a prior Enter, it would write
            // the fields' defaults.
            enemy.m_motionType = storeMotionType;
            enemy.m_floatCurve = storeCurve;
            enemy.moveSpeed = storeMovespeed;
            enemy.invulnerable = storeInvuln;
        }
    }


} // EO_NAMESPACE
