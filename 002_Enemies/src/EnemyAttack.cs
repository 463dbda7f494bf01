/*
 * Adds enemy projectile firing on top of the shared attack handling. After the base attack runs,
 * the attack type picks one of three paths. A plain projectile spawns at once at the enemy's spawn
 * point, and a pattern attack goes to the enemy's pattern spawner. A delayed projectile waits for
 * the FireProjectile animation event, which spawns the shot and removes the listener.
 */
using UnityEngine;
using Enemies;

public class EnemyAttack : AttackBase
{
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
			Enemies.Enemy enabledEnemy = AttackingEntity as Enemy;
            Vector3 position = enabledEnemy.projectileSpawnPoint.position;
			Quaternion rotation = enabledEnemy.projectileSpawnPoint.rotation;
			GameObject projectileInstance = (Instantiate(proxyCollider, position, rotation) as ProxyCollider).gameObject;
			Projectile projectile = projectileInstance.GetComponent<Projectile>();

			// Direction comes from the spawn point's up axis, so rotating that transform aims the
			// shot.
			projectile.SetVelocity(enabledEnemy.projectileSpawnPoint.up);
		}
	}

	private void DelayedProjectileAttack()
	{
        if (currentAttack.attackCollider)
        {
            Enemy enemy = AttackingEntity as Enemy;
            enemy.AnimatorBase.RegisterForAnimationEvent("FireProjectile", FireProjectile);  
        }
	}
    
    private void FireProjectile()
    {
		// A null currentAttack makes the event do nothing and leaves the listener registered.
		if (currentAttack == null)
		{
			return;
		}

        Enemy enemy = AttackingEntity as Enemy;
        Vector3 position = enemy.projectileSpawnPoint.position;
		Quaternion rotation = enemy.projectileSpawnPoint.rotation;

        if (currentAttack.attackCollider)
        {
            GameObject projectileInstance = (Instantiate(currentAttack.attackCollider, position, rotation) as ProxyCollider).gameObject;
            Projectile projectile = projectileInstance.GetComponent<Projectile>();

            projectile.SetVelocity(enemy.projectileSpawnPoint.up);
            // Removing the listener after spawning gives one projectile per registration; with no
            // collider it stays registered.
            enemy.AnimatorBase.DeregisterForAnimationEvent("FireProjectile", FireProjectile);     
        }
    }

	private void DoProjectilePatternAttack(ProxyCollider srcCollider)
	{
		Enemy enabledEnemy = AttackingEntity as Enemy;
		ProjectilePatternSpawner projectilePatternSpawner = enabledEnemy.ProjectileSpawner;
		projectilePatternSpawner.Attack();
	}
}
