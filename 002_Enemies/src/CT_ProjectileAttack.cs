/*
 * Fires a pool of projectiles from the tower's spawnpoint child in volleys while the tower is near
 * the camera view. Awake builds the pool, and each enable restarts the volley from the first
 * projectile. Pooled projectiles keep this object as their spawner, which makes them deactivate
 * rather than be destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CT_ProjectileAttack : MonoBehaviour
{
	const float rangeMargin = 4f;
	const float forceTimeStep = 0.01f;

	public float attackDuration = 3f;
	public GameObject projectileObject;
	public int projectileCount = 10;

	public Int2 projectileRangeX = new Int2(200, 400);
	public Int2 projectileRangeY = new Int2(1000, 1400);

	public float spoutDelay = 0.5f;

	float rotMaxSpeed = 5f;

	int attackIndex;
	Vector2 spawnPoint;

	GameObject[] projectiles;


    void Awake()
	{
        spawnPoint = transform.FindChild("spawnpoint").position;

		// Disabling here keeps OnEnable, and with it the spray, from starting until the rising
		// entity enables the component.
		enabled = false;

        projectiles = new GameObject[projectileCount];

		for (int i = 0; i < projectileCount; i++)
		{
			projectiles[i] = Instantiate(projectileObject, spawnPoint, Quaternion.identity) as GameObject;
			projectiles[i].SetActive(false);
			projectiles[i].GetComponent<CTP_Projectile>().spawner = gameObject;
		}
	}
	
	void OnEnable()
	{
		attackIndex = 0;
		StartCoroutine(SprayProjectiles());
	}

	IEnumerator SprayProjectiles()
	{
		yield return new WaitForSeconds(1f);

		while (true)
		{
			while (PauseManager.IsPaused(PauseManager.EntityMask.Projectiles))
			{
				yield return null;
			}

			//find if we're in the zone
			float dist = Mathf.Abs(transform.position.x - GameCamera.instance.cameraCenterPoint.x);
			float range = GameCamera.instance.halfWidth + rangeMargin;
			// Fires only while the tower's x is within the camera's half width plus 4 units of its
			// center; for example, a half width of 9 allows up to 13 units away.
			if (dist < range)
			{

				//setup and fire off the projectiles.
				GameObject projectile = projectiles[attackIndex];
				projectile.GetComponent<CTP_Projectile>().StartProjectile();
				attackIndex += 1;
				projectile.transform.position = spawnPoint;


				int horizontalForce = UnityEngine.Random.Range(projectileRangeX.x, projectileRangeX.y);
				horizontalForce = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f ? horizontalForce : horizontalForce * -1;


				//fire the projectiles with divisors to be unaffected by specific gravity and timing
				float div = Time.fixedDeltaTime / forceTimeStep;
				int verticalForce = UnityEngine.Random.Range(projectileRangeY.x, projectileRangeY.y);
				projectile.GetComponent<Rigidbody2D>().AddForce(new Vector2(horizontalForce / div, verticalForce / div));
				projectile.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-rotMaxSpeed, rotMaxSpeed));

                CTSounds.PlaySound(CTSounds.Actions.Shoot, transform.position);

				// After the last projectile, waits 2 seconds and starts a fresh coroutine, which
				// waits another second before the next volley.
				if (attackIndex >= projectileCount)
				{
					yield return new WaitForSeconds(2f);
					attackIndex = 0;
					StartCoroutine(SprayProjectiles());
					yield break;
				}
				else
				{
					yield return new WaitForSeconds(spoutDelay);
				}
			}
			else
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Destroys only inactive pool members. Those in flight stay, and once this tower is gone their
	/// spawner compares equal to null, so they remove themselves.
	/// </summary>
	public void DestoryHiddenProjectiles()
	{
		int gameObjectsLength = projectiles.Length;
		
		for (int i= gameObjectsLength - 1; i >= 0; i--)
		{
			GameObject gameObject = projectiles[i];
			if (!gameObject.activeSelf)
			{
				Destroy(gameObject);
			}
		}
	}
}
