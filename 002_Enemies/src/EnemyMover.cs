using UnityEngine;

/// <summary>
/// Mover that walks along the level path and reverses when the next step would leave it.
/// </summary>
public class EnemyMover : MoverBase
{

	//
	// Methods
	//
	public override void FixedUpdate()
	{
        Vector2 pos = transform.position;
		// The look-ahead point is one collider width ahead in the direction of travel; the point
		// written to the position is one step of the velocity.
		Vector2 nextPos = pos + velocity * Time.fixedDeltaTime;
		Vector2 result;
        if (LevelInfo.instance.pathData != null)
        {
			if (LevelInfo.instance.pathData.IsOnPath(nextPos + Vector2.right * Mathf.Sign(velocity.x) * baseCollider.bounds.width, out result))
			{
				transform.position = nextPos;
			}
			else
			{
				// Bouncing back reverses direction without moving this step.
				this.SetVelocity(-this.velocity);
			}
		}
        else
        {
            transform.position = nextPos;
        }
        // Ground flag comes from a short downward ray. Only the CollidedBelow bit is set or
        // cleared.
        if (Physics2D.Raycast(this.transform.position, -Vector2.up, onGroundDistance, groundLayers))
		{
			collisionFlags |= CollisionFlags.CollidedBelow;
		}
		else
		{
			collisionFlags &= ~CollisionFlags.CollidedBelow;
		}
	}
}
