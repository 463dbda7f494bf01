using UnityEngine;

/// <summary>
/// Boss state that slices, winds up, then dashes horizontally to the opposite anchor and skids to a
/// stop there before returning to idle.
/// </summary>
public class RAmazonaStateSliceCharge : BossState
{
    RAmazonaEnemy amazona;

    enum Stage
    {
        Slice,
        ChargeAntic,
        Charge,
        SlowDown,
        Land
    }

    Stage stage;
    public float speed = 10;

    protected override void Awake()
    {
        base.Awake();
        amazona = _theBossEntity as RAmazonaEnemy;
    }

    protected override void Update()
    {
        // Returning before base.Update keeps timers and the stage logic frozen while the boss is
        // paused.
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
        // Resetting _time here matters because the slow-down lerp uses it as its blend factor.
        _time = 0;
        _animator.SetTrigger("OnSlice");
        stage = Stage.Slice;
        CreateTimer(0.95f, () => { StartChargeAntic(); });
    }

    void StartChargeAntic()
    {
        stage = Stage.ChargeAntic;
        _animator.SetTrigger("OnDashAntic");
        (_vfxHelper as AmazonaVfx).StartDashAntic();
        // The dash begins 0.65 seconds after the wind-up, which itself starts 0.95 seconds after
        // the slice.
        CreateTimer(0.65f, () => { StartCharge(); });
    }

    void StartCharge()
    {
        _time = 0;
        // The destination is read every frame while dashing, so it must be set before the stage
        // switches to Charge.
        amazona.furtherDestination = amazona.GetOppositeAnchor();
        _animator.SetTrigger("OnDash");
        stage = Stage.Charge;
        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);
        GameCamera.instance.ShakeScreen(0.2f, 1f, null);
    }

    void UpdateCharge()
    {
        Vector2 position = (Vector2)_bossObject.transform.position;
        // Moves speed units per second toward the target; at speed = 10 and 60 fps that is
        // about 0.17 units a frame, under the 0.2 stop threshold, so the dash cannot overshoot at
        // that rate.
        position.x = _bossObject.transform.position.x + Mathf.Sign(amazona.furtherDestination.transform.position.x - _bossObject.transform.position.x) * speed * Time.deltaTime;
        _mover.SetPosition(position);
        if (Mathf.Abs(amazona.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.2f)
            StartSlowDown();
    }

    void StartSlowDown()
    {
        var looker = _bossObject.GetComponent<LookerBase>();
        // Flips the facing so the skid plays facing back across the arena.
        int direction = looker.IsLookingLeft() ? 1 : -1;
        looker.SetLookDirection(direction);
        _animator.SetTrigger("OnGround");
        _time = 0;
        stage = Stage.SlowDown;
        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 2, null);
    }

    void UpdateSlowDown()
    {
        Vector2 position = (Vector2)_bossObject.transform.position;
        // Lerps from the current position each frame, so the approach eases out as _time grows.
        position.x = Mathf.Lerp(_bossObject.transform.position.x, amazona.furtherDestination.transform.position.x, _time);
        _mover.SetPosition(position);
        if (Mathf.Abs(amazona.furtherDestination.transform.position.x - _bossObject.transform.position.x) <= 0.05f)
        {
            // Snaps exactly onto the anchor and records it as the current one, so the next
            // GetOppositeAnchor picks the other side.
            _bossObject.transform.setX(amazona.furtherDestination.transform.position.x);
            amazona.destination = amazona.furtherDestination;
            // Leaving SlowDown, so the idle timer is queued once.
            stage = Stage.Land;
            CreateTimer(0.25f, () => { ChangeToIdle(); });
        }
    }
}
