/*
 * Drives the boss: state components named by the strings below are switched through fsm, and the
 * states move her between three anchor objects (left, center, right) kept here. Awake finds the
 * anchors, faces her left and sets the right anchor as her destination. Start enters Intro, snaps
 * her x to that anchor and hooks two animation events: one lets the attack states fire, the other
 * launches a sword slice. Every accepted hit counts as 1 damage. Defeat only goes ahead in hard
 * mode, where Die enters the Defeated state, which calls back into FinishDeath to run the base
 * death.
 */
using UnityEngine;
using System;

/// <summary>
/// Each value equals the class name of its state component; TakeDamage and Die detect defeat by
/// comparing the current state's type name against Defeated.
/// </summary>
public static class RAmazonaStates
{
  public static string ChargeShoot = "RAmazonaStateChargeShoot";
  public static string GetHit = "RAmazonaStateGetHit";
  public static string Idle = "RAmazonaStateIdle";
  public static string Intro = "RAmazonaStateIntro";
  public static string SliceJumpShoot = "RAmazonaStateSliceJumpShoot";
  public static string JumpCharge = "RAmazonaStateJumpCharge";
  public static string ShootJump = "RAmazonaStateShootJump";
  public static string SliceCharge = "RAmazonaStateSliceCharge";
  public static string Defeated = "RAmazonaStateDefeated";
}

public class RAmazonaEnemy : BossEnemy
{
  /// <summary>
  /// Passed as the flash value to SetFlash; the flash is ended separately by a 0.5 second timer in
  /// TakeDamage.
  /// </summary>
  private const float FlashDuration = 25f;
  public bool movingToBattlePosition;
  public AmazonaVfx am_Vfx;
  public GameObject anchorL;
  public GameObject anchorC;
  public GameObject anchorR;
  /// <summary>
  /// Anchor the current movement leg heads for; the states copy it into destination when the leg
  /// ends.
  /// </summary>
  public GameObject furtherDestination;
  public GameObject destination;
  /// <summary>
  /// Raised by the AllowShot animation event and cleared on entering Idle; the attack states poll
  /// it to time their shots.
  /// </summary>
  public bool allowShot;
  public GameObject swordAnchor;
  public GameObject SliceShotPrefab;
  // Set once she is beaten.
  public bool visitedTeleport;

  protected override void Awake()
  {
    base.Awake();
    am_Vfx = GetComponent<AmazonaVfx>();
    anchorL = GameObject.Find("AnchorLeft");
    anchorC = GameObject.Find("AnchorCenter");
    anchorR = GameObject.Find("AnchorRight");
    GetComponent<LookerBase>().SetLookDirection(-1);
    destination = anchorR;
    fsm.RegisterIdleState(RAmazonaStates.Idle);
    animatorBase.SetFloat("Robo", 1);
    AmazonaSounds.SetupRAmazona();
  }

  protected override void Start()
  {
    base.Start();
    this.ChangeState(RAmazonaStates.Intro);
    transform.setX(destination.transform.position.x);
    animatorBase.RegisterForAnimationEvent("AllowShot", AllowShot);
    animatorBase.RegisterForAnimationEvent("PlaySwordSwipe", PlaySwordSwipe);
  }

  protected override void TakeDamage(float damage)
  {
    // The incoming amount is discarded, so every accepted hit removes exactly 1 health.
    damage = 1f;
    if (fsm.GetCurrentState().GetType().ToString() == RAmazonaStates.Defeated)
    {
      return;
    }
    var animator = animatorBase.animator;
    // Hits that land while the getHit animation plays on layer 0 are ignored entirely, with no
    // flash or sound.
    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("getHit"))
    {
      // Outside hard mode, health at 1 or below is never reduced, so she cannot be brought to zero
      // there; the flash and sounds still play.
      if (!LocalProgress.hardMode && baseStats.health <= 1)
      {
      }
      else
      {
        base.TakeDamage(damage);
      }
      StartFlash(Color.red, FlashDuration);
      AmazonaSounds.PlayVoice(voiceType.Hit);
      AmazonaSounds.PlaySound(AmazonaSounds.Actions.GetHit);
      Timer.CreateTimer(0.5f, () => StopFlash());
    }
  }
    protected override void Die()
    {
      if (fsm.GetCurrentState().GetType().ToString() == RAmazonaStates.Defeated)
      {
          return;
      }

      // Outside hard mode this does nothing. In hard mode, entering Defeated runs its OnEnable,
      // which calls FinishDeath straight away.
      if (LocalProgress.hardMode)
      {
          visitedTeleport = true;
          this.am_Vfx.StopDashTrail();
          am_Vfx.StartDeath();
          this.ChangeState(RAmazonaStates.Defeated);
      }
    }

    public void FinishDeath()
    {
        base.Die();
    }

    public void SetMovePosition(Vector2 pos)
    {
        movingToBattlePosition = true;
        SetupAnchorsBasedOnBattlePosition(pos);
    }

    private void StartFlash(Color color, float flashMaskStatus)
    {
        animatorBase.SetFlash(color, flashMaskStatus);
    }
    private void StopFlash()
    {
        if (animatorBase != null)
        {
            animatorBase.StopFlash();
        }
    }
    /// <summary>
    /// Builds fresh anchors 7.5 units either side of pos: for pos (10, 0), left is at x 2.5, center
    /// at 10 and right at 17.5.
    /// </summary>
    public void SetupAnchorsBasedOnBattlePosition(Vector2 pos)
    {
        anchorR = new GameObject("AnchorRight");
        anchorR.transform.position = pos + new Vector2(7.5f, 0f);
        anchorL = new GameObject("AnchorLeft");
        anchorL.transform.position = pos + new Vector2(-7.5f, 0f);
        anchorC = new GameObject("AnchorCenter");
        anchorC.transform.position = pos;
    }
    
  public GameObject GetOppositeAnchor()
  {
    // Any destination other than the left anchor, the center included, yields the left anchor.
    return ( ( destination == anchorL ) ? anchorR : anchorL );
  }
  
  /// <summary>
  /// Limits the shot direction to 60 degrees from the facing direction, on the side the direction
  /// lies. When facing right, a direction 80 degrees up becomes (cos 60°, sin 60°).
  /// </summary>
  public Vector3 LimitShotAngle(Vector3 pStartToEnd)
  {
    Vector3 finalDir = ( !base.gameObject.GetComponent<LookerBase>().IsLookingLeft() ) ? new Vector3(1f, 0f, 0f) : new Vector3(-1f, 0f, 0f);
    float vForwardsAngle = Mathf.Atan2(finalDir.y, finalDir.x) * Mathf.Rad2Deg;
    // Vector3.Angle is unsigned, so the side is settled separately by the cross product below;
    // inside the 60 degree cone the input is returned unchanged.
    float totalAngle = Vector3.Angle(finalDir, pStartToEnd);
    Vector3 limitedShot = pStartToEnd;
    float maxAngle = 60f;
    if ( totalAngle > maxAngle )
    {
      // The cone edge is reached by rotating away from the facing angle by 60 degrees, toward the
      // direction: anticlockwise when it lies anticlockwise of the facing, else clockwise.
      float limit = ( Vector3.Cross(finalDir, pStartToEnd).z >= 0f ) ? ( vForwardsAngle + maxAngle ) : ( vForwardsAngle - maxAngle );
      limit *= Mathf.Deg2Rad;
      limitedShot.x = Mathf.Cos(limit);
      limitedShot.y = Mathf.Sin(limit);
      limitedShot.Normalize();
    }
    return limitedShot;
  }
  
  private void AllowShot()
  {
    allowShot = true;
  }
  
  private void PlaySwordSwipe()
  {
    am_Vfx.StartSwordSwipe();
    GameCamera.instance.ShakeScreen(0.2f, 1f);
    DoSliceShot();
  }
  
  public void DoSliceShot()
  {
    Vector3 position = swordAnchor.transform.position;
    Vector3 zero = Vector3.zero;
    // The slice travels horizontally at 4 units per second in the facing direction; the mirror
    // flag is set only when she faces left.
    zero.x = ( (!base.gameObject.GetComponent<LookerBase>().IsLookingLeft() ) ? 1f : -1f );
    GameObject gameObject = UnityEngine.Object.Instantiate(SliceShotPrefab, position, Quaternion.identity) as GameObject;
    gameObject.rigidbody2D.velocity = zero * 4f;
    if ( base.gameObject.GetComponent<LookerBase>().IsLookingLeft() )
    {
      gameObject.GetComponent<AmazonaSlice>().mirror = true;
    }
  }
}
