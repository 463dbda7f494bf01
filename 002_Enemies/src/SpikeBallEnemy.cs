/*
 * A spike ball enemy that wobbles in place and dies when most triggers touch it or when it is hit.
 * A dead flag makes sure each death path runs only once.
 */
using UnityEngine;
using Enemies;

public class SpikeBallEnemy : Enemy {
	public float wobbleSpeed = 2;
	public float wobbleRotation = 10;
	float wobbleTimer;
	bool dead;

	protected override void Start () {
		base.Start ();
		// A random start phase keeps neighbouring balls from wobbling in step.
		wobbleTimer = Random.Range(0f, 10f);
		ProxyCollider proxyCollider = GetComponent<MoverBase>().baseCollider;
		proxyCollider.RegisterForTriggerEvent(ProxyCollider.TriggerEvent.Enter, KillTouch);
	}

	public override bool HitByAttack(Attack attack, Entity attacker = null) {
		if (dead) {return false;}

		// Hits from another spike ball delay death by 0.15 seconds instead of killing at once.
		if (attack.attackName.Contains ("Spike Ball")) {
			Timer.CreateTimer (0.15f, Die);
		} else {
			base.HitByAttack (attack, attacker);
			Die ();
		}
		return true;
	}

	void KillTouch(Collider2D other) {
		if (dead){return;}
		// Touching the WonderHoop or Explosion layers does not kill it.
		if (other.gameObject.layer != LayerMask.NameToLayer("WonderHoop") &&
			other.gameObject.layer != LayerMask.NameToLayer("Explosion")) {
			Die ();
		}
	}

	protected override void Die() {
		if (dead){return;}
		base.Die ();
		dead = true;
	}

	protected override void FixedUpdate () {
		base.FixedUpdate ();
		wobbleTimer+= Time.deltaTime * wobbleSpeed;
		float wobbleMove = Mathf.Sin (wobbleTimer) * wobbleRotation;
		transform.localRotation = Quaternion.AngleAxis (wobbleMove, Vector3.forward);
	}
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, 1.4f);
	}
}
