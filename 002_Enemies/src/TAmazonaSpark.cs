/*
 * A projectile that parents a spark effect to itself on start. Whenever it takes damage, it spawns
 * WonderDrops pickups at its collider center and a hit effect before the base damage.
 */
using UnityEngine;

public class TAmazonaSpark : Projectile
{
    public GameObject sparkVfx;
    public GameObject sparkHitVfx;

    protected override void Start()
    {
        GameObject sparkFx = Instantiate(sparkVfx, transform.position, Quaternion.identity) as GameObject;
        sparkFx.transform.parent = transform;

        base.Start();
    }

    protected override void TakeDamage(float amount)
    {
		PickupSpawner.SpawnPickups(movement.baseCollider.center, DropTypes.WonderDrops);
        VfxHelper.StartVfx(sparkHitVfx, transform.position, 0f);
        base.TakeDamage(amount);
    }
}
