/*
 * Stuns the boss for stunDuration seconds. It drops the shield and plays the stun animation and a
 * randomly chosen voice line; a timer then restores the shield and returns to idle.
 */
using UnityEngine;

public class TAmazonaStateStunned : BossState
{
    float stunDuration = 5.0f;


    protected override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        StartStun();
    }

    void StartStun()
    {
        _time = 0.0f;
        _animator.SetTrigger("OnStun");

        (_theBossEntity as TAmazonaEnemy).ToggleShield(false);
        CreateTimer(stunDuration, delegate
        {
            EndStun();
        });

        // Random.Range(0, 2) gives 0 or 1; a nonzero result picks the first line.
        string audioString = Random.Range(0, 2) != 0 ? "TrueAmazona/TrueAmazona_005" : "TrueAmazona/TrueAmazona_004";
        SoundPlayer.PlayVoice(audioString);
    }

    void EndStun()
    {
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.TransformBack);
        (_theBossEntity as TAmazonaEnemy).ToggleShield(true);
        ChangeToIdle();
    }
}
