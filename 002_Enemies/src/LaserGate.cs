/*
 * Runs a timed laser trap. A raycast fixes where the beam ends, the colliders and sprite are sized
 * to fit, and the gate switches on and off as a LaserGateTimer reaches onFrame and offFrame. Awake
 * measures the beam and applies the starting state, and OnEnable matches the state to the timer's
 * current frame. While the camera is near, Update plays warning sounds and switches the gate on
 * each tick.
 */
using UnityEngine;

public class LaserGate : MobileEntity
{
    public LaserGateTimer timer;
    public Collider2D laser;
    public Collider2D laserHot;
    public SpriteRenderer beamSprite;
    public SpriteRenderer coneSprite;
    public bool on;
    public bool useHotBeam;
    /// <summary>
    /// Timer frames, which run from 0 to 8, at which the beam turns on and off; when the two are
    /// equal the gate flips each time that frame comes round.
    /// </summary>
    public byte onFrame = 8;
    public byte offFrame = 8;
    public byte framesBeforeToggle = 1;
    public string onSound = "momo_laser_trap_activate";
    public string offSound = "momo_laser_trap_deactivate";

    private Animator _ani;

    public Transform src;
    public Transform dest;
    public float beamWidth = 0.1f;
    public float beamHotWidth = 0.15f;
    public float beamLength = 1000.0f;

    // Max distance that the sprite can be from the active direction before it is hidden
    public float offscreenDistance;

    private float _activeDistance;
    public float spriteDistance
    {
        get { return _activeDistance; }
        private set { _activeDistance = value; }
    }
    private float _activeSpriteX;
    /// <summary>
    /// Horizontal span of the beam, added to the range test in Update so the range grows with the
    /// beam's sideways reach.
    /// </summary>
    public float spriteX
    {
        get { return _activeSpriteX; }
        private set { _activeSpriteX = value; }
    }
    private bool _activeInRange = false;

    protected override void Awake()
    {
        base.Awake();

        beamSprite.gameObject.SetActive(true);
        InitLaser();

        laserHot.enabled = useHotBeam && on;
        laser.enabled = on;
        beamSprite.enabled = on;
        spriteDistance = Vector3.Distance(src.position, dest.position);
        spriteX = Mathf.Abs(src.position.x - dest.position.x);
        _ani = GetComponent<Animator>();
        _ani.SetBool("Active", on);
    }
    protected override void Start()
    {
        base.Start();

        PlayerSpawner.RegisterForEvent(Players.Any, PlayerMessages.FinishedLevel, OnLevelFinish);
    }
    /// <summary>
    /// Forces the gate off and disables the component, so Update no longer switches it.
    /// </summary>
    public void OnLevelFinish()
    {
        ToggleGate(false);
        enabled = false;
    }
    void OnEnable()
    {
        // Here the gate is on when the frame is above onFrame or below offFrame: onFrame 6 and
        // offFrame 2 give on at frames 0, 1, 7 and 8.
        if (onFrame > offFrame)
        {
            if (timer.frame > onFrame || timer.frame < offFrame)
            {
                ToggleGate(true);
            }
            else
            {
                ToggleGate(false);
            }
        }
        else if (onFrame < offFrame)
        {
            if (timer.frame > offFrame || timer.frame < onFrame)
            {
                ToggleGate(false);
            }
            else
            {
                ToggleGate(true);
            }
        }
        else if (onFrame == offFrame && timer.frame == onFrame)
        {
            ToggleGate(true);
        }
    }
    protected override void Update()
    {
        base.Update();

        if (PauseManager.IsPaused(PauseManager.EntityMask.Traps))
            return;

        // Example: offscreenDistance 0.5, half camera width 8 and spriteX 2 give 10.5, so the gate
        // only runs while the camera centre is within 10.5 units horizontally.
        float coneOffscreenDistance = offscreenDistance + GameCamera.instance.halfWidth + spriteX;

        if (Mathf.Abs(GameCamera.instance.cameraCenterPoint.x - transform.position.x) < coneOffscreenDistance)
            _activeInRange = true;
        else
        {
            _activeInRange = false;
            return;
        }

        if (timer.hasTicked)
        {
            if (_activeInRange)
            {
                // Plays framesBeforeToggle ticks ahead of either switch, with the sound of the
                // coming change: with onFrame 4 and a value of 1, an unlit beam plays onSound at
                // frame 3.
                if (timer.frame == onFrame - framesBeforeToggle || timer.frame == offFrame - framesBeforeToggle)
                {
                    if (on)
                        SoundPlayer.PlaySound(offSound);
                    else
                        SoundPlayer.PlaySound(onSound);
                }
            }
            // If off and in range, chirp
            if (!on && _activeInRange)
            {
                SoundPlayer.PlaySound("momo_laser_trap_beep");
            }
            
            // When onFrame equals offFrame, that frame flips the state; otherwise each frame
            // forces its own state.
            if (timer.frame == onFrame && timer.frame == offFrame) 
                ToggleGate();
            else if (timer.frame == onFrame)
                ToggleGate(true);
            else if (timer.frame == offFrame)
                ToggleGate(false);

        }
    }

    private void ToggleGate()
    {
        on = !on;
        laser.enabled = on;
        if (useHotBeam) laserHot.enabled = on;
        beamSprite.enabled = on;
        _ani.SetBool("Active", on);
    }
    /// <summary>
    /// Unlike the flip overload, this one also shows or hides the dest object along with the beam.
    /// </summary>
    private void ToggleGate(bool b)
    {
        on = b;
        laser.enabled = on;
        if (useHotBeam) laserHot.enabled = on;
        beamSprite.enabled = on;
        dest.gameObject.SetActive(b);
        _ani.SetBool("Active", on);
    }

    private void OnDrawGizmos()
    {
        // Runs the raycast in the editor too, so the drawn line follows the ground the beam would
        // hit.
        InitLaser();

        if (src == null || dest == null)
            return;

        Gizmos.color = Color.red;
        Gizmos.DrawLine(dest.position, src.position);
        Gizmos.DrawWireSphere(src.position, 0.25f);
        Gizmos.DrawWireSphere(dest.position, 0.25f);
    }
    private void InitLaser()
    {
        var ground = LayerMask.NameToLayer("Ground");
        var breakableGround = LayerMask.NameToLayer("UnpathableGround");

        // Hits only the Ground and UnpathableGround layers, casting from src along the gate's up
        // direction.
        var src_temp = Physics2D.Raycast(src.position, transform.up, beamLength, 1<<ground | 1<<breakableGround);
        Vector3 src_temp_dest;
        if (src_temp)
        {
            src_temp_dest = src_temp.point;
        }
        else
        {
            // With no hit, the end lies beamLength along up from the gate's own position, not from
            // src.
            src_temp_dest = transform.up * beamLength + transform.position;
        }

        // Colliders and sprite are resized only when the end point has moved.
        if (src_temp_dest != dest.transform.position)
        {
            dest.transform.position = src_temp_dest;
            InitCollisionBeam(laser, beamWidth);
            InitCollisionBeam(laserHot, beamHotWidth);
            
            // The sprite's y scale is 50 per unit of beam, so a 3-unit beam gets 150.
            Vector3 local = new Vector3(1f, 50f, 1f);
            local.y = local.y * (src.transform.position - dest.transform.position).magnitude;
            beamSprite.transform.localScale = local;
        }
    }
    /// <summary>
    /// Expects a BoxCollider2D and moves that collider's object to the beam midpoint: src (0,0) and
    /// dest (0,4) give size (0.1, 4) at (0, 2).
    /// </summary>
    private void InitCollisionBeam(Collider2D laser, float beamWidth)
    {
        var c = laser as BoxCollider2D;
        c.center = new Vector2(0, 0);
        var temp = new Vector2();
        temp.y = (src.transform.position - dest.transform.position).magnitude;
        temp.x = beamWidth;
        c.size = temp;
        c.transform.position = (dest.transform.position + src.transform.position) * 0.5f;
    }
}
