using System.Collections.Generic;
using UnityEngine;


public class ProjectileAttack : AttackBase
{
    // Names the projectile attacks use for the attack running, its attacker, the entities hit
    // and the attack's collider, as AttackBase holds them.
    protected Attack attack { get { return currentAttack; } }
    protected Attack attacks { get { return currentAttack; } }
    protected Entity attackType { get { return AttackingEntity; } }
    protected Entity _id { get { return AttackingEntity; } }
    protected List<int> _damagedIDs { get { return entitiesHit; } }
    protected List<int> hitEntities { get { return entitiesHit; } }
    protected ProxyCollider bounds { get { return attackCollider; } }
    protected ProxyCollider enemyBox { get { return attackCollider; } }

    public override void EnterTrigger(Collider2D col)
    {
        base.EnterTrigger(col);

        // Hitting either side's base or the ground ends the attack, which kills the projectile.
        if (col.CompareTag("PlayerBase") || col.CompareTag("EnemyBase") || col.CompareTag("Ground"))
        {
            EndAttack();
        }
    }
} // EO_CLASS
