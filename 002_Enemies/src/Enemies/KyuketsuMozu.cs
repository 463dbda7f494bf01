using System;
using UnityEngine;

namespace Enemies
{
    /// <summary>
    /// Enemy that slows toward endSpeed along a curve during timed kamikaze steps and always faces the
    /// closest player.
    /// </summary>
    public class KyuketsuMozu : Enemy
    {
        float baseSpeed;
        public float endSpeed = 2;

        protected override void Awake()
        {
            base.Awake();
            // Captures the configured speed once so the lerp always starts from the original
            // value.
            baseSpeed = moveSpeed;
        }

        protected override void TakeDamage(float damage)
        {
            base.TakeDamage(damage);
            // Any hit clears the override state.
            SetOverrideState(null);
        }

        internal override void UpdateMovement()
        {
            // Plays the jump sound only when the kamikaze step index is 1 and m_state_timer is zero.
            if (m_motionType == MotionType.Kamikaze && stateIndex == 1 && m_state_timer == 0)
                SoundPlayer.PlaySound(m_entitySounds.jumpSound);
            if (m_motionType == MotionType.Kamikaze && stateTransitions[stateIndex].minTime > 0f)
                moveSpeed = Mathf.Lerp(baseSpeed, endSpeed, m_floatCurve.Evaluate(walker.Progress));
            base.UpdateMovement();
        }

        internal override void UpdateAnim()
        {
            Vector3 playerPosition = (PlayerSpawner.GetClosestPlayer(transform.position)).transform.position;
            float playerX = playerPosition.x;
            lookerBase.SetLookDirection(Math.Sign(playerX - transform.position.x));
        }
    }
}
