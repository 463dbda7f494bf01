/*
 * Boss projectile that spawns a burn effect half a unit along negative z. It drops wonder pickups
 * every time it takes damage, and sometimes when it dies.
 */
using System;
using UnityEngine;

public class TiranoEmber : Projectile
{
	public GameObject burnVfxPrefab;
	public GameObject hitVfxPrefab;
	private GameObject burnVfx;

	protected override void Awake()
	{
		base.Awake();
		this.burnVfx = VfxHelper.StartVfx(this.burnVfxPrefab, base.transform.position + new Vector3(0f, 0f, -0.5f));
		SoundPlayer.PlaySound("boss_tirano_fireball_burn");
	}

	protected override void TakeDamage(float pushLength)
	{
		PickupSpawner.SpawnPickups(this.movement.baseCollider.center, DropTypes.WonderDrops);
		base.TakeDamage(pushLength);
		VfxHelper.StartVfx(this.hitVfxPrefab, base.transform.position + new Vector3(0f, 0f, -0.5f));
		// The burn effect is destroyed outright here, whereas Die only stops it.
		UnityEngine.Object.Destroy(this.burnVfx);
	}

	protected override void TakeDamage(float push, bool PushUp)
	{
		this.TakeDamage(push);
	}

	protected override void Die()
	{
		// Range(0, 100) returns 0 to 99, so the values 0 to 19 give a 20% drop chance.
		if (UnityEngine.Random.Range(0, 100) < 20)
		{
			PickupSpawner.SpawnPickups(this.movement.baseCollider.center, DropTypes.WonderDrops);
		}
		VfxHelper.StopVfx(this.burnVfx);
		base.Die();
	}
}
