/*
 * Spawns the visible bullet as a child of the projectile. When the projectile is destroyed by
 * damage or hits the ground, it adds effects and pickup drops and then defers to the base
 * Projectile behaviour.
 */
using UnityEngine;

public class AmazonaProjectile : Projectile
{
  /// <summary>Bullet object.</summary>
  public GameObject bullet;
  /// <summary>Bullet death VFX.</summary>
  public GameObject bulletDeath;
  /// <summary>True if VFX are supposed to look in the opposite direction, false otherwise.</summary>
  public bool oppositeDir;

  protected override void Awake()
  {
    base.Awake();
    // Cleared here, so a flip has to be requested after Awake and before Start for the bullet to
    // be mirrored.
    oppositeDir = false;
  }

  protected override void Start()
  {
    GameObject projectile = Instantiate(bullet, transform.position, Quaternion.identity) as GameObject;
    projectile.transform.parent = transform;
    if (oppositeDir)
      VfxHelper.SetFlip(projectile);
    base.Start();
  }

  protected override void TakeDamage(float damage)
  {
    //Instantiate vfx
    PickupSpawner.SpawnPickups(movement.baseCollider.center, DropTypes.WonderDrops);
    VfxHelper.StartVfx(bulletDeath, transform.position, 0);
    base.TakeDamage(damage);
  }

  protected override void GroundHit()
  {
    Vector2 groundHitPos = transform.position;
    groundHitPos.y += 0.2f;
    VfxHelper.StartVfx(attacks[0].hitPrefab, groundHitPos, 0);
    PickupSpawner.SpawnPickups(movement.baseCollider.center, DropTypes.WonderDrops);
    base.GroundHit();
  }
}
