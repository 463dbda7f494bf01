/*
 * Runs the boss's dash across the arena as a three-stage machine driven from Update. A timed
 * anticipation leads into a constant-speed charge toward the opposite anchor, then an eased
 * slowdown onto it. On arrival the anchor is recorded as startAnchor. The first arrival may loop
 * back into another anticipation, and any other arrival schedules the return to idle. OnEnable
 * resets the turn counter, so each activation allows at most one repeat dash.
 */
using UnityEngine;

public class TAmazonaStateChargeScreen : BossState
{

	enum Stage
	{
		ChargeAntic,
		Charge,
		SlowDown
	}

	TAmazonaEnemy amazona;
	public float dashSpeed = 10.0f;
	/// <summary>
	/// Counts arrivals in this activation; the repeat check needs turn &lt; 1, so at most one extra
	/// dash follows the first.
	/// </summary>
	int turn;
    // Time before getting back to idle
    Timer easyTimer;
    Stage stage;

    protected override void Awake()
    {
        base.Awake();
        amazona = _theBossEntity as TAmazonaEnemy;
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
            return;

        base.Update();
        switch (stage)
        {
            case Stage.Charge:
                UpdateCharge();
                break;
            case Stage.SlowDown:
                UpdateSlowDown();
                break;
        }
    }

    void OnEnable()
    {
        _time = 0;
        turn = 0;
        StartChargeAntic();
    }

    void StartChargeAntic()
    {
        stage = Stage.ChargeAntic;
        _animator.SetTrigger("OnDashAntic");
        (_vfxHelper as AmazonaVfx).StartDashAntic();
        CreateTimer(0.65f, () => { StartCharge(); });
    }

    void StartCharge()
    {
        _time = 0;
        // Process targets and velocities
        amazona.target = amazona.GetOppositeAnchor();

        _animator.SetTrigger("OnDash");

        stage = Stage.Charge;
        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);
        GameCamera.instance.ShakeScreen(0.2f, 1);
    }

    void UpdateCharge()
    {
        Vector2 position = _bossObject.transform.position;
        // Steps a fixed dashSpeed * deltaTime toward the target's x whatever the distance; at 10
        // units/s and 60 fps that is about 0.167 units per frame.
        position.x += Mathf.Sign(amazona.target.transform.position.x - _bossObject.transform.position.x) * dashSpeed * Time.deltaTime;
        _mover.SetPosition(position);

        if (Mathf.Abs(amazona.target.transform.position.x - _bossObject.transform.position.x) <= 0.2f)
        {
            StartSlowDown();
        }
    }

    void StartSlowDown()
    {
        // Stop to look at the player
        LookerBase looker = _bossObject.GetComponent<LookerBase>();
        // Reverses the current facing: looking left gives 1, anything else gives -1.
        int dir = looker.IsLookingLeft() ? 1 : -1;
        looker.SetLookDirection(dir);

        _animator.SetTrigger("OnGround");
        _time = 0;
        stage = Stage.SlowDown;
        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 2);
        // Cleared so this arrival can schedule its own follow-up timer in UpdateSlowDown.
        easyTimer = null;
    }

    void UpdateSlowDown()
    {
        Vector2 position = _bossObject.transform.position;
        // Lerp clamps _time to [0,1], so each frame closes that fraction of the remaining gap,
        // e.g. _time 0.1 moves 10% closer and _time 1 lands exactly on the target.
        position.x = Mathf.Lerp(_bossObject.transform.position.x, amazona.target.transform.position.x, _time);
        // Prevent overshooting
        _mover.SetPosition(position);

        if (Mathf.Abs(amazona.target.transform.position.x - _bossObject.transform.position.x) <= 0.05f)
        {
            _bossObject.transform.setX(amazona.target.transform.position.x);

            // Process state change
            amazona.startAnchor = amazona.target;

            // The arrival test stays true on later frames, so this guard keeps it to one follow-up
            // timer per arrival.
            if (easyTimer == null)
            {
                // Random chance to charge again
                if (Random.Range(0, 2) == 0 && turn < 1)
                {
                    easyTimer = CreateTimer(0.25f, () => { StartChargeAntic(); });
                }
                else
                {
                    easyTimer = CreateTimer(0.25f, () => { ChangeToIdle(); });
                }
                turn++;
            }
        }
    }
}
