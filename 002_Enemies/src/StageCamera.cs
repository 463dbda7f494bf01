/*
 * Eases a manually rendered orthographic camera toward one target: either player, the boss, or the
 * Natsuhiko character. In boss levels, Start waits for the boss to exist. PopulateFields then
 * collects the players and sprite renderers and hooks transformation events, and LateUpdate does
 * nothing before that. In boss levels, once 1.5 seconds have passed since the last switch,
 * LateUpdate re-picks the target each frame from the players' hit or dead states, the Natsuhiko
 * busy flag, the boss shield and coin flips.
 */
using UnityEngine;
using System.Collections;

/// <description>Moves the camera after the player. Also transitions
///              between players and then if necessary to the boss.
/// </description>
public class StageCamera : MonoBehaviour
{
  /// <summary>Time before switching camera targets.</summary>
  private const float MIN_TIME_BEFORE_TRANSITION = 1.5f;

  private enum Target { PlayerOne, PlayerTwo, Boss, Natsuhiko }

  public bool bossLevel = true;
  private float curTransitionTime;
  private PlayerController playerOne;
  private PlayerController playerTwo;
  private TAmazonaEnemy amazona;
  private TAamazonaNatsuhiko akiho;
  private SpriteRenderer popRend_1, popRend_2, akihoPopRend;
  private Target target;
  private Vector3 eigenVec;

  private void Awake()
  {
    // Disabled so Unity does not draw it on its own; LateUpdate calls Render after moving it, so
    // each frame shows the updated position.
    camera.enabled = false;
  }

  private IEnumerator Start()
  {
    if (bossLevel)
    {
      // Polls once per frame until a TAmazonaEnemy exists, since the Boss target reads it without
      // a null check.
      while (amazona == null)
      {
        amazona = FindObjectOfType<TAmazonaEnemy>();
        yield return null;
      }

      PopulateFields();

      yield break;
    }

    // Non-boss levels wait one frame before reading the players.
    yield return null;

    PopulateFields();
  }

  private void PopulateFields()
  {
    akiho = FindObjectOfType<TAamazonaNatsuhiko>();
    if (akiho)
      akihoPopRend = akiho.GetComponentInChildren<SpriteRenderer>();

    playerOne = PlayerSpawner.Momoko;
    popRend_1 = playerOne.GetComponentInChildren<SpriteRenderer>();

    if (GameInfo.isCoop)
    {
      playerTwo = PlayerSpawner.MomoMom;
      popRend_2 = playerTwo.GetComponentInChildren<SpriteRenderer>();
    }

    // A transformation immediately refocuses on that player and restarts the transition timer,
    // even outside boss levels.
    PlayerSpawner.RegisterForEvent(Players.One, PlayerMessages.Transformed,
                                    () => SwitchTarget(Target.PlayerOne));
    PlayerSpawner.RegisterForEvent(Players.Two, PlayerMessages.Transformed,
                                    () => SwitchTarget(Target.PlayerTwo));
  }

  private void LateUpdate()
  {
    // Null until PopulateFields runs, so it doubles as the ready flag.
    if (popRend_1 == null)
      return;

    switch (target)
    {
      case Target.Boss:
        // The Boss target uses the collider centre raised 1.3 units during the intro state and 0.8
        // otherwise, then snaps x to the boss's position plus a quarter unit toward where it
        // faces.
        eigenVec = amazona.MoverBase.baseCollider.center;
        if (amazona.fsm.GetCurrentState().GetType().ToString().Equals(TAmazonaStates.TAmazonaStateIntro))
          eigenVec += Vector3.up * 1.3f;
        else
          eigenVec += Vector3.up * 0.8f;
        eigenVec.x = amazona.transform.position.x;
        eigenVec.x += amazona.LookerBase.GetLookDirection() * 0.25f;
        break;
      case Target.PlayerOne:
        eigenVec = CalculateCameraPosition(popRend_1.bounds);
        eigenVec.x = playerOne.transform.position.x;
        eigenVec.x += playerOne.LookerBase.GetLookDirection() * 0.25f;
        break;
      case Target.PlayerTwo:
        eigenVec = CalculateCameraPosition(popRend_2.bounds);
        eigenVec.x = playerTwo.transform.position.x;
        eigenVec.x += playerTwo.LookerBase.GetLookDirection() * 0.25f;
        break;
      case Target.Natsuhiko:
        eigenVec = CalculateCameraPosition(akihoPopRend.bounds);
        eigenVec += Vector3.right * 0.25f;
        break;
    }

    eigenVec -= Vector3.forward;
    // The lerp factor is twice the time since the last switch: at 0.25 seconds the camera closes
    // half the remaining gap, and from 0.5 seconds Lerp clamps at 1 and the camera locks onto the
    // target.
    transform.position = Vector3.Lerp(transform.position, eigenVec, curTransitionTime * 2f);
    curTransitionTime += Time.deltaTime;
    camera.Render();

    if (bossLevel == false)
      return;

    if (curTransitionTime >= MIN_TIME_BEFORE_TRANSITION)
    {
      switch (target)
      {
        // No switch happens if both players are hit or dead; the timer keeps running, so the
        // choice is retried every frame.
        case Target.Boss:
          if (akiho != null && akiho.busy)
            SwitchTarget(Target.Natsuhiko);

          else if (playerTwo != null && !playerTwo.InState(PlayerState.Hit)
              && !playerTwo.InState(PlayerState.Dead) && Random.value > 0.5f)
          {
            SwitchTarget(Target.PlayerTwo);
          }

          else if (!playerOne.InState(PlayerState.Hit) && !playerOne.InState(PlayerState.Dead))
            SwitchTarget(Target.PlayerOne);
          
          break;
        // Either player being hit or dead sends the camera back to the boss.
        case Target.PlayerOne:
          if (akiho != null && akiho.busy)
          {
            SwitchTarget(Target.Natsuhiko);
          }
          else if (playerOne.InState(PlayerState.Hit) || playerOne.InState(PlayerState.Dead))
            SwitchTarget(Target.Boss);

          else if (playerTwo != null)
          {
            if (playerTwo.InState(PlayerState.Hit) || playerTwo.InState(PlayerState.Dead))
              SwitchTarget(Target.Boss);
          }
          break;
        case Target.PlayerTwo:
          if (akiho != null && akiho.busy)
            SwitchTarget(Target.Natsuhiko);
          else if (playerOne.InState(PlayerState.Hit) || playerOne.InState(PlayerState.Dead))
            SwitchTarget(Target.Boss);

          else if (playerTwo != null)
          {
            if (playerTwo.InState(PlayerState.Hit) || playerTwo.InState(PlayerState.Dead))
              SwitchTarget(Target.Boss);
          }
          break;
        case Target.Natsuhiko:
          // Leaves the Natsuhiko target once the boss's damage shield is down. Otherwise it always
          // switches after 1.5 seconds: to the boss if a player is hit or dead, else to a random
          // player.
          if (amazona && !amazona.damageShield.IsActive())
          {
            SwitchTarget(Target.Boss);
          }
          else if (playerOne.InState(PlayerState.Hit) || playerOne.InState(PlayerState.Dead))
            SwitchTarget(Target.Boss);
          else if (playerTwo != null && (playerTwo.InState(PlayerState.Hit) || playerTwo.InState(PlayerState.Dead)))
            SwitchTarget(Target.Boss);
          else if (playerTwo != null && Random.value > 0.5f)
            SwitchTarget(Target.PlayerTwo);
          else
            SwitchTarget(Target.PlayerOne);
          break;
      }
    }
  }

  private void SwitchTarget(Target t)
  {
    target = t;
    curTransitionTime = 0f;
  }

  private Vector3 CalculateCameraPosition(Rect bounds)
  {
    Vector3 cameraPosition = Vector3.zero;

    cameraPosition.x = (bounds.xMax + bounds.xMin) / 2f;
    cameraPosition.y = (bounds.yMax + bounds.yMin) / 2f;

    float upperMargin = 2f * (camera.orthographicSize / 3f);
    return cameraPosition + Vector3.up * upperMargin;
  }

  /// <summary>
  /// Used for all sprite targets: the centre plus extents.y minus two thirds of the orthographic
  /// size. With size 6 and half-height 0.5, the camera sits 3.5 units below the sprite centre.
  /// </summary>
  private Vector3 CalculateCameraPosition(Bounds bounds)
  {
    Vector3 camPos = bounds.center;
    float minY = bounds.extents.y;
    float upperMargin = 2f * (camera.orthographicSize / 3f);
    return camPos + Vector3.up * (minY - upperMargin);
  }
}
