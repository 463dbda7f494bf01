/*
 * Boss attack state that slices in place, winds up, then dashes to the opposite anchor and skids
 * to a stop there. Timers carry it from Slice (0.95 s) through ChargeAntic (0.65 s) to Charge.
 * From then on Update moves the boss each frame, first at constant speed, then by easing in
 * SlowDown. Arrival snaps the boss onto the anchor, records it as currentAnchor and returns to
 * idle 0.25 s later.
 */
using UnityEngine;

///////////////////////////////////////////////////////////
/// SLICE CHARGE ///////////////////////////////////////////
///////////////////////////////////////////////////////////
public class AmazonaStateSliceCharge : BossState 
{
    public float speed = 10f;

    private AmazonaEnemy _theAmazonaEnemy; 
    private Stage stage;

    private enum Stage
    {
        Slice = 0,
        ChargeAntic = 1,
        Charge = 2,
        SlowDown = 3,
        Land = 4
    }

    protected override void Awake()
    {
        base.Awake();
        _theAmazonaEnemy = _theBossEntity as AmazonaEnemy;
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
            return;

        base.Update();

        switch(stage)
        {
            case Stage.Charge:
                UpdateCharge();
                return;
            case Stage.SlowDown:
                UpdateSlowDown();
                return;
        }
    }

    void OnEnable()
    {
        _time = 0f;
        _animator.SetTrigger("OnSlice");
        stage = Stage.Slice;

        CreateTimer(0.95f, delegate 
            { 
                StartChargeAntic(); 
            });
    }

    void StartChargeAntic()
    {
        stage = Stage.ChargeAntic;
        _animator.SetTrigger("OnDashAntic");
        (_vfxHelper as AmazonaVfx).StartDashAntic();

        CreateTimer(0.65f, delegate 
            { 
                StartCharge(); 
            });
    }

    void StartCharge()
    {
        _time = 0f;
        _theAmazonaEnemy.nextAnchor = _theAmazonaEnemy.GetOppositeAnchor();
        _animator.SetTrigger("OnDash");
        stage = Stage.Charge;
        (_vfxHelper as AmazonaVfx).StartDashTrail();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Dash);
        GameCamera.instance.ShakeScreen(0.2f, 1f);
    }

    void UpdateCharge()
    {
        Vector2 pos = _bossObject.transform.position;
        // Each frame steps speed * deltaTime toward the anchor; at speed 10 and 60 fps that is
        // about 0.17, smaller than the 0.4-wide window the check below accepts.
        pos.x = _bossObject.transform.position.x + (Mathf.Sign(_theAmazonaEnemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) * speed * Time.deltaTime);
        _mover.SetPosition(pos);

        if ( Mathf.Abs(_theAmazonaEnemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) <= 0.2f )
        {
           StartSlowDown();
        }
    }

    void StartSlowDown()
    {
        LookerBase look = _bossObject.GetComponent<LookerBase>();
        // Passes 1 when looking left and -1 otherwise, turning the boss around as the skid starts.
        int i = look.IsLookingLeft() ? 1 : -1;
        look.SetLookDirection(i);

        _animator.SetTrigger("OnGround");

        // Restarts _time so the Lerp factor in UpdateSlowDown grows from 0.
        _time = 0f;
        stage = Stage.SlowDown;
        (_vfxHelper as AmazonaVfx).StopDashTrail();
        (_vfxHelper as AmazonaVfx).StartDashSkid();
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void UpdateSlowDown()
    {
        Vector2 pos = _bossObject.transform.position;
        // The factor is elapsed slowdown time, so each frame covers that fraction of the remaining
        // gap: half of it at 0.5 s, and all of it from 1 s on.
        pos.x = Mathf.Lerp(_bossObject.transform.position.x, _theAmazonaEnemy.nextAnchor.transform.position.x, _time);
        _mover.SetPosition(pos);

        // Leaving SlowDown on arrival, so the idle timer is queued once.
        if ( Mathf.Abs(_theAmazonaEnemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) <= 0.05f )
        {
            _bossObject.transform.position = new Vector3(_theAmazonaEnemy.nextAnchor.transform.position.x, _bossObject.transform.position.y, _bossObject.transform.position.z);

            _theAmazonaEnemy.currentAnchor = _theAmazonaEnemy.nextAnchor;
            stage = Stage.Land;
            CreateTimer(0.25f, delegate 
                { 
                    ChangeToIdle(); 
                });
        }
    }
}
