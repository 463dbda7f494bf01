/*
 * Applies the projectile's attack to a struck collider and, when a hit effect exists, spawns it at
 * a random point inside the overlap of the attack's and target's rectangles.
 */
using UnityEngine;

public class AmazonaProjectileAttack : ProjectileAttack
{
  public override void FireAttack(ProxyCollider col)
  {
    if (col.entity.HitByAttack(currentAttack, AttackingEntity))
    {
      if (currentAttack.attackStats.cooldown > 0f)
        entitiesHit.Add(col.entity.GetInstanceID());
      GameObject vfxOverride = col.entity.GetOverrideHitPrefab();
      if (currentAttack.hitPrefab || vfxOverride)
      {
        // Each edge is narrowed to the target's edge where the target lies further inside: attack
        // x 0 to 4 against target x 2 to 6 leaves x 2 to 4.
        Rect bounds = attackCollider.bounds;
        if (col.bounds.xMin > bounds.xMin)
          bounds.xMin = col.bounds.xMin;

        if (col.bounds.xMax < bounds.xMax)
          bounds.xMax = col.bounds.xMax;

        if (col.bounds.yMin > bounds.yMin)
          bounds.yMin = col.bounds.yMin;

        if (col.bounds.yMax < bounds.yMax)
          bounds.yMax = col.bounds.yMax;

        // The target's override wins over the attack's own hit prefab.
        GameObject hitVfx = (vfxOverride) ? vfxOverride : currentAttack.hitPrefab;

        Vector2 vfxPos = new Vector2(Random.Range(bounds.xMin, bounds.xMax),
                                     Random.Range(bounds.yMin, bounds.yMax));
        GameObject obj = Instantiate(hitVfx, vfxPos, Quaternion.identity) as GameObject;
        // The effect lasts for the attack's cooldown, but never less than 0.5 seconds.
        Destroy(obj, Mathf.Max(currentAttack.attackStats.cooldown, 0.5f));
      }
    }
  }
}
