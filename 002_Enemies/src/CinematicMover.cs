using UnityEngine;

/// <summary>Class for controlling the movement and animations of Cinematic Characters.</summary>
public class CinematicMover : MonoBehaviour
{
  public Vector3 initialPosition;
  /// <summary>Final destination of the character.</summary>
  public Vector3 destination;
  /// <summary>Movement speed of the character.</summary>
  public float moveSpeed;
  public float jumpSpeed;
  /// <summary>Value to be applied to the character's rotation.</summary>
  public float rotationDelta;

  private Animator animController;

  private Vector3 velocity;
  private System.Action onReachDestination;
  private bool isMoving;
  private bool isJumping;
  
  /// <summary>
  /// Destination starts at the current position, so nothing moves until MoveTo or JumpTo is called.
  /// </summary>
  protected virtual void Awake()
  {
    animController = GetComponent<Animator>();
    initialPosition = transform.position;
    destination = transform.position;
  }

  protected virtual void Update()
  {
    // While cinematics are paused, neither movement nor rotation advances.
    if (PauseManager.IsPaused(PauseManager.EntityMask.Cinematic))
      return;

    if (transform.position != destination)
    {
      if (isMoving && isJumping == false)
      {
        transform.position = Vector3.MoveTowards(transform.position, destination, moveSpeed * Time.deltaTime);
      }
      else if (isMoving && isJumping)
      {
        // During a jump, x and z follow MoveTowards while y follows its own velocity under
        // gravity.
        Vector3 newPos = Vector3.MoveTowards(transform.position, destination, moveSpeed * Time.deltaTime);
        
        newPos.y = transform.position.y + velocity.y * Time.deltaTime;
        // Gravity of 9.8 units per second squared; a yspeed of 4.9 peaks after 0.5 s.
        velocity.y -= 9.8f * Time.deltaTime;
        // Landing is detected by falling to the destination height, which JumpTo sets to the
        // starting height.
        if (newPos.y <= destination.y)
        {
          animController.SetTrigger("ToLand");
          newPos.y = destination.y;
          isJumping = false;
        }

        transform.position = newPos;
      }
    }
    else if (isMoving)
    {
      isMoving = false;
      FinishMove();
    }

    if (Mathf.Abs(rotationDelta) > 0f)
      transform.Rotate(Vector3.forward, rotationDelta * Time.deltaTime);
  }

  protected virtual void FinishMove()
  {
    if (onReachDestination != null)
      onReachDestination();
  }

  /// <summary>Instructs this character to move to a specific position.</summary>
  /// <param name="dest">The destination point.</param>
  /// <param name="speed">Movement speed.</param>
  /// <param name="onComplete">Pointer to a function to call after reaching the
  ///                          destination.</param>
  public void MoveTo(Vector2 dest, float speed, System.Action onComplete = null)
  {
    initialPosition = transform.position;
    destination = dest;
    moveSpeed = speed;
    isMoving = true;

    // A null callback keeps the previously set one, so an earlier callback can fire again on this
    // arrival.
    if (onComplete != null)
      onReachDestination = onComplete;
  }

  /// <summary>
  /// Only dest.x is used; the jump lands at the starting height, and the onComplete parameter is
  /// never stored.
  /// </summary>
  public void JumpTo(Vector2 dest, float yspeed, int xspeed, System.Action onComplete = null)
  {
    initialPosition = transform.position;
    Vector2 xDest = dest;
    xDest.y = initialPosition.y;
    destination = xDest;
    isMoving = true;

    animController.SetTrigger("ToJump");
    velocity.y = yspeed;
    moveSpeed = xspeed;
    // Distance is never negative, so this sign is always +1.
    velocity.x = moveSpeed * Mathf.Sign(Vector2.Distance(initialPosition, xDest));
    isJumping = true;
  }
  
  /// <summary>Makes the characater look towards a specific point.</summary>
  /// <param name="dir">Direction the character should face. Only positive and negative
  ///                   values are relevant.</param>
  public void TurnTowards(float dir)
  {
    dir = Mathf.Sign(dir);
    // Flips by scale; any existing x scale magnitude is replaced with 1.
    transform.localScale = new Vector3(dir, 1, 1);
  }
}
