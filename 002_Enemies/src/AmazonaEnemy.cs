using UnityEngine;
using System;

public class AmazonaEnemy : BossEnemy
{
  /// <summary>
  /// Passed to SetFlash as its time, while StopFlash is scheduled after 0.5 s.
  /// </summary>
  private const float DAMAGE_FLASH_TIME = 25.0f;
  /// <summary>True once a battle position has been set.</summary>
  public bool moveToDestination;

  public AmazonaVfx vfx;
  /// <summary>First anchor position</summary>
  public GameObject anchorLeft;
  /// <summary>Second anchor position</summary>
  public GameObject anchorCenter;
  /// <summary>Thirs anchor position</summary>
  public GameObject anchorRight;
  /// <summary>Current anchor position</summary>
  public GameObject currentAnchor;
  public GameObject nextAnchor;
  /// <summary>True if the Amazona is firing a shot</summary>
  public bool fireCheck;

  public GameObject deathSource;

  protected override void Awake()
  {
    base.Awake();

    vfx = GetComponent<AmazonaVfx>();
    // Scene anchors are found by name; SetupAnchorsBasedOnBattlePosition replaces them with new
    // objects of the same names.
    anchorLeft = GameObject.Find("AnchorLeft");
    anchorCenter = GameObject.Find("AnchorCenter");
    anchorRight = GameObject.Find("AnchorRight");
    // Starts facing left at the right anchor, toward the arena centre.
    GetComponent<LookerBase>().SetLookDirection(-1);
    currentAnchor = anchorRight;

    fsm.RegisterIdleState(AmazonaStates.Idle);
    animatorBase.SetFloat("Robo", 0);

    // Resets the shared static sound table to this boss's entries.
    AmazonaSounds.SetupAmazona();
  }

  protected override void Start()
  {
    base.Start();
    this.ChangeState(AmazonaStates.Intro);

    // Snaps horizontally to the starting anchor; height is kept.
    transform.setX(currentAnchor.transform.position.x);
    animatorBase.RegisterForAnimationEvent("AllowShot", AllowShot);
    animatorBase.RegisterForAnimationEvent("PlaySwordSwipe", PlaySwordSwipe);
  }

  protected override void TakeDamage(float damage)
  {
    AmazonaSounds.PlayVoice(voiceType.Hit);
    // Every hit deals exactly 1 damage, whatever the attack's strength.
    damage = 1f;

    // No damage during the Defeated state, though the hit voice above still plays.
    if (fsm.GetCurrentState().GetType().ToString() == AmazonaStates.Defeated)
      return;

    Animator fAnimator = animatorBase._animator;

    // Hits landing while the getHit animation plays are ignored, giving a short invulnerability
    // window.
    if (!fAnimator.GetCurrentAnimatorStateInfo(0).IsName("getHit"))
    {
      // Damage applies if the entity box allows it or more than 1 HP remains; the flash and sound
      // play either way.
      if (moverBase.CanTakeDamage || baseStats.health > 1)
        base.TakeDamage(damage);
      
        StartFlash(Color.red, DAMAGE_FLASH_TIME);
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.GetHit);
        Timer.CreateTimer(0.5f, () => StopFlash());
    }
  }

  protected override void Die()
  {
    // Death is ignored while already Defeated, so the death sequence starts only once.
    if (fsm.GetCurrentState().GetType().ToString() == AmazonaStates.Defeated)
      return;
    
    if (moverBase.CanTakeDamage)
    {
      Dead = true;
      vfx.StopDashTrail();
      vfx.StartDeath();
      this.ChangeState(AmazonaStates.Defeated);
    }

    RemoveMeter();
  }

  /// <summary>Called by animation event to finish Enemy's death callbacks.</summary>
  public void FinishDeath()
  {
    base.Die();
  }

  public void SetMovePosition(Vector2 position)
  {
    moveToDestination = true;
    SetupAnchorsBasedOnBattlePosition(position);
  }

  private void StartFlash(Color color, float time)
  {
    animatorBase.SetFlash(color, time);
  }

  private void StopFlash()
  {
    if (animatorBase != null)
      animatorBase.StopFlash();
  }

  /// <summary>
  /// Anchors sit 7.5 units either side of the battle position, for a 15 unit spread.
  /// </summary>
  public void SetupAnchorsBasedOnBattlePosition(Vector2 pos)
  {
    anchorRight = new GameObject("AnchorRight");
    anchorRight.transform.position = pos + new Vector2(7.5f, 0.0f);

    anchorLeft = new GameObject("AnchorLeft");
    anchorLeft.transform.position = pos + new Vector2(-7.5f, 0.0f);

    anchorCenter = new GameObject("AnchorCenter");
    anchorCenter.transform.position = pos;
  }

  public GameObject GetOppositeAnchor()
  {
    // From the centre anchor this returns the left anchor.
    return (currentAnchor == anchorLeft) ? anchorRight : anchorLeft;
  }
  /// <summary>Limits the angle of the projectile to 60 degrees forwards</summary>
  /// <param name="shotDir">The shot angle to be limited</param>
  public Vector3 LimitShotAngle(Vector3 shotDir)
  {
    //Gets a sprite-direction-based Vector, which is the Vector to the right or to the left
    Vector3 finalDir = lookerBase.IsLookingLeft() ? new Vector3(-1, 0, 0) : new Vector3(1, 0, 0);
    // Forward is 180 degrees when facing left and 0 when facing right.
    float vForwardsAngle = Mathf.Atan2(finalDir.y, finalDir.x) * Mathf.Rad2Deg;
    float totalAngle = Vector3.Angle(finalDir, shotDir);

    Vector3 limitedShot = shotDir;
    float maxAngle = 60f;
    if (totalAngle > maxAngle)
    {
      // Clamps to 60 degrees from forward, on the side the shot lies: above or below the facing.
      float limit = (Vector3.Cross(finalDir, shotDir).z >= 0f) ? vForwardsAngle + maxAngle : vForwardsAngle - maxAngle;
      limit *= Mathf.Deg2Rad;
      // A clamped shot loses its z and becomes a unit vector; unclamped shots keep their length.
      limitedShot.x = Mathf.Cos(limit);
      limitedShot.y = Mathf.Sin(limit);
      limitedShot.Normalize();
    }

    return limitedShot;
  }

  private void AllowShot()
  {
    fireCheck = true;
  }

  /// <summary>
  /// Starts the Sword Swipe effect and creates a Camera Shake.
  /// </summary>
  private void PlaySwordSwipe()
  {
    vfx.StartSwordSwipe();
    GameCamera.instance.ShakeScreen(0.2f, 1.0f);
  }
}
