/*
 * A blocking enemy that, on a blocked attack, spawns a spark where the two colliders overlap,
 * plays its block animation and a rate-limited sound, and can strike back after retaliateTime.
 * Each time it takes damage it switches between high and low guard, either alternating or at
 * random, and mirrors the choice into the animator's "High" bool. Blocking and damage both arm the
 * same half-second sound cooldown.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Enemies
{
    public class CrabMan : Enemy
    {
        public ProxyCollider blockCollider;
        public GameObject blockEffects;
        public bool randomBlockPattern;
        public bool riposte;
        public float retaliateTime = 0.3f;
        /// <summary>
        /// Starts low; SwitchBlocking changes it on each hit taken.
        /// </summary>
        BlockMode blockMode = BlockMode.Low;
        bool soundCooldown;

        enum BlockMode
        {
            High,
            Low,
        }

        public override void BlockAttack(Attack attack, Entity attacker)
        {
            if (blockEffects)
            {
                // Clamps the block rectangle to its overlap with the attack rectangle; block x
                // 0..2 and attack x 1..3 give x 1..2, so the spark centres at x 1.5.
                var area = blockCollider.bounds;
                var col = attack.attackCollider;
                if (col.bounds.xMin > area.xMin)
                    area.xMin = col.bounds.xMin;
                if (col.bounds.xMax < area.xMax)
                    area.xMax = col.bounds.xMax;
                if (col.bounds.yMin > area.yMin)
                    area.yMin = col.bounds.yMin;
                if (col.bounds.yMax < area.yMax)
                    area.yMax = col.bounds.yMax;

                // After the clamps area.x equals xMin, so this is the overlap midpoint; the random
                // offset keeps repeated sparks from stacking exactly.
                float x = (area.xMax - area.x) / 2f + area.x;
                float y = (area.yMax - area.y) / 2f + area.y;
                var pos = new Vector2(x, y) + UnityEngine.Random.insideUnitCircle * 0.25f;
                Instantiate(blockEffects, pos, Quaternion.identity);
            }

            animatorBase.SetTrigger("Block");
            // soundCooldown suppresses repeat sounds for 0.5 seconds; a hit sound already queued also skips
            // the block sound.
            if (!soundCooldown)
            {
                bool playSound = true;
                for (int i = 0; i < m_voiceSet.hitSounds.Length; i++)
                {
                    if (SoundPlayer.IsSoundQueued(m_voiceSet.hitSounds[i]))
                    {
                        playSound = false;
                        break;
                    }
                }
                if (playSound)
                    m_voiceSet.PlayMisc();
            }
            soundCooldown = true;
            Timer.CreateTimer(0.5f, () => { soundCooldown = false; });

            if (riposte)
                StartCoroutine(Retaliate());
        }

        /// <summary>
        /// After the delay, forces the third enemy state and fires the first attack, so
        /// m_enemyStates needs at least three entries and attacks at least one.
        /// </summary>
        IEnumerator Retaliate()
        {
            yield return new WaitForSeconds(retaliateTime);
            SetOverrideState(m_enemyStates[2]);
            Attack(attacks[0]);
        }

        protected override void TakeDamage(float damage)
        {
            base.TakeDamage(damage);
            SwitchBlocking();
            soundCooldown = true;
            Timer.CreateTimer(0.5f, () => { soundCooldown = false; });
        }

        void SwitchBlocking()
        {
            if (!randomBlockPattern)
            {
                switch (blockMode)
                {
                    case BlockMode.High:
                        blockMode = BlockMode.Low;
                        break;
                    case BlockMode.Low:
                        blockMode = BlockMode.High;
                        break;
                }
            }
            else
            {
                // With int bounds the maximum is excluded, so mode is 0 (High) or 1 (Low).
                int mode = UnityEngine.Random.Range(0, 2);
                blockMode = (BlockMode)mode;
            }
            animatorBase.SetBool("High", blockMode == BlockMode.High);
        }
    }
}
