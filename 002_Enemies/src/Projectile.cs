/*
 * A moving Entity driven by a MoverBase. One frame after being enabled it starts its first attack,
 * and it removes itself when it hits ground, ends its attack, takes damage, runs out its lifetime
 * or, with lifeTime of zero or less, moves far enough from the camera. Die either destroys the
 * object or deactivates it depending on autoDestroy; a deactivated projectile resets its timer and
 * attacks again when re-enabled. With pausePhysics set, Update and FixedUpdate skip their work
 * while SpecialTime is paused.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(MoverBase))]
public class Projectile : Entity
{
    //Consts
    private const float DEFAULT_PROJECTILE_ATTACK_TIME = 2.0f;

    //EO_CONST

    protected float timer;
    protected MoverBase movement;


    //Members

    public float projectileSpeed = 5f;
    public float lifeTime = 5f;
    public bool alwaysAttacking = true;
    public bool autoDestroy = true;

    private RaycastHit2D[] raycasts = new RaycastHit2D[1];
    public bool pausePhysics = true;

    public ProjectileSounds sounds;
    

    //Methods

    protected override void Awake()
    {

        base.Awake();

        movement = gameObject.GetComponent<MoverBase>();

        if (!this.pausePhysics)
        {
            // With pausePhysics off, the mover's pause handler is cancelled as well, to match the
            // skipped pause checks in Update and FixedUpdate.
            movement.CancelPauseHandler();
        }
    }


    protected override void Start()
    {
        base.Start();
    }


    void OnEnable()
    {
        timer = lifeTime;

        if (alwaysAttacking)
        {
            StartCoroutine(StartAttack());
        }
    }

    
    IEnumerator StartAttack()
    {
        // OnEnable runs during Instantiate, so waiting a frame lets the caller's setup, such as
        // SetVelocity, happen before the attack starts.
        yield return null;
        Attack(this.attacks[0]);
    }


    public void Attack(int index = 0)
    {
        Attack(this.attacks[index]);
    }


    // Update is called once per frame
    protected override void Update()
    {
        if (this.pausePhysics && PauseManager.IsPaused(PauseManager.EntityMask.SpecialTime))
        {
            return;
        }

        base.Update();

        // A lifeTime of zero or less turns off the timeout, and the projectile dies only once it
        // is more than halfWidth+2 from the camera center in x. With halfWidth 8, that is beyond
        // 10 units.
        if (lifeTime <= 0.0f)
        {
            float cameraCenter = GameCamera.instance.cameraCenterPoint.x;
            if (Mathf.Abs(cameraCenter - transform.position.x) > (GameCamera.instance.halfWidth + 2.0f))
            {
                Die();
            }
        }
        else 
        {
            timer -= Time.deltaTime;
            if (timer <= 0.0f)
            {
                Die();
            }
        }
    }


    protected override void FixedUpdate()
    {
        if (this.pausePhysics && PauseManager.IsPaused(PauseManager.EntityMask.SpecialTime))
        {
            return;
        }

        base.FixedUpdate();

        // The ray covers the distance travelled this step, for example 5 units/s × 0.02 s = 0.1,
        // so ground is caught before the projectile passes through it. Only the first hit is
        // stored.
        int numHits = Physics2D.RaycastNonAlloc(transform.position, movement.velocity, raycasts, movement.velocity.magnitude * Time.fixedDeltaTime, movement.groundLayers);
        if (numHits > 0)
        {
            // Snapping to the contact point makes the corpse appear on the ground surface.
            transform.position = raycasts[0].point;
            GroundHit();
            Die();
        }
    }

    public override void EndAttack()
    {
        SoundPlayer.PlaySound(sounds.hit);

        base.EndAttack();
        Die();
    }


    /// <summary>
    /// Any damage at all destroys the projectile, whatever the value.
    /// </summary>
    protected override void TakeDamage(float value)
    {
        SoundPlayer.PlaySound(sounds.hit);

        Die();
    }


    protected override void Die()
    {
        base.Die();

        if (autoDestroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

        // Destroy takes effect at the end of the frame, so the transform can still be read here.
        if (corpse)
        {
            Instantiate(corpse, transform.position, transform.rotation);
        }
    }


    public void SetVelocity(Vector2 direction)
    {
        // Callers pass a unit direction, which is scaled by projectileSpeed; for example (0,1)
        // becomes (0,5).
        movement.SetVelocity(direction * projectileSpeed);
    }


    protected virtual void GroundHit()
    {
        SoundPlayer.PlaySound(sounds.hit);
    }

    [System.Serializable]
    public class ProjectileSounds
    {
        public string hit;
    }

} // EO_CLASS
