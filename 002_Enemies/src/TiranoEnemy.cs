/*
 * Boss controller that binds animation events to attack effects, picks its opening state from
 * isPhase2 and filters incoming damage by the current FSM state. Each accepted hit counts as one
 * point, flashes the sprite red and triggers the hit animation. Death takes two steps: Die stops
 * the spark-sound loop and switches to the death state, and FinishDeath later applies the base
 * death and loads the finale event.
 */
using UnityEngine;

public class TiranoEnemy : BossEnemy {
	const float FLASH_TIME = 25;

	public Transform bodyCenter;
	public TiranoVfx vfx;

	AudioSource sndFireLoop;
	SpriteRenderer sonovisorSprite;
	AnimatorBase headAnimator;
	public bool isPhase2;
	Timer sndSparkTimer;

	protected override void Awake() {
		base.Awake();
		fsm.RegisterIdleState(TiranoStates.Idle);

		sonovisorSprite = GetComponentInChildren<SpriteRenderer>();
		vfx = GetComponent<TiranoVfx>();

		Transform head = transform.FindChild("Sprite/Head");
		headAnimator = head.GetComponent<AnimatorBase>();
        isPhase2 = false;
    }

    protected override void Start() {
		base.Start();
		animatorBase.RegisterForAnimationEvent("PlayChompVfx", PlayChompVfx);
		animatorBase.RegisterForAnimationEvent("PlayChompSurgeVfx", PlayChompSurgeVfx);
		animatorBase.RegisterForAnimationEvent("StartSpitProjectile", StartSpitProjectile);
		animatorBase.RegisterForAnimationEvent("SortBack", SortBack);

		// isPhase2 is cleared in Awake, so only a value set between Awake and Start skips the
		// intro.
		string state = isPhase2 ? TiranoStates.Idle : TiranoStates.Intro;
		this.ChangeState(state);
		this.Attack(attacks[0]);
	}

    protected override void OnEnable() {
        base.OnEnable();
    }

	protected override void Update()
	{
        base.Update();

		// Mimic sprite color on head
		headAnimator.sprite.color = animatorBase.sprite.color;
	}

	protected override void TakeDamage(float damage) {
		// Every accepted hit deals exactly one point, whatever amount arrives.
		damage = 1;
		Animator anim = animatorBase._animator;
		// Hits that land while layer 0 plays getHit are ignored; otherwise the state's type name
		// is compared as text against the states that take no damage.
		if (!anim.GetCurrentAnimatorStateInfo(0).IsName("getHit")) {
			string typeStr = fsm.GetCurrentState().GetType().ToString();
			if (typeStr == "TiranoStateIdle")
				return;

			if (typeStr == "TiranoStateDeath")
				return;

			if (typeStr == "TiranoStatePhase2Start")
				return;
            
            SoundPlayer.PlaySound("Boss_Tirano_Spark");
			base.TakeDamage(damage);
			StartFlash(Color.red, FLASH_TIME);
			animatorBase.SetTrigger("GetHitTrigger");
			// Ends the red flash after 0.15 s; StopFlash checks animatorBase for null in case it
			// is gone by then.
			Timer.CreateTimer(0.15f, () => {
				StopFlash();
			});
		}
	}

	protected override void Die() {
		// Destroying the newest timer breaks the SparkSound self-rescheduling chain.
		if(sndSparkTimer != null)
        {
            sndSparkTimer.Destroy();
        }
		ChangeState(TiranoStates.Death);
	}

	public override void EndAttack() {
		base.EndAttack();
		if (attacks[0].attackCollider) {
			attacks[0].attackCollider.collider2D.enabled = true;
		}
	}
	
	public void FinishDeath() {
        base.Die();
		Instantiate(Resources.Load("Events/TiranoFinale"));
	}

	void PlayChompVfx() {
		vfx.StartChompAttack();
		GameCamera.instance.ShakeScreen(0.65f, 7);
		Attack(attacks[0]);
	}

	void PlayChompSurgeVfx() {
		vfx.StartChompSurge();
		Attack(attacks[0]);
	}

	void StartSpitProjectile() {
		// Get script in child
		TiranoFireSpit projectile = GetComponentInChildren<TiranoFireSpit>();
		projectile.DoSpit();
	}

	void StartFlash(Color color, float time) {
		animatorBase.SetFlash(color, time);
	}

	void StopFlash() {
		if (animatorBase != null)
			animatorBase.StopFlash();
	}

	public bool LowHealth() {
		// A quarter of maxHealth or less counts as low; TiranoFireSpit uses this to shorten its
		// drop delay.
		if ((baseStats.health / baseStats.maxHealth) <= 0.25f)
			return true;

		return false;
	}

	public void StartFireSfx() {
		// Looping sound whose AudioSource is kept so EndFireSfx can destroy its object.
		SoundPlayer.PlaySound("boss_tirano_fireloop", out sndFireLoop, true);
	}

	public void EndFireSfx() {
		if (sndFireLoop != null) {
			Destroy(sndFireLoop.gameObject);
		}
	}

    public void SortFront()
    {
        sonovisorSprite.sortingLayerID = 3;
        sonovisorSprite.sortingOrder = 1;
    }

    public void SortBack()
    {
        sonovisorSprite.sortingLayerID = 2;
        sonovisorSprite.sortingOrder = 1;
    }

    public void SparkSound()
    {
        SoundPlayer.PlaySound("Boss_Tirano_Spark");

        // Each call plays once and schedules the next after a random 0.25 to 1.3 s, keeping the
        // latest timer for Die.
        sndSparkTimer = Timer.CreateTimer(Random.Range(0.25f, 1.3f), () =>
        {
            SparkSound();
        });
    }
}
