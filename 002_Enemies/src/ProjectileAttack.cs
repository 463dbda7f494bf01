/*
 * An attack that ends itself once its trigger touches a player base, an enemy base or a ground
 * collider.
 */
using System.Collections.Generic;
using UnityEngine;


public class ProjectileAttack : AttackBase
{
    public override void EnterTrigger(Collider2D col)
    {
        base.EnterTrigger(col);

        if (col.CompareTag("PlayerBase") || col.CompareTag("EnemyBase") || col.CompareTag("Ground"))
        {
            EndAttack();
        }
    }
} // EO_CLASS
