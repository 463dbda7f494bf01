/*
 * Runs the boss's defeat sequence once enabled. A hit reaction turns off mTransManHitbox, then
 * after 0.5 s a hurt-idle animation plays, then after another 5 s the enemy's FinishDeath is
 * called. The steps are chained only through CreateTimer callbacks.
 */
using UnityEngine;

public class TAmazonaStateDefeated : BossState
{
    enum Stage
    {
        GetHit,
        HurtIdle,
    };

    TAmazonaEnemy    mEnemy;
    public GameObject    mTransManHitbox;
    
    public TAmazonaStateDefeated()
    {
    }
    
    protected override void Awake ()
    {
        base.Awake();
        mEnemy = _theBossEntity as TAmazonaEnemy;
    }

void     OnEnable()
    {
        StartGetHit();
    }


    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
        {
            return;
        }

        base.Update();
    }
         
    void        StartGetHit()
    {
        _animator.SetTrigger("OnGetHit");
        mTransManHitbox.SetActive(false);

        CreateTimer(0.5f, StartHurtIdle);
    }

    void        StartHurtIdle()
    {
        _animator.SetTrigger("OnHurtIdle");

        CreateTimer(5f, FinishDeath);
    }

    void     FinishDeath()
    {
        // Set death
        mEnemy.FinishDeath();
    }
}
