/*
 * A boss whose behaviour runs through a state machine keyed by the names in TAmazonaStates. Awake
 * finds the scene anchors, faces her left, registers the idle state and raises her shield. Start
 * enters the intro state at the right anchor's x and hooks the animation events that trigger sword
 * effects and shots. With the shield up, hits only play the shield sound; otherwise each hit
 * counts as 1 damage. Die starts the defeat only in the hard-mode challenge.
 */
using UnityEngine;
using System;

public class TAmazonaEnemy : BossEnemy
{
	private const float MOVE_SQUARED_SPEED = 25f;

	public bool targeting = false;

    public TAmazonaVfx	vfx;
    public GameObject anchorLeft;
    public GameObject anchorCenter;
    public GameObject anchorRight;
    public GameObject startAnchor;
    public bool allowShooting = false;

    public GameObject sliceAttack;
    public GameObject slicePrefab;
    public GameObject sparkPrefab;
    public bool playerHitReceived = false;

    public int phase = 1;
    // The anchor she is heading for.
    public GameObject target;
    public bool isInvincible;

    // She can be finished only in the hard-enemies challenge, as RAmazona (LocalProgress.hardMode).
    public class PlayerLoot { public bool hasTakenChallenge { get { return LocalProgress.hardMode; } } }
    PlayerLoot playerLoot = new PlayerLoot();

    TAmazonaShield	_shield;
    public TAmazonaShield damageShield
    {
        get { return _shield; }
        private set { _shield = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        vfx = GetComponent<TAmazonaVfx>();
        
        anchorLeft = GameObject.Find("AnchorLeft");
        anchorCenter = GameObject.Find("AnchorCenter");
        anchorRight = GameObject.Find("AnchorRight");

        GetComponent<LookerBase>().SetLookDirection(-1);

        startAnchor = anchorRight;
        fsm.RegisterIdleState(TAmazonaStates.TAmazonaStateIdle);

        damageShield = GetComponent<TAmazonaShield>();
        // Must follow the GetComponent above, since ToggleShield dereferences damageShield.
        ToggleShield(true);

        AmazonaSounds.SetupTAmazona();
    }

    protected override void Start()
    {
        base.Start();
        this.ChangeState(TAmazonaStates.TAmazonaStateIntro);
        transform.setX(startAnchor.transform.position.x);

        animatorBase.RegisterForAnimationEvent("AllowShot", AllowShot);
        animatorBase.RegisterForAnimationEvent("PlaySwordSwipe", PlaySwordSwipe);
        animatorBase.RegisterForAnimationEvent("PlaySwordSlam", PlaySwordSlam);
    }

    protected override void TakeDamage(float amount)
    {
        // With the shield up, a hit only plays its sound; no damage, flash or voice follows.
        if (IsShieldActive())
        {
            damageShield.TakeHit();
            return;
        }

        AmazonaSounds.PlayVoice(voiceType.OGHit);

        amount = 1f;// always take min amt for boss

        if (fsm.GetCurrentState().GetType().ToString() == TAmazonaStates.TAmazonaStateDefeated)
        {
            return;
        }

        Animator animator = animatorBase._animator;
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("getHit"))
        {
            return;
        }
        
        
        // we only take percentage dmg based on 1st time we die per playthru //
        if (playerLoot.hasTakenChallenge || baseStats.health > 1)
        {
            // At health 2 a hit passes and reaches the base. At health 1 outside the challenge,
            // the base damage is skipped, though the flash and sound below still play.
            base.TakeDamage(amount);
        }
        
        StartFlash(Color.red, MOVE_SQUARED_SPEED);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.GetHit);

        Timer.CreateTimer(0.5f, delegate()
        {
            StopFlash();
        });
    }

    protected override void Die()
    {
        if (fsm.GetCurrentState().GetType().ToString() == TAmazonaStates.TAmazonaStateDefeated)
        {
            return;
        }

        // Outside the challenge Die returns without effect, so base.Die is reached only through
        // FinishDeath.
        if (playerLoot.hasTakenChallenge)
        {
            // She turns invincible, the dash trail stops and the death effect plays before the
            // switch to the defeated state. That state then makes later Die and TakeDamage calls
            // return early.
            isInvincible = true;
            vfx.StopDashTrail();
            vfx.StartDeath();
			this.ChangeState(TAmazonaStates.TAmazonaStateDefeated);
            return;
        }
    }

    public void FinishDeath()
    {
        base.Die();
    }

    public void SetMovePosition(Vector2 batPosition)
    {
        targeting = true;
		SetupAnchorsBasedOnBattlePosition(batPosition);
    }

    void StartFlash(Color color, float time = 0)
    {
        animatorBase.SetFlash(color, time);
    }

    void StopFlash()
    {
        if (animatorBase != null)
        {
            animatorBase.StopFlash();
        }
    }

    public void SetupAnchorsBasedOnBattlePosition(Vector2 pos)
    {
		// Builds fresh anchors around the battle position. For example, pos (10, 2) puts the right
		// anchor at (17.5, 2), the center at (10, 2) and the left at (2.5, 2). The anchors found
		// in Awake are replaced, not moved.
		anchorRight = new GameObject("AnchorRight");
		anchorRight.transform.position = (Vector3)pos + new Vector3(7.5f, 0f);

		anchorLeft = new GameObject("AnchorLeft");
		anchorLeft.transform.position = (Vector3)pos + new Vector3(-7.5f, 0f);

		anchorCenter = new GameObject("AnchorCenter");
		anchorCenter.transform.position = (Vector3)pos;
    }

    public GameObject GetOppositeAnchor()
    {
        return startAnchor == anchorLeft ? anchorRight : anchorLeft;
    }

    /// <summary>
    /// Limits a shot direction to within 60 degrees of facing. Facing right, a wider aim below becomes
    /// the -60 degree unit vector (0.5, -0.87), one above the 60 degree one (0.5, 0.87).
    /// </summary>
    public Vector3 LimitShotAngle(Vector3 end)
    {
        // Facing sets the cone's axis: (1,0,0) at angle 0 when facing right, or (-1,0,0) at angle
        // 180 when facing left.
        Vector3 dir = !GetComponent<LookerBase>().IsLookingLeft() ? new Vector3(1, 0, 0) : new Vector3(-1, 0 ,0);
        float startAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        // Find difference between the angle and the starting angle
        float angle = Vector3.Angle(dir, end);
        Vector3 newDir = end;
        
        const float angleOffset = 60f;
        // Vector3.Angle is unsigned, 0 to 180, so the side comes from the cross product below.
        // Facing left, end (-1,-1) gives cross z of 1, an angle of 180+60=240 and a result of
        // (-0.5, -0.87), still below.
        if (angle > angleOffset)
        {
            // The cone edge on the side the direction lies, above or below the facing.
            float hAngleRad = Vector3.Cross(dir, end).z < 0f ?
                                (startAngle - angleOffset) * Mathf.Deg2Rad :
                                (startAngle + angleOffset) * Mathf.Deg2Rad;

            // Apply correction
            newDir.x = Mathf.Cos(hAngleRad);
            newDir.y = Mathf.Sin(hAngleRad);
            
            newDir.Normalize();
        }
        return newDir;
    }

    /// <summary>
    /// Animation event callbacks registered in Start. AllowShot and PlaySwordSlam only set public
    /// flags, which nothing in this class clears.
    /// </summary>
    private void AllowShot()
    {
        allowShooting = true;
    }

    void PlaySwordSwipe()
    {
        vfx.StartSwordSwipe();
        GameCamera.instance.ShakeScreen(0.2f, 1f);

        DoSliceShot();
    }

    void PlaySwordSlam()
    {
        vfx.StartSwordSlam();
        GameCamera.instance.ShakeScreen(0.2f, 1f);

        playerHitReceived = true;
    }

    public void DoSliceShot()
    {
        Vector3 startPosition = sliceAttack.transform.position;

        Vector3 dir = Vector3.zero;
        dir.x = !GetComponent<LookerBase>().IsLookingLeft() ? 1 : -1;

        GameObject slice = Instantiate(slicePrefab, startPosition, Quaternion.identity) as GameObject;
        // The slice moves at 4 units per second along her facing and is mirrored when she faces
        // left.
        slice.rigidbody2D.velocity = dir * 4;

        if (gameObject.GetComponent<LookerBase>().IsLookingLeft())
        {
            slice.GetComponent<AmazonaSlice>().mirror = true;
        }
    }

	public void DoSlamWaves()
	{
		// Two sparks leave her position at 8 units per second, the left one mirrored and the right
		// one not.
		Vector3 startPosition = transform.position;

		Vector3 dir = new Vector3(-1,0,0);

		GameObject slice = Instantiate(sparkPrefab, startPosition, Quaternion.identity) as GameObject;
		slice.rigidbody2D.velocity = dir * 8f;
		slice.GetComponent<AmazonaSlice>().mirror = true;

		dir = new Vector3(1,0,0);
		
		slice = Instantiate(sparkPrefab, startPosition, Quaternion.identity) as GameObject;
		slice.rigidbody2D.velocity = dir * 8;
	}

	public void SetPhase2()
	{
		this.phase = 2;
		ToggleShield(false);
	}

	public bool IsPhase2()
	{
		return this.phase == 2;
	}

	public override GameObject GetOverrideHitPrefab()
	{
		// The override hit prefab is offered only while the shield is up; otherwise attacks fall
		// back to their own hit prefab.
		if (damageShield && IsShieldActive())
		{
			return overrideGetHitPrefab;
		}
		return null;
	}

	public void ToggleShield(bool state)
	{
		// Enabling or disabling the shield component starts or stops its vfx through its OnEnable
		// and OnDisable, and invincibility follows the same state.
		damageShield.enabled = state;
		isInvincible = state;
	}

	public bool IsShieldActive()
	{
		return damageShield.IsActive();
	}
}
