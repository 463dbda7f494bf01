/*
 * Daruma boss entity: it looks up its phase, tower and spawner managers, starts in the intro
 * state, and counts hits rather than damage. Shots named PlayerShoot only play a sound, and every
 * other accepted hit removes exactly one health point and flashes the sprite red. On death it
 * enters the death state, clears spawned enemies and towers, and hands the ending to its
 * DarumaFinale child.
 */
using UnityEngine;
using Enemies;

public class DarumaBossEnemy : BossEnemy
{
    #region State Declarations

    #endregion state
    #region Constants
    private const float HIT_FLASH_RATE = 25.0f;
    #endregion Constants
    #region References
	public DarumaBossPhaseManager darumaBossPhaseManager;
	public DarumaBossTowerManager darumaBossTowerManager;
	public DarumaBossSpawner darumaBossSpawner;
    #endregion References
    #region Private Members
    private bool _deathFlag = false;
    #endregion Private Members
    #region MonoBehaviour Member Functions
	protected override void Awake ()
    {
        base.Awake();

        fsm.RegisterIdleState(DarumaBossStates.idle);

		// Awake requires a scene object named DarumaBossManager carrying all three manager
		// components.
		darumaBossPhaseManager = GameObject.Find("DarumaBossManager").GetComponent<DarumaBossPhaseManager>();
        darumaBossPhaseManager.RegisterBossObject(this.gameObject);

		darumaBossTowerManager = GameObject.Find("DarumaBossManager").GetComponent<DarumaBossTowerManager>();

		darumaBossSpawner = GameObject.Find("DarumaBossManager").GetComponent<DarumaBossSpawner>();
	}

	protected override void Start ()
    {
        base.Start();

        EnemyExtensions.ChangeState(this, DarumaBossStates.intro);
    }

    public override bool HitByAttack(Attack attack, Entity source)
    {
		if(attack.attackName == "PlayerShoot") 
		{
			SoundPlayer.PlaySound ("momo_gethit_shuriken");
			return false;
		}

        return base.HitByAttack(attack, source);
    }

    protected override void TakeDamage(float amount)
    {
        if (fsm.GetCurrentState().GetType().ToString() == DarumaBossStates.death)
        {
            return;
        }

		// Every hit costs 1 point whatever its damage, so a boss with 20 max health takes 20 hits,
		// or 40 when hard enemies double it.
		amount = 1f;

        base.TakeDamage(amount);

		StartFlash(Color.red, HIT_FLASH_RATE);

        animatorBase.SetTrigger("GetHitTrigger");

        // Created through Timer directly rather than a state's CreateTimer, so a state change does
        // not cancel it.
        Timer.CreateTimer(0.15f, delegate() { StopFlash(); });
    }

    protected override void Die()
    {
        if (fsm.GetCurrentState().GetType().ToString() == DarumaBossStates.death && !_deathFlag) 
        {
			return;
		}

		_deathFlag = true;

        EnemyExtensions.ChangeState(this, DarumaBossStates.death);

		darumaBossSpawner.Deactivate();
		darumaBossSpawner.KillAll();
		darumaBossTowerManager.KillAll();

        // Deactivating the FSM object stops every state's Update, while GetCurrentState still
        // reports the death state that TakeDamage checks.
        fsm.gameObject.SetActive(false);

        moverBase.SetVelocity(Vector2.zero);
        
        GameObject death = transform.FindChild("DarumaFinale").gameObject;
        death.SetActive(true);
        
        // Unparenting lets the finale object stay active and in place apart from the boss object.
        death.transform.parent = null;

		base.Die();
    }

    public void FinishDeath()
    {

    }
    #endregion MonoBehaviour Member Functions

    #region Private Member Functions
    private void StartFlash(Color color, float blinkrate )
    {
        animatorBase.SetFlash(color, blinkrate);
    }

    private void StopFlash()
    {
        if (animatorBase != null)
        {
            animatorBase.StopFlash();
        }
    }
    #endregion Private Member Functions
}
