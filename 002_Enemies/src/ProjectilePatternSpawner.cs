/*
 * Fires a repeating cycle of projectile patterns. InitPattern starts the RunPattern coroutine for
 * the pattern at index. RunPattern advances index, starts the following pattern in parallel when
 * the current one is additive, fires volleys every delay until patternTime has been used up, and
 * then hands off: to a cooldown timer or Update when autoRun is set, or to SuspendPattern when it
 * is not. Each volley first reorients transforms by the pattern's behavior, then creates one
 * projectile per spawner along that spawner's up axis. The Target behavior reads the transform set
 * by acquireTarget, which Start (with autoRun) or Attack calls first.
 */
using UnityEngine;
using System.Collections;


public class ProjectilePatternSpawner : MonoBehaviour
{

    [System.Serializable]
    public class ProjectilePattern
    {
        /// <summary>
        /// The chosen behavior is applied in RunAuxBehavior before every volley.
        /// </summary>
        public enum PatternBehavior : int
        {
            Stationary = 0,
            Target = 1,
            RotateContinuous = 2,
            RandomPi = 3,
            RandomTau = 4
        }

        /// <summary>
        /// patternTime is counted in scaled units (see RunPattern), delay is the gap between
        /// volleys, and cooldownTime is the wait before the next non-additive pattern starts.
        /// </summary>
        public float                patternTime;
        public float                delay;
        public float                cooldownTime;
        public float                spread;
        public bool                 randomSpread;
        public ProjectileSpawner[]  spawners;
        public bool                 additive;
        public Transform            effectSpawnPoint;
        public GameObject           spawnEffect;
        public PatternBehavior      behavior;
    }




    /// <summary>
    /// This is the pattern that InitPattern will start next; RunPattern advances it.
    /// </summary>
    public byte index
    {
        get { return _index; }
        private set { _index = value; }
    }


    // ================================ statics =============================== //

    [System.Serializable] 
    public class ProjectileSpawner
    {
        public GameObject   projectile;
        public Transform    transform;
    }

    // ======================================================================== //

    // Common behaviours
    private bool                                    _isRunning;
    private Quaternion                              _target;
    private Vector3                                 _dir;
    private Timer                                   _delayTimer;
    private Transform                               _targetTransform;
    private byte                                    _index;
    /// <summary>
    /// Counts how deep the current additive chain is and caps it at spawnPattern.Length-1 links.
    /// </summary>
    private int                                     _chained;

    // pattern spawner derivative information.
    public bool                                     isAttacking = true;
    public bool                                     autoRun = false;
    public ProjectilePattern[]                      spawnPattern;
    public float                                    rotationSpeed = 90;
    public float                                    timeScale = 1;
    public float                                    angleOffset;

    // ======================================================================== //


    // ======================================================================== //

    private void Awake()
    {
        // The cycle begins at the first pattern.
        index = 0;
    }

    private void Start()
    {
        if (!autoRun) { return; }

        // grab the first position
        acquireTarget();

        // run pattern
        InitPattern();
    }

    private void Update()
    {
        // While auto-running, restarts the next pattern each frame while attacking and nothing is
        // running; without autoRun a pattern starts only on Attack, once a target is acquired.
        if (autoRun && isAttacking == true && _isRunning == false)
        {
            InitPattern();
        }
    }

    public void acquireTarget()
    {
        _targetTransform = PlayerSpawner.GetClosestPlayer(this.transform.position).transform;
    }

    // Stops the pattern from firing until attacked.
    public void SuspendPattern()
    {
        // Clearing both flags stops Update from restarting the cycle until Attack. The string form
        // of StopCoroutine only stops coroutines started by name, as InitPattern starts them.
        isAttacking = false;
        _isRunning = false;
        StopCoroutine("RunPattern");
    }

    public void Attack()
    {
        isAttacking = true;

        // grab the first position
        acquireTarget();

        // run pattern
        InitPattern();
    }

    /// <summary>
    /// With autoRun, isAttacking is forced back to true, so restarts from Update or a cooldown
    /// timer go ahead even after a suspension.
    /// </summary>
    public void InitPattern()
    {
        if (autoRun)
        {
            isAttacking = true;
        }

        if (!isAttacking)
        {
            return;
        }

        ProjectilePattern p = spawnPattern[index];
        _isRunning = true;
        // The coroutine is started by name so that SuspendPattern can stop it.
        StartCoroutine("RunPattern", p);
    }


    public IEnumerator RunPattern(ProjectilePattern p)
    {

        float pause = p.delay;
        // The index advances before chaining, so an additive pattern's InitPattern starts the
        // pattern that follows it. With three patterns where 0 and 1 are additive, running 0
        // starts 1, which starts 2, and index wraps to 0. The nested StartCoroutine runs to its
        // first yield at once, so _chained is still raised during it.
        IncrementPattern();

        // Additive will interrupt and force succesive patterns
        if (p.additive && _chained < spawnPattern.Length - 1)
        {
            // Additive patterns start the next pattern at once, running in parallel with this one;
            // a chain holds each pattern once, so a pattern never starts itself again.
            _chained++;
            this.InitPattern();
            _chained--;
        }

        if (p.patternTime > 0)
        {
            float timer = 0;

            while(timer < p.patternTime)
            {
                // While paused, no volleys fire and the timer does not advance.
                while (PauseManager.IsPaused(PauseManager.EntityMask.EnemyProjectiles))
                {
                    yield return null;
                }

                // Adjust the timer before we fire.
                timer +=  pause * this.timeScale;
                FirePattern(p);
                yield return new WaitForSeconds(pause / this.timeScale);
            }
        }
        else
        {
            // A patternTime of zero or less fires exactly one volley.
            FirePattern(p);
        }

        // The coroutine holds here for as long as isAttacking is false.
        while (this.isAttacking == false)
        {
            yield return null;            
        }

        // Additive patterns leave scheduling to the non-additive pattern that ends their chain, so
        // only a non-additive pattern clears _isRunning or sets a cooldown.
        if (!p.additive && autoRun && p.cooldownTime > 0)
        {
            // Cooldown timer will delay the next attack.
            _delayTimer = Timer.CreateTimer(p.cooldownTime, this.InitPattern);
        } 
        else if (!p.additive && autoRun)
        {
            // No cooldown: Update starts the next pattern at once.
            _isRunning = false;
        }

        if(!autoRun)
        {
            this.SuspendPattern();
        }

        yield break;
    }


    public void IncrementPattern()
    {
        // Wraps to 0 after the last pattern.
        index += 1;

        if (index >= spawnPattern.Length)
        {
            index = 0;
        }
    }


    public void FirePattern(ProjectilePattern p)
    {
        RunAuxBehavior(p.behavior, p);

        if (p.effectSpawnPoint && p.spawnEffect) 
        {
            Instantiate(p.spawnEffect, p.effectSpawnPoint.position, p.effectSpawnPoint.rotation);
        }

        // Without random spread the offset accumulates, so with spread 0.2 the spawners get 0,
        // 0.2, 0.4, and so on. With random spread, each spawner draws its own value in [-spread,
        // spread].
        float incrementAngle = 0.0f;
        for (int i = 0; i < p.spawners.Length; i++)
        {
            ProjectileSpawner spawner = p.spawners[i];

            Transform spawnTransform = spawner.transform;
            Vector3 position = spawnTransform.position;
            Quaternion rotation = spawnTransform.rotation;

            if (p.randomSpread)
            {
                incrementAngle = UnityEngine.Random.Range(-p.spread, p.spread);
            }
            else if (i > 0) 
            {
                incrementAngle += p.spread;
            }

            // The offset is added to the y of the up vector rather than to an angle. An up of
            // (1,0) becomes (1,0.2) normalized, about 11°, while an up of (0,1) only grows longer
            // and keeps its direction after normalizing.
            Vector3 offset = new Vector3(0, incrementAngle);
            GameObject clone = Instantiate(spawner.projectile, position, rotation) as GameObject;
            Projectile projectile = clone.GetComponent<Projectile>();
            // Each projectile prefab must carry a Projectile component.
            projectile.SetVelocity(Vector3.Normalize(spawnTransform.up + offset));
        }
    }


    public void RunAuxBehavior(ProjectilePattern.PatternBehavior behavior, ProjectilePattern p)
    {
        Vector3 rotate = Vector3.zero;

        switch (behavior)
        {
            case ProjectilePattern.PatternBehavior.Stationary:
                break;
            case ProjectilePattern.PatternBehavior.Target:
                // Aims at a point one unit above the target's position.
                _dir = (_targetTransform.position + Vector3.up - this.transform.position).normalized;
                _target = Quaternion.LookRotation(_dir) * Quaternion.Euler(0, 270, -90) * Quaternion.Euler(0, 0, angleOffset);
                // Slerp clamps t, so at the default speed of 90 and 60 fps (t about 1.5) the
                // spawners snap fully to the target. Each spawner is turned, but this object's own
                // rotation is left unchanged.
                Quaternion rot = Quaternion.Slerp(this.transform.rotation, _target, rotationSpeed * Time.deltaTime);

                // Every projectile should share a common rotation, 
                // in case some of them have no purpose to do so.
                foreach (ProjectileSpawner s in p.spawners)
                {
                    s.transform.rotation = rot;
                }
                
                break;
            case ProjectilePattern.PatternBehavior.RotateContinuous:
                if (rotationSpeed != 0)
                {
                    // Because this runs once per volley, each volley turns by a single frame's
                    // share of rotationSpeed, for example 90 × 0.0167 ≈ 1.5°.
                    rotate = new Vector3(0, 0, rotationSpeed * Time.deltaTime);
                    transform.Rotate(rotate);
                }
                break;
            case ProjectilePattern.PatternBehavior.RandomPi:
                // RandomPi picks a z angle in [0,180]; RandomTau below picks one in [0,360].
                this.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 180f), Vector3.forward);
                break;
            case ProjectilePattern.PatternBehavior.RandomTau:
                this.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.forward);
                break;
        }
    }


    void OnDestroy()
    {
        // Stops a pending cooldown so that it does not call InitPattern after this object is
        // destroyed.
        if (_delayTimer)
        {
            _delayTimer.StopTimer();
        }
    }

} // EO_CLASS
