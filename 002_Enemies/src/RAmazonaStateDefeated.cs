/*
 * Ends the fight at once. On entry it fires the OnGetHit trigger, deactivates aVulnerable and
 * calls the enemy's FinishDeath, which runs the base death. Update only forwards to the base while
 * the boss is unpaused.
 */
using UnityEngine;

public class RAmazonaStateDefeated : BossState
{
    private RAmazonaEnemy enemy;
    public GameObject aVulnerable;

    protected override void Awake()
    {
        base.Awake();  
        enemy = (_theBossEntity as RAmazonaEnemy);
    }

    void OnEnable()
    {
        StartGetHit();
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
        {
            return;
        }
        base.Update();
    }

    void StartGetHit()
    {
        _animator.SetTrigger("OnGetHit");
        aVulnerable.SetActive(false);
        FinishDeath();
    }

    private void FinishDeath()
    {
        enemy.FinishDeath();
    }

    private enum Stage
    {
        GetHit,
        HurtIdle
    }
}
