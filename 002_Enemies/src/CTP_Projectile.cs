using UnityEngine;

/// <summary>
/// Expands the projectile class so it only has to add the duration
/// </summary>
public class CTP_Projectile : Projectile
{

	public GameObject spawner;
	float time = 0;
	public float range = 5f;

	protected override void Update()
	{
		base.Update();

		time += Time.deltaTime;


		// Only shards without a tower expire after range seconds; pooled ones live until hit.
		if (spawner == null && time >= range)
		{
			Destroy(gameObject);
		}

	}

	/// <summary>
	/// To be done by the CT_ProjectileAttack, resets and shoots off the projectile
	/// </summary>
	public void StartProjectile()
	{
		gameObject.SetActive(true);
		// Resets velocity, lifetime and particles so a reused shard starts from a clean state.
		gameObject.rigidbody2D.velocity = Vector2.zero;
		gameObject.rigidbody2D.angularVelocity = 0f;
		time = 0;

		ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();

		foreach (ParticleSystem ps in particleSystems)
		{
			ps.Clear();
		}
	}
}
