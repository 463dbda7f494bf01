/*
 * Handles trigger contacts of a thrown hoop's attack. Touching its own player's collector trigger
 * returns the hoop, even when no attack is running. While an attack is active, enemy targets make
 * the hoop bounce through HoopMover, and pass-through targets raise the wonder counter without a
 * bounce.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoopAttack : AttackBase {
	public override void EnterTrigger(Collider2D col) {
		if (!AttackingEntity) return;
		WonderHoop wonderHoop = AttackingEntity as WonderHoop;
		// Held hoops and hoops whose collider is disabled ignore every contact.
		if (!wonderHoop.isThrown) return;
		if (!wonderHoop.MoverBase.baseCollider.collider2D.enabled) return;

		if (col.CompareTag("HoopCollector")) {
			ProxyCollider proxyCol = col.gameObject.GetComponent<ProxyCollider>();
			// Only the owner's hoop is collected; another player's collector leaves it alone.
			if((proxyCol.entity as PlayerController).hoop == wonderHoop) {
				(proxyCol.entity as PlayerController).CollectHoop();
			}
		}

		// Collection is checked above this line, so a hoop can still be picked up after its attack
		// has ended.
		if (!_isAttacking) return;
		if (currentAttack == null) return;

		if(col.CompareTag("EnemyBase")) {
			ProxyCollider proxyCol = col.gameObject.GetComponent<ProxyCollider>();
			// entitiesHit holds instance IDs so each entity is hit once per attack; objects bounce the
			// hoop without raising the wonder counter.
			if (proxyCol.entity && !entitiesHit.Contains(proxyCol.entity.GetInstanceID())) {
				if(proxyCol.entity.isObject) {
					gameObject.GetComponent<HoopMover>().HitEnemyBasic();
				} else {
					gameObject.GetComponent<HoopMover>().HitEnemy();
				}
				entitiesHit.Add(proxyCol.entity.GetInstanceID());
				SoundPlayer.PlaySound(PlayerSounds.PlayerSound.HoopPoof);
				FireAttack(proxyCol);
			}
		}

		// Pass-through targets count toward the wonder counter directly and never make the hoop
		// bounce.
		if(col.CompareTag("HoopPassThrough")) {
			ProxyCollider proxyCol = col.gameObject.GetComponent<ProxyCollider>();
			if (proxyCol.entity && !entitiesHit.Contains(proxyCol.entity.GetInstanceID()) ) {
				WonderCounter.instance.Increment();
				entitiesHit.Add(proxyCol.entity.GetInstanceID());
				SoundPlayer.PlaySound(PlayerSounds.PlayerSound.HoopPoof);
				FireAttack(proxyCol);
			}
		}
	}
}
