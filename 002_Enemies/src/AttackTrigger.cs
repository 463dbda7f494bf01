/*
 * When a collider tagged PlayerBase enters, the configured entity performs the named attack on the
 * player's entity, unless that entity is dead.
 */
using UnityEngine;
using System.Collections;

public class AttackTrigger : MonoBehaviour 
{
	public Entity entity;
	public string attackName;
	public float swingTimer = 2;

	private void TriggerAttack(Entity attacker)
	{
		if (attacker.Dead)
			return;

		entity.TriggerAttack(attackName, attacker);
		StartCoroutine(Disable());
	}

	private IEnumerator Disable()
	{
		// Switching the collider off blocks further triggers for swingTimer seconds.
		collider2D.enabled = false;
		yield return new WaitForSeconds(swingTimer);
		collider2D.enabled = true;
	}

	void OnTriggerEnter2D(Collider2D otherCollider)
	{
		if(otherCollider.CompareTag("PlayerBase"))
		{
			ProxyCollider otherProxyCollider = otherCollider.GetComponent<ProxyCollider>();
			
			if(otherProxyCollider != null && otherProxyCollider.entity != null)
			{
				TriggerAttack(otherProxyCollider.entity);
			}
		}
	}
}
