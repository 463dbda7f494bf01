/*
 * Runs a jump-then-dash attack, the reverse order of the charge-shoot state. She jumps from her
 * anchor to the center anchor and lands. After a 0.25 second pause and a 0.55 second wind-up, she
 * dashes to the anchor opposite the one she started on and turns round while skidding. She returns
 * to Idle 0.25 seconds after stopping. Stages advance through Start methods, timers and the
 * per-frame Update switch; the jump arc runs on _time, which StartJump resets at takeoff.
 */
using UnityEngine;

public class RAmazonaStateJumpCharge : BossState
{
    private RAmazonaEnemy enemy;
    private Vector2 startPos;
    private Stage stage;
    public float horizontalJumpSpeed = 10f;
    public float jumpGravity = -20f;
    public float dashSpeed = 10f;
    private float ascentTime;
    private float ascentGravity;
    private Vector2 jumpStartPos;
    /// <summary>
    /// Final anchor of the attack, fixed when the jump is loaded.
    /// </summary>
    private GameObject selDestination;

    protected override void Awake()
    {
        base.Awake();
        enemy = (_theBossEntity as RAmazonaEnemy);
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
        {
            return;
        }
        base.Update();
        switch (stage)
        {
            case Stage.Jump:
                UpdateJump();
                break;
            case Stage.Land:
                break;
            case Stage.Charge:
                UpdateCharge();
                break;
            case Stage.SlowDown:
                UpdateSlowDown();
                break;
        }
    }

    private void OnEnable()
    {
        _time = 0f;
        StartJumpLoad();
    }

    private void StartChargeAntic()
    {
        stage = Stage.ChargeAntic;
        _animator.SetTrigger("OnDashAntic");
        (_vfxHelper as AmazonaVfx).StartDashAntic();
        CreateTimer(0.55f, () => StartCharge());
    }
    private void StartCharge()
    {
        _time = 0f;
        enemy.furtherDestination = selDestination;
        _animator.SetTrigger("OnDash");
        stage = Stage.Charge;
        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    private void UpdateCharge()
    {
        var vec2 = (Vector2)_bossObject.transform.position;
        vec2.x = _bossObject.transform.position.x + Mathf.Sign(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) * dashSpeed * Time.deltaTime;

        _mover.SetPosition(vec2);
        if (Mathf.Abs(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.2f)
        {
            StartSlowDown();
        }
    }
    private void StartSlowDown()
    {
        _time = 0f;
        _animator.SetTrigger("OnGround");
        stage = Stage.SlowDown;
        var lookerBase = _bossObject.GetComponent<LookerBase>();
        // Reverses whatever facing she had at the end of the dash.
        int lookDir = lookerBase.IsLookingLeft() ? 1 : -1;
        lookerBase.SetLookDirection(lookDir);
        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    private void UpdateSlowDown()
    {
        var vec2 = (Vector2)_bossObject.transform.position;
        // The lerp factor is _time, reset in StartSlowDown, so the blend strengthens over the skid
        // and reaches the target once a second has passed.
        vec2.x = Mathf.Lerp(_bossObject.transform.position.x, enemy.furtherDestination.transform.position.x, _time);
        _mover.SetPosition(vec2);
        // The stage changes to Land on arrival, so only one Idle timer is created.
        if (Mathf.Abs(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.05f)
        {
            _bossObject.transform.setX(enemy.furtherDestination.transform.position.x);
            // Destination switches to the far anchor only here, at the end of the dash.
            enemy.destination = selDestination;
            stage = Stage.Land;
            CreateTimer(0.25f, () => ChangeToIdle());
        }
    }

    private void StartJumpLoad()
    {
        // Chosen before landing changes destination to the center anchor; taken afterwards,
        // GetOppositeAnchor would always return the left anchor.
        selDestination = enemy.GetOppositeAnchor();
        enemy.furtherDestination = enemy.anchorC;
        _animator.SetTrigger("OnJump");
        stage = Stage.JumpLoad;
        jumpStartPos = _bossObject.transform.position;
        // With the default speed 10 and gravity -20, a 7.5 unit hop to center takes 0.75 s with a
        // launch speed of 7.5, landing back at takeoff height as the horizontal travel ends.
        ascentTime = Mathf.Abs(enemy.furtherDestination.transform.position.x - jumpStartPos.x) / horizontalJumpSpeed;
        ascentGravity = (-0.5f * jumpGravity * ascentTime * ascentTime) / ascentTime;
        CreateTimer(0.4f, () => StartJumpLaunch());
    }

    private void StartJumpLaunch()
    {
        stage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        (_vfxHelper as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);
        StartJump();
    }

    private void StartJump()
    {
        _time = 0f;
        stage = Stage.Jump;
        startPos = _bossObject.transform.position;
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    private void UpdateJump()
    {
        var vec2 = (Vector2)_bossObject.transform.position;
        vec2.x = _bossObject.transform.position.x + Mathf.Sign(enemy.furtherDestination.transform.position.x - _bossObject.transform.position.x) * horizontalJumpSpeed * Time.deltaTime;
        vec2.y = jumpStartPos.y + ascentGravity * _time + ((0.5f * jumpGravity * _time) * _time);
        _mover.SetPosition(vec2);
        var vel = ascentGravity + jumpGravity * _time;

        _animator.SetFloat("JumpVelocity", vel);
        // Ground contact in the first 0.1 seconds is ignored, so the takeoff frame is not read as
        // a landing.
        if (_mover.TouchingGround && _time > 0.1f)
        {
            var position = (Vector2)enemy.furtherDestination.transform.position;
            position.y = startPos.y;
            _bossObject.transform.position = position;
            // Destination becomes the center anchor; selDestination already holds the dash target.
            enemy.destination = enemy.furtherDestination;
            StartLand();
        }
    }

    private void StartLand()
    {
        _animator.SetTrigger("OnGround");
        stage = Stage.Land;
        (_vfxHelper as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);
        // Chains into the dash instead of Idle; the Land stage does nothing per frame while this
        // timer runs.
        CreateTimer(0.25f, () => StartChargeAntic());
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    private enum Stage
    {
        JumpLoad,
        JumpLaunch,
        Jump,
        Land,
        ChargeAntic,
        Charge,
        SlowDown
    }

    private void IdleAnim()
  {
    _animator.SetTrigger("OnIdle");
  }
}
