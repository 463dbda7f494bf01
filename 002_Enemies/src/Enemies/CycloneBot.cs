/*
 * Every half second, sets the animator's "Homing" flag, sets "Horizontal" from how sideways the
 * nearest player lies from the projectile spawn point, and faces that player.
 */
using System;
using UnityEngine;

namespace Enemies
{
    public class CycloneBot : Enemy
    {
        const float HomingInterval = 0.5f;
        float homingTimer;

        internal override void UpdateAnim()
        {
            homingTimer += Time.deltaTime;
            if (homingTimer >= HomingInterval)
            {
                // Subtracting keeps the leftover time, so the interval stays even across uneven
                // frames.
                homingTimer -= HomingInterval;
                animatorBase.SetBool("Homing", true);
                int horizontal = 0;
                Vector2 target = PlayerSpawner.GetClosestPlayer(transform.position).MoverBase.baseCollider.center;
                Vector2 dir = ((Vector2)projectileSpawnPoint.position - target).normalized;
                float f = Vector2.Dot(Vector2.right, dir);
                // f is the x part of a unit vector, so the result is 0, -1 or -2; f = 0.9 gives
                // round(1.8) = 2, hence -2.
                horizontal = -Mathf.Abs(Mathf.RoundToInt(f * 2));

                animatorBase.SetInt("Horizontal", horizontal);
                lookerBase.SetLookDirection(Math.Sign(target.x - projectileSpawnPoint.position.x));
            }
        }
    }
}
