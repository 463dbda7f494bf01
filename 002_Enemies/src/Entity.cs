using System.Collections.Generic;
using UnityEngine;

public class Entity : MonoBehaviour, IEntity {

	//Inspector Fields
	public EntityStats baseStats;
	public Attack[] attacks;

	//Internal fields
	Dictionary<string, Attack> attackDict;

	//Accessors
	public Attack CurrentAttack { get { return currentAttack; } }

	//Attacks
	Attack currentAttack = null;
	
	//Effects
	public GameObject corpse;
	public GameObject overrideGetHitPrefab;
	
	public bool Dead { get { return _dead; } protected set { _dead = value; } }
	private bool _dead = false;

	//Methods
	protected virtual void Awake() {
		baseStats.health = baseStats.maxHealth;
		attackDict = new Dictionary<string, Attack>();
		for (int i = 0; i < attacks.Length; i++) {
			attackDict.Add(attacks[i].attackName, attacks[i]);
			if(attacks[i].attackCollider) {
				attacks[i].attackCollider.entity = this;
				// Attack colliders start disabled and are switched on only by the attack code.
				attacks[i].attackCollider.collider2D.enabled = false;
			}
		}
	}

	protected virtual void Start() {
	}

	protected virtual void Update() {

	}

	protected virtual void FixedUpdate() {

	}

	///
	//External Calling
	///

	//What happens when successfully hit
	public virtual bool HitByAttack(Attack att, Entity emitter = null) {
		if(att.knockdown)
			TakeDamage(att.attackStats.damage, att.knockdown);
		else
			TakeDamage(att.attackStats.damage);
		return true;
	}

	//What happens when a block successfully stops an attack
	public virtual void BlockAttack(Attack att, Entity emitter = null) {
	}

	///
	//Internal Calling
	///

	//What happens when taking damage
	protected virtual void TakeDamage(float d) {
		TakeDamage(d, false);
	}
	protected virtual void TakeDamage(float d, bool knockdown) {
		baseStats.health -= d;
		// Die runs each time damage leaves health at zero or below, including further hits after
		// death.
		if(baseStats.health <= 0)
			Die ();
	}

	//Just in case something has to be destroyed or killed
	public void Kill() {
		Die();
	}

	protected virtual void Die() {
		if(corpse) {
			GameObject corpse_obj = Instantiate(corpse, transform.position, transform.rotation) as GameObject;
			// A sprite flipped by negative scale gets a corpse turned 180 degrees instead, so the
			// corpse faces the same way without inheriting the negative scale.
			if(transform.localScale.x < 0) {
				corpse_obj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			} else {
				corpse_obj.transform.localScale = transform.localScale;
			}
		}
	}

	//What the Entity does when it wants to attack
	public virtual void TriggerAttack(string triggerName, Entity emitter)
	{
		// An attack already running blocks a new one rather than replacing it.
		if(baseStats.attack.isAttacking)
			return;
		Attack(triggerName);
	}

	//Run an attack
	protected virtual void Attack(string attackName) {
		Attack att;
		// Unknown attack names are ignored without error.
		if(attackDict.TryGetValue(attackName, out att)) {
			Attack(att);
		}
	}
	protected virtual void Attack(Attack att) {
		currentAttack = att;
		baseStats.attack.Attack(true, currentAttack, this);
	}

	//When attack naturally comes to a conclusion
	public virtual void EndAttack() {
		OnEndAttack();
	}

	protected void OnEndAttack() {
		currentAttack = null;
	}	

	public virtual GameObject GetOverrideHitPrefab() {
		return overrideGetHitPrefab;
	}

	public bool isObject; // a breakable object rather than a foe: the wonder hoop bounces off it without counting a hit
}

[System.Serializable]
public class EntityStats {
	public float maxHealth;
	public float health;

	//Action
	public AttackBase attack;
}

[System.Serializable]
public class Attack {
	//string
	public string attackName;
	public ProxyCollider attackCollider;
	public GameObject hitPrefab;
	public AttackStats attackStats;
	public string attackSound;

	//bool
	public bool knockdown;

	//complex stuff
	public float currentTime;
	public float currentDistance;

	public bool IsHarmful { get { return attackStats.IsHarmful; } }
	// An attack lasts its cooldown: AttackBase ends it when the cooldown has run out.
	public float duration { get { return attackStats.cooldown; } }
}

[System.Serializable]
public class AttackStats {
	//string
	public string animationName;

	//enums
	public AttackType type;

	public float damage;

	//float
	public float cooldown = 1;

	///Methods
	public bool IsHarmful { get { return ((type != AttackType.None) && (type != AttackType.Swing)); } }
}

[System.Serializable]
public class EntitySounds {
	public string deathSound;
	public string damageSound;
	public string jumpSound;
	public string landSound;
	public string appearSound;
}

[System.Serializable]
public class EntityEffect {
	public Transform transform;
	public GameObject effectPrefab;
}
