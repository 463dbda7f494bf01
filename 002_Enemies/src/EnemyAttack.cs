using UnityEngine;
using Enemies;

/// <summary>
/// Spawns projectile attacks for enemies. The owner must be an Enemy with a spawn point.
/// </summary>
public class EnemyAttack : AttackBase
{
	// The attack running and its attacker, as AttackBase holds them.
	protected Attack attack { get { return currentAttack; } }
	protected Entity baseEntity { get { return AttackingEntity; } }

	//
	// Methods
	//
	public override void Attack(bool activate, Attack attack, Entity owner)
	{
		base.Attack(activate, attack, owner);
		if (attack.attackStats.type == AttackType.Projectile)
		{
            DoProjectileAttack(attack.attackCollider);
		}
        else
        {
            // Other attack types get only the base behaviour.
            if (attack.attackStats.type == AttackType.ProjectilePattern)
            {
                DoProjectilePatternAttack(attack.attackCollider);
            }
            else
            {
                if (attack.attackStats.type == AttackType.DelayedProjectile)
                {
                    DelayedProjectileAttack();
                }
            }
        }
	}

	private void DoProjectileAttack(ProxyCollider proxyCollider)
	{
		if (proxyCollider)
		{
			Enemies.Enemy enabledEnemy = baseEntity as Enemy;
            Vector3 position = enabledEnemy.projectileSpawnPoint.position;
			Quaternion rotation = enabledEnemy.projectileSpawnPoint.rotation;
			GameObject projectileInstance = (Instantiate(proxyCollider, position, rotation) as ProxyCollider).gameObject;
			Projectile projectile = projectileInstance.GetComponent<Projectile>();

			// Projectiles fly along the spawn point's up axis.
			projectile.SetVelocity(enabledEnemy.projectileSpawnPoint.up);
		}
	}

	private void DelayedProjectileAttack()
	{
        if (attack.attackCollider)
        {
            Enemy enemy = baseEntity as Enemy;
            // The projectile spawns on the animation's FireProjectile event, not at once. Each
            // attack registers the handler again.
            enemy.m_animator.RegisterForAnimationEvent("FireProjectile", FireProjectile);  
        }
	}
    
    private void FireProjectile()
    {
		// The event can fire after the attack has ended and been cleared.
		if (attack == null)
		{
			return;
		}

        Enemy enemy = baseEntity as Enemy;
        Vector3 position = enemy.projectileSpawnPoint.position;
		Quaternion rotation = enemy.projectileSpawnPoint.rotation;

        if (attack.attackCollider)
        {
            GameObject projectileInstance = (Instantiate(attack.attackCollider, position, rotation) as ProxyCollider).gameObject;
            Projectile projectile = projectileInstance.GetComponent<Projectile>();

            projectile.SetVelocity(enemy.projectileSpawnPoint.up);
            // Deregistered after the shot, so each registration fires one projectile.
            enemy.m_animator.DeregisterForAnimationEvent("FireProjectile", FireProjectile);     
        }
    }

	private void DoProjectilePatternAttack(ProxyCollider srcCollider)
	{
		Enemy enabledEnemy = baseEntity as Enemy;
		ProjectilePatternSpawner projectilePatternSpawner = enabledEnemy.m_projectilePatternSpawner;
		projectilePatternSpawner.Attack();
	}
}
