/*
 * Boss attack state that fires one missile, then leaps to the opposite anchor and lands there,
 * driven by a chain of timers plus per-frame polling. Enabling the component starts the chain:
 * Update waits for the enemy's fireCheck flag and fires a single shot. The shot queues the jump
 * wind-up 0.65 s later, and the wind-up queues the launch after another 0.5 s. In flight, x moves
 * at constant speed while y follows a parabola until ground contact snaps the boss onto the
 * anchor. The landing turns the boss around and returns to idle 0.55 s later.
 */
using UnityEngine;

///////////////////////////////////////////////////////////
/// SHOOT TO JUMP /////////////////////////////////////////
///////////////////////////////////////////////////////////
public class AmazonaStateShootJump : BossState 
{
    public GameObject missilePrefab;
    public float missileSpeed = 10f;

    public float jumpSpeed = 10f;
    public float jumpAccel = -20f;

    private AmazonaEnemy _theAmazonaEnemy; 

    private Vector2 jumpOriginPos;
    private float jumpApexTime;
    private float jumpVelocity;
    private Vector2 jumpStartPos;

    /// <summary>
    /// Lets only one missile spawn per activation even if fireCheck stays true over several frames;
    /// OnEnable clears it again.
    /// </summary>
    private bool spawnAllowed = false;

    private Stage stage;
    private enum Stage
    {
        Shoot = 0,
        JumpLaunch = 1,
        Jump = 2,
        Land = 3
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
            case Stage.Shoot: 
                UpdateShoot();
                return;
            case Stage.Jump:
                UpdateJump();
                return;
        }
    }

    void OnEnable()
    {
        _time = 0f;
        _animator.SetTrigger("OnShoot");
        stage = Stage.Shoot;
        spawnAllowed = false;

        CreateTimer(0.25f, delegate 
            { 
                StartShoot(); 
            });
    }

    void StartShoot()
    {
        _time = 0f;
        _theAmazonaEnemy.nextAnchor = _theAmazonaEnemy.GetOppositeAnchor();
    }

    void UpdateShoot()
    {
        if (!spawnAllowed && (_theBossEntity as AmazonaEnemy).fireCheck)
        {
            spawnAllowed = true;
            DoShot();
        }
    }

    void DoShot()
    {
        Vector3 missilePos = _theAmazonaEnemy.projectileSpawnPoint.transform.position;
        GameObject missile = Instantiate(missilePrefab, missilePos, Quaternion.identity) as GameObject;

        // Missile velocity is purely horizontal, +missileSpeed unless looking left, so with the
        // default speed a left-facing boss fires at -10 on x.
        bool facingRight = _bossObject.GetComponent<LookerBase>().IsLookingLeft() ? false : true;
        int i = facingRight ? 1 : -1;
        Vector2 j = Vector2.zero;
        j.x = i * missileSpeed;
        missile.rigidbody2D.velocity = j;

        (_vfxHelper as AmazonaVfx).StartBulletFire(missilePos);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);

        CreateTimer(0.65f, delegate 
            { 
                StartJumpLoad(); 
            });
    }

    void StartJumpLoad()
    {
        _time = 0f;
        _theAmazonaEnemy.nextAnchor = _theAmazonaEnemy.GetOppositeAnchor();
        _animator.SetTrigger("OnJump");

        jumpOriginPos = _bossObject.transform.position;

        // With the default jumpSpeed of 10 and anchors 10 units apart this is 1 s, the time
        // UpdateJump needs to cover that horizontal gap.
        jumpApexTime = Mathf.Abs( _theAmazonaEnemy.nextAnchor.transform.position.x - jumpOriginPos.x ) / jumpSpeed;
        // Reduces to -0.5 * jumpAccel * jumpApexTime, so with jumpAccel -20 and a time of 1 s the
        // launch speed is 10; y then peaks 2.5 above the origin at 0.5 s and is back at origin
        // height at 1 s, as the horizontal travel ends.
        jumpVelocity = -0.5f * jumpAccel * jumpApexTime * jumpApexTime / jumpApexTime;

        CreateTimer(0.5f, delegate 
            { 
                StartJumpLaunch(); 
            });
    }

    void StartJumpLaunch()
    {
        stage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        (_vfxHelper as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);
        StartJump();
    }

    void StartJump()
    {
        // Restarts _time so the height formula in UpdateJump counts flight time from launch, not
        // from the wind-up begun in StartJumpLoad.
        _time = 0f;
        stage = Stage.Jump;
        jumpStartPos = _bossObject.transform.position;
        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void UpdateJump()
    {
        Vector2 pos = _bossObject.transform.position;

        // x steps toward the anchor by jumpSpeed per second without being clamped there; the
        // landing snap below sets the final x.
        pos.x = _bossObject.transform.position.x + (Mathf.Sign(_theAmazonaEnemy.nextAnchor.transform.position.x - _bossObject.transform.position.x) * jumpSpeed * Time.deltaTime);
        pos.y = jumpOriginPos.y + (jumpVelocity * _time) + 0.5f * jumpAccel * _time * _time;
        _mover.SetPosition(pos);

        float animVel = jumpVelocity + (jumpAccel * _time);
        _animator.SetFloat("JumpVelocity", animVel);

        // The 0.1 s guard keeps the ground contact at takeoff from ending the jump in its first
        // frames.
        if ( _mover.TouchingGround && _time > 0.1f )
        {
            Vector2 p = _theAmazonaEnemy.nextAnchor.transform.position;
            p.y = jumpStartPos.y;
            _bossObject.transform.position = p;

            _theAmazonaEnemy.currentAnchor = _theAmazonaEnemy.nextAnchor;

            StartLand();
        }
    }
    
    void StartLand()
    {
        _animator.SetTrigger("OnGround");
        stage = Stage.Land;
        (_vfxHelper as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);

        DoFlip();        

        CreateTimer(0.55f, delegate 
            { 
                PreChangeToIdle(); 
            });

        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    /// <summary>
    /// Passes 1 when looking left and -1 otherwise, so the boss faces the other way after landing.
    /// </summary>
    void DoFlip()
    {
        LookerBase look = _bossObject.GetComponent<LookerBase>();
        int i = look.IsLookingLeft() ? 1 : -1;
        look.SetLookDirection(i);
    }

    void PreChangeToIdle()
    {
        ChangeToIdle();
    }
}
