using UnityEngine;

/// <summary>
/// The player's mover: stands on the ground it touches instead of sinking into it, and can keep
/// the player inside the level's left and right bounds.
/// </summary>
public class PlayerMover : MoverBase
{
	bool restrictLevelBounds;

	public void SetRestrictLevelBounds(bool restrict)
	{
		restrictLevelBounds = restrict;
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();

		if (!moveWhilePaused && PauseManager.IsPaused(PauseManager.EntityMask.playerMover)) return;

		if (TouchingGround && MoverTransform.velocity.y < 0f)
		{
			MoverTransform.velocity = new Vector2(MoverTransform.velocity.x, 0f);
			newVelocity.y = 0f;
		}

		if (restrictLevelBounds)
		{
			WorldBoundaries bounds = LevelInfo.instance.levelBounds;
			Vector3 pos = transform.position;
			pos.x = Mathf.Clamp(pos.x, bounds.Left, bounds.Right);
			transform.position = pos;
		}
	}
}
