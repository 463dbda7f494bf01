using System.Collections.Generic;
using UnityEngine;
using System.Collections;


/// <summary>
/// Base implementation of IAttack
/// ==============================
/// 
/// This class implements some basic functionality for an attack, such as the attack cooldown and proxy collider.
/// 
/// If you want to take some specific attack actions when your character attacks, you can create a subclass of AttackBase and override FireAttack().
/// 
/// 
/// Actions during an attack (when using this base class)
/// =====================================================
/// 
/// The attack is enabled when Attack() is called and disabled when EndAttack() is called.
/// 
/// EndAttack may be called from an animation event or from a coroutine based on a timer.
/// 
/// Additional Notes
/// ================
/// 
/// - In case you need multiple attacks per entity
///   You can derive more than one time from AttackBase and add as many AttackBehaviours to your entity as you need.
/// 
/// </summary>


public class AttackBase : MonoBehaviour, IAttack 
{
	public 		bool 		_isAttacking = false;
    [System.NonSerialized]
    protected	Attack		currentAttack = null;
	public 		float		currentAttackTime;
	private		Entity		attacker;

    protected List<int> entitiesHit = new List<int>();

	protected Entity AttackingEntity
	{
		get { return attacker; }
		set { attacker = value; }
	}

    // Used to determine if the entity is already using an attack
    public bool isAttacking { get { return (currentAttack != null) || _isAttacking; } }
    public bool isUltimate { get { return currentAttack != null && (currentAttack.attackName == PlayerAttacks.WonderWave || currentAttack.attackName == PlayerAttacks.Typhoon); } }

    public float attackDuration { get { return ((currentAttack != null) ? currentAttack.duration : -1); } }
    public ProxyCollider attackCollider { get { return ((currentAttack == null) ? null : currentAttack.attackCollider); } }

	void Start()
	{
	}

	public virtual void Attack(bool ccw, Attack attack, Entity attacker)
	{
        entitiesHit.Clear();
		attack.currentTime = 0;
		currentAttack = attack;

		// The initial value 0 also passes this check, so StopCoroutine runs even before any attack
		// has started.
		if (currentAttackTime >= 0)
		{
			StopCoroutine("WaitForAttack");
		}
		
		currentAttackTime = attack.attackStats.cooldown;

		// An infinite cooldown starts no timer, so the attack lasts until EndAttack is called from
		// elsewhere.
		if (currentAttackTime < float.PositiveInfinity)
		{
			StartCoroutine("WaitForAttack");
		}
		
		if (attackCollider)
		{
			attackCollider.RegisterForTriggerEvent (ProxyCollider.TriggerEvent.Enter, EnterTrigger);
			attackCollider.collider2D.enabled = true;
		}

		// Stored after the collider is enabled; attacker is only read from trigger callbacks and
		// EndAttack, which need it set before the next physics step.
		this.attacker = attacker;
	
		_isAttacking = true;
	}

	IEnumerator WaitForAttack()
	{
		while (currentAttackTime >= 0)
		{
			currentAttackTime -= Time.deltaTime;
			yield return null;
		}
		
		// If we're still attacking after the cooldown and it's an actual cooldown, stop the attack. Otherwise, melee attacks will never stop
		if (_isAttacking && currentAttack.attackStats.cooldown > 0)
			EndAttack();
	}

	public virtual void EndAttack()
	{
		StopCoroutine("WaitForAttack");

		if (attackCollider)
		{
			attackCollider.DeregisterForTriggerEvent(ProxyCollider.TriggerEvent.Enter, EnterTrigger);
			attackCollider.collider2D.enabled = false;
		}

		if (attacker)
		{
			attacker.EndAttack ();
		}

		currentAttack = null;
		_isAttacking = false;
	}

	public virtual void FireAttack(ProxyCollider target)
	{
		if (target.entity.HitByAttack(currentAttack, this.attacker))
		{
			// Only attacks with a positive cooldown remember targets; a cooldown of 0 or less lets
			// the same entity be hit every time it re-enters the trigger.
			if (currentAttack.attackStats.cooldown > 0)
			{
				entitiesHit.Add(target.entity.GetInstanceID());
			}

			GameObject overrideHitPrefab = target.entity.GetOverrideHitPrefab();

			if (currentAttack.hitPrefab || overrideHitPrefab)
			{
            
				// Shrinks the attack bounds to their overlap with the target's bounds. For
				// example, attack x 0..4 and target x 3..6 give a spawn range of 3..4. If the
				// boxes do not overlap, Random.Range still returns a value between the inverted
				// limits.
				Rect hitRect = attackCollider.bounds;

                if (target.bounds.xMin > hitRect.xMin) hitRect.xMin = target.bounds.xMin;
                if (target.bounds.xMax < hitRect.xMax) hitRect.xMax = target.bounds.xMax;
                if (target.bounds.yMin > hitRect.yMin) hitRect.yMin = target.bounds.yMin;
                if (target.bounds.yMax < hitRect.yMax) hitRect.yMax = target.bounds.yMax;

                GameObject prefab = !overrideHitPrefab ? currentAttack.hitPrefab : overrideHitPrefab;
                
                Vector2 position = new Vector2(
					Random.Range(hitRect.xMin, hitRect.xMax),
					Random.Range(hitRect.yMin, hitRect.yMax)
				);

				GameObject go = GameObject.Instantiate(prefab, position, Quaternion.identity) as GameObject;
				
				// The effect lives for at least 0.5 s, or for the cooldown when that is longer and finite.
				GameObject.Destroy(go, Mathf.Max(currentAttack.attackStats.cooldown < float.PositiveInfinity ? currentAttack.attackStats.cooldown : 0f, 0.5f));
			}
		}
	}

    public virtual void EnterTrigger(Collider2D col)
    {
		if (!_isAttacking)
			return;
    
        if (currentAttack == null)
            return;

		// Only these three tags count as hittable; other colliders entering the proxy are ignored.
		if (!col.CompareTag("EnemyBase") && !col.CompareTag("PlayerBase") && !col.CompareTag("HoopPassThrough"))
			return;

        ProxyCollider target = col.gameObject.GetComponent<ProxyCollider>();
        // GetComponent is used unchecked, so every collider with one of these tags must carry a
        // ProxyCollider.
        if (target.entity && !entitiesHit.Contains(target.entity.GetInstanceID()))
        {
            this.FireAttack(target);
        }
    }
}
