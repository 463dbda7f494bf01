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
        time = 0.0f;
        animator.SetTrigger("OnStun");

        (enemy as TAmazonaEnemy).ToggleShield(false);
        CreateTimer(stunDuration, delegate
        {
            EndStun();
        });

        // Picks one of two voice lines at random.
        string audioString = Random.Range(0, 2) != 0 ? "TrueAmazona/TrueAmazona_005" : "TrueAmazona/TrueAmazona_004";
        SoundPlayer.PlayVoice(audioString);
    }

    void EndStun()
    {
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.TransformBack);
        (enemy as TAmazonaEnemy).ToggleShield(true);
        ChangeToIdle();
    }
}
