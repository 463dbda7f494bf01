/*
 * Fire projectile that carries a flare effect as a child and turns to face its travel direction on
 * every unpaused frame. It spawns pickups when damaged. On hitting ground it places dirt and an
 * explosion at height 1 and shakes the camera.
 */
using UnityEngine;


public class TiranoProjectile : Projectile {
	public GameObject fireFX;
	public GameObject dirt;
	public GameObject explosion;

	protected override void Start() {
		GameObject flare = Instantiate(fireFX, transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity) as GameObject;
        flare.transform.parent = transform;

		base.Start();

	}

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
            return;

        float angle;
        Vector2 velocity = rigidbody2D.velocity;
        angle = Mathf.Atan2(velocity.y, rigidbody2D.velocity.x);
        // Subtracting 90 degrees aligns the sprite's up axis with the velocity; falling straight
        // down gives -90 - 90 = -180.
        angle = angle * Mathf.Rad2Deg - 90f;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        base.Update();
    }

    protected override void TakeDamage(float damage) {
        PickupSpawner.SpawnPickups(movement.baseCollider.center, DropTypes.WonderDrops);
        base.TakeDamage(damage);
    }

    protected override void GroundHit() {
        HitGround();
        base.GroundHit();
	}

	void HitGround() {
		Vector3 point = transform.position;
		point.y = 1;
		VfxHelper.StartVfx(dirt, point + new Vector3(0, 0, -0.5f), 0);
		Instantiate(explosion, point, Quaternion.identity);

		GameCamera.instance.ShakeScreen(0.15f, 3);
	}
}
