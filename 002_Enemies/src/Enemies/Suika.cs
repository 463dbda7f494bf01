/*
 * A hopping enemy whose landing fires the "Jump" trigger and, with turnOnLanding, negates
 * moveSpeed; its selected gizmo previews that hop as an arc.
 */
using UnityEngine;

namespace Enemies
{
    /// <summary>
    /// Enemy that hops; with turnOnLanding set it reverses direction after every landing.
    /// </summary>
    public class Suika : Enemy
    {
        public bool turnOnLanding;

        protected override void SetupEnemy()
        {
            base.SetupEnemy();
        }

        protected override void AutoJumpEnd()
        {
            base.AutoJumpEnd();
            animatorBase.SetTrigger("Jump");
            if (turnOnLanding)
                moveSpeed *= -1f;
        }

        protected override void OnDrawGizmosSelected()
        {
            if (turnOnLanding)
            {
                var start = m_motionOffset + (Vector2)transform.position;
                // The preview spans moveSpeed times 0.8 from the motion offset, so a negative
                // moveSpeed draws it to the left.
                var next = start + Vector2.right * moveSpeed * 0.8f;
                var previous = start;
                for (float i = 0.1f; i <= 1f; i += 0.075f)
                {
                    var point = Vector2.Lerp(start, next, i);
                    // (2i-1)^2 - 1 is 0 at both ends and -1 at i = 0.5, so the arc rises to
                    // jumpHeight mid-hop.
                    point.y += Mathf.Abs((i * 2f - 1f) * (i * 2f - 1f) - 1f) * jumpHeight;
                    Gizmos.DrawLine(previous, point);
                    previous = point;
                }
                Gizmos.DrawLine(previous, next);
                Gizmos.DrawSphere(next, 0.125f);
            }
            else
            {
                base.OnDrawGizmosSelected();
            }
        }
    }
}
