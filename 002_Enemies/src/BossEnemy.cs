/*
 * Shared base for boss entities: it finds the boss state machine under the entity, ties the boss
 * to an on-screen health meter, and filters and reports damage. State changes go through the
 * EnemyExtensions helper, which does nothing when no BossFSM exists among the entity's children.
 * Enabling the boss opens the BossMeter window and binds it to this boss, and each damage taken
 * refreshes that meter.
 */
using UnityEngine;

public static class EnemyExtensions
{
    public static void ChangeState(this MobileEntity me, string fsmTargetStateName)
    {
        BossFSM bossfsm = me.GetComponentInChildren<BossFSM>();
        
        if (bossfsm != null)
            bossfsm.ChangeState(fsmTargetStateName);
    }
}

public class BossEnemy : MobileEntity 
{
    public BossFSM fsm;
    private BossMeter _bossMeter;

    protected override void Awake()
    {
        base.Awake();
        fsm = GetComponentInChildren<BossFSM>();
        AchievementCompleter.AddAchievementWatcher(AchievementManager.AchievementType.TauntAndGo);
    }

    protected override void Start()
    {
        base.Start();

        //stats multiplier if hard enemies are active
        if(GameInfo.hardEnemies)
        {
            // Doubles maxHealth and refills health to the new maximum, e.g. 50 becomes
            // 100/100.
            this.baseStats.health =  this.baseStats.maxHealth *= 2;;
        }
    }

    protected virtual void OnEnable()
    {
        GameHUDBase hud = GameUI.instance as GameHUDBase;
        hud.OpenWindow("BossMeter");
        _bossMeter = hud.GetWindow("BossMeter") as BossMeter;

        // SetOwner ignores any call made after the meter already has an owner.
        _bossMeter.SetOwner(this);
    }

    /// <summary>Changes the boss state machine to the named state.</summary>
    public void ChangeState(string fsmTargetStateName)
    {
        EnemyExtensions.ChangeState(this, fsmTargetStateName);
    }

    /// <summary>
    /// The sign of the x distance gives +1 when the player is at larger x, -1 when smaller and 0 at
    /// the same x.
    /// </summary>
    public void FacePlayer(Players player = Players.One)
    {
        //Get the player
        Vector3 pPos = PlayerSpawner.GetPlayer(player).transform.position;

        //Set the look direction
        lookerBase.SetLookDirection(System.Math.Sign(pPos.x - transform.position.x));
    }

    public override bool HitByAttack(Attack attack, Entity source)
    {
        //Attacks under 1 damage don't register as a hit
        if (attack.attackStats.damage < 1) return false;

        return base.HitByAttack(attack, source);
    }

    protected override void TakeDamage(float dmgAmount)
    {
        base.TakeDamage(dmgAmount);

        if (_bossMeter)
        {
            _bossMeter.SetHealthMeter();
        }
    }

    protected void RemoveMeter()
    {
        if (_bossMeter)
        {
            _bossMeter.CloseWindow();
        }
    }

    /// <summary>
    /// Only closes the meter; MobileEntity's own Die is not called from here.
    /// </summary>
    protected override void Die()
    {
        RemoveMeter();
    }
}
