/*
 * Drives a two-jump ground-stab attack. The boss jumps to anchorCenter, lands, and stabs for 3.25
 * s while StabWaves fires slam waves. It then jumps to mEndLocation, flips and returns to idle.
 * Each phase hands off to the next through CreateTimer callbacks, and mStage picks which per-frame
 * update runs. mJumpNum counts launches, and StartLand uses it to choose between stabbing and
 * finishing.
 */
using UnityEngine;
using System.Collections;

public class TAmazonaStateGroundStab : BossState {
	enum Stage {
		JumpLoad,
		JumpLaunch,
		Jump,
		Land,
		Stab,
	}

	TAmazonaEnemy   mEnemy;
	public float    jumpSpeed = 5.0f;
	public float    gravity = -20.0f;
	Vector2 mJumpStartPos;
	float   mT;
	float   mHeadV;

	Vector2 mFloorLocation;
	GameObject  mEndLocation;
	/// <summary>
	/// Incremented in StartJumpLaunch, so at landing it is 1 after the first jump and 2 after the
	/// second.
	/// </summary>
	int     mJumpNum = 0;

	Stage   mStage;

	public TAmazonaStateGroundStab() {}

	protected override void Awake ()
    {
        base.Awake();
        mEnemy = _theBossEntity as TAmazonaEnemy;
    }

    protected override void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
        {
            return;
        }

        base.Update();
        switch (mStage)
        {
        case Stage.Jump:
            UpdateJump();
            break;
        case Stage.Stab:
            UpdateStab();
            break;
        }
    }

    void    OnEnable()
    {
        _time = 0.0f;
        mJumpNum    = 0;
        // Read once per activation, before the first landing sets startAnchor to the center, and
        // held for the second jump.
        mEndLocation = mEnemy.GetOppositeAnchor();
        StartJumpLoad();

        (_theBossEntity as TAmazonaEnemy).playerHitReceived = false;
    }

    protected override void OnDisable()
    {
        // Stopping by name matches the string-based StartCoroutine, so leaving the state mid-stab
        // also ends the waves.
        StopCoroutine("StabWaves");
        base.OnDisable();
    }


    void    StartJumpLoad()
    {
        mEnemy.target = (mJumpNum == 0) ? mEnemy.anchorCenter : mEndLocation;
        _animator.SetTrigger("OnJump");
        mStage      = Stage.JumpLoad;
        mJumpStartPos = transform.position;
        mT          = Mathf.Abs(mEnemy.target.transform.position.x - mJumpStartPos.x) / jumpSpeed;
        // Reduces to -0.5 * gravity * mT, so the arc peaks at mT / 2 and returns to the start
        // height at mT, the time the horizontal move needs. With jumpSpeed 5 and a 10-unit gap: mT
        // = 2, mHeadV = 20, and the peak comes at 1 s, 10 units up.
        mHeadV      = -0.5f * gravity * mT * mT / mT;

        CreateTimer(0.4f, StartJumpLaunch);
    }

    void    StartJumpLaunch()
    {
        mStage = Stage.JumpLaunch;
        _animator.SetTrigger("OnJumpLaunch");
        (_vfxHelper as AmazonaVfx).StartJump();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Jump);

        StartJump();

        ++mJumpNum;
    }

    void    StartJump()
    {
        _time      = 0.0f;
        mStage      = Stage.Jump;
        mFloorLocation = transform.position;

        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void    UpdateJump()
    {
        Vector2 pos = transform.position;
        // Steps at a fixed speed toward the target's x; the landing branch below snaps x exactly
        // onto it.
        pos.x       = transform.position.x + Mathf.Sign(mEnemy.target.transform.position.x - transform.position.x) * jumpSpeed * Time.deltaTime;
        pos.y       = mJumpStartPos.y + mHeadV * _time + 0.5f * gravity * _time * _time;
        _mover.SetPosition(pos);

        float vel   = mHeadV + gravity * _time;
        _animator.SetFloat("JumpVelocity", vel);
        // The 0.1 s floor keeps the launch frame, where the boss still touches ground, from
        // counting as a landing.
        if (_mover.TouchingGround && _time > 0.1f)
        {
            Vector2 p   = mEnemy.target.transform.position;
            p.y         = mFloorLocation.y;
            transform.position = p;
            mEnemy.startAnchor = mEnemy.target;
            StartLand();
        }
    }

    void    StartLand()
    {
        _animator.SetTrigger("OnGround");
        mStage      = Stage.Land;
        (_vfxHelper as AmazonaVfx).StartJumpLand();
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Land);
        
        // The second landing ends the attack with a flip and idle; the first goes on to the stab.
        if (mJumpNum >= 2)
        {
            DoFlip();
            CreateTimer(0.55f, ChangeToIdle);
        }
        else
        {
            CreateTimer(0.75f, StartStab);    
        }

        GameCamera.instance.ShakeScreen(0.2f, 2f);
    }

    void    StartStab()
    {
        mStage  = Stage.Stab;
        _animator.SetTrigger("OnStab");
        // The stab lasts 3.25 s. At a 0.75 s interval this leaves room for at most five wave
        // bursts, depending on when playerHitReceived is raised.
        CreateTimer(3.25f, EndStab);
        StartCoroutine("StabWaves");
    }

    void    EndStab()
    {
        // Starts the second jump first; mJumpNum is now 1, so the target is mEndLocation.
        StartJumpLoad();
        StopCoroutine("StabWaves");
    }

    void    UpdateStab()
    {

    }

    IEnumerator StabWaves()
    {
        // Waits each frame while paused or until the enemy raises playerHitReceived, then fires every
        // 0.75 s until stopped. WaitForSeconds keeps counting during a pause.
        while (true)
        {
            if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
            {
                yield return null;
            }
            else
            {
                if (!(_theBossEntity as TAmazonaEnemy).playerHitReceived)
                {
                    yield return null;
                }
                else
                {
                    (_theBossEntity as TAmazonaEnemy).DoSlamWaves();
                    AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);
                    yield return new WaitForSeconds(0.75f);
                }
            }
        }
    }

    void    DoFlip()
    {
        LookerBase lb   = gameObject.GetComponent<LookerBase>();
        int dir         = (!lb.IsLookingLeft()) ? -1 : 1;
        lb.SetLookDirection(dir);
    }
}
