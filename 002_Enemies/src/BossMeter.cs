/*
 * UI window that shows a boss's health fraction; once an owner is bound it waits one second, plays
 * a fill sound and then shows the current health.
 */
using UnityEngine;
using System.Collections;

public class BossMeter : UIWindow
{
    private const float FILL_WAIT_TIME = 1f;

    private BossEnemy _bossEnemy;

    private float _bossTempHealth;

    public IEnumerator FillBar()
    {
        float time = 0;
        while (time < FILL_WAIT_TIME)
        {
            time += Time.deltaTime;
            yield return null;
        }

        SoundPlayer.PlaySound("BOSS_FILL");
        SetHealthMeter();
        yield return null;
    }

    public void SetOwner(BossEnemy owner)
    {
        if (_bossEnemy == null)
        {
            _bossEnemy = owner;
            StartCoroutine(FillBar());
        }
    }

    public void SetHealthMeter()
    {
        if (_bossEnemy == null)
        {
            SetValue("BossHealth", 0f);
            return;
        }

        // Fraction of maximum health, e.g. 30 of 120 gives 0.25; with no owner the bar is set to 0
        // instead.
        float hp = _bossEnemy.baseStats.health / _bossEnemy.baseStats.maxHealth;

        _bossTempHealth = hp;

        SetValue("BossHealth", hp);
    }

    public void FlashHit()
    {
        UISpriteMeter bar = GetValue("HealthDisplay") as UISpriteMeter;
        // The animator sits on the first child of the HealthDisplay meter's foreground.
        Animator anim = bar._foreGround.transform.GetChild(0).GetComponent<Animator>();

        anim.SetTrigger("hit");
    }
}
