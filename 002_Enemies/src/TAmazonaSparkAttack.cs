/*
 * An attack that, when a hit lands, records the target's instance ID for attacks with a cooldown.
 * It then spawns a hit prefab at a random point in the overlap of the attack and target bounds.
 */
using UnityEngine;

public class TAmazonaSparkAttack : ProjectileAttack
{
    public override void FireAttack(ProxyCollider hit)
    {
        if (hit.entity.HitByAttack(currentAttack, AttackingEntity))
        {
            if (currentAttack.attackStats.cooldown > 0)
            {
                entitiesHit.Add(hit.entity.GetInstanceID());
            }

            GameObject overrideHitprefab = hit.entity.GetOverrideHitPrefab();

            if (currentAttack.hitPrefab || overrideHitprefab)
            {
				// Each bound is clamped to the target's; for example, attack x 0 to 4 and target x
				// 2 to 6 leave x 2 to 4.
				Rect myBounds = attackCollider.bounds;

				if (hit.bounds.xMin > myBounds.xMin)
				{
					myBounds.xMin = hit.bounds.xMin;
				}
				if (hit.bounds.xMax < myBounds.xMax)
				{
					myBounds.xMax = hit.bounds.xMax;
				}
				
				if (hit.bounds.yMin > myBounds.yMin)
				{
					myBounds.yMin = hit.bounds.yMin;
				}
				if (hit.bounds.yMax < myBounds.yMax)
				{
					myBounds.yMax = hit.bounds.yMax;
				}

				// The target's override wins over the attack's own hit prefab.
				GameObject hitPrefab = overrideHitprefab != null ? overrideHitprefab : currentAttack.hitPrefab;
				Vector2 pos = new Vector2(Random.Range(myBounds.xMin, myBounds.xMax),
				                          Random.Range(myBounds.yMin, myBounds.yMax));

				Instantiate(hitPrefab, pos, Quaternion.identity);
            }
        }
    }
}
