/*
 * Removes a projectile that touches the player base or ground: destroyed when it has no spawner,
 * otherwise deactivated for reuse.
 */
using UnityEngine;

public class CTP_Attack : AttackBase {

	public override void EnterTrigger(Collider2D other)
	{
		base.EnterTrigger(other);
		if (other.CompareTag("PlayerBase") || other.CompareTag("Ground"))
		{
			if (GetComponent<CTP_Projectile>().spawner == null)
			{
				Destroy(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
