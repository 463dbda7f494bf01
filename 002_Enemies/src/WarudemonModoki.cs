/*
 * An enemy that can arrive through a portal and leaves a dissolving corpse. Awake makes it
 * non-solid and shadowless when it starts below the path; Start, unless skipPortal is set, swaps
 * its first two state transitions, spawns the portal, hides the enemy for a second and then shows
 * it again. Landing holds an override state briefly, and Die marks it destroyed at once but runs
 * corpse, sounds, cleanup and pickups a quarter second later.
 */
using Enemies;
using UnityEngine;

public class WarudemonModoki : Enemy
{
    public bool skipPortal;
    bool isDying;
    /// <summary>
    /// Set only when the enemy starts below the path; otherwise null, which the shadow check in
    /// Start's timers allows for.
    /// </summary>
    SpriteShadow shadow;

    protected override void Awake()
    {
        base.Awake();

        float pathHeight = LevelInfo.instance.pathData.GetPathHeight(transform.position);
        if (transform.position.y < pathHeight)
        {
            var mover = gameObject.GetComponent<MoverBase>();
            mover.baseCollider.GetComponent<Collider2D>().isTrigger = true;
            shadow = gameObject.GetComponentInChildren<SpriteShadow>();
            shadow.gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();

        if (!skipPortal)
        {
            // Swap the first two enemy states
            if (stateTransitions.Length > 1)
            {
                Enemy.EnemyStateNode first = stateTransitions[0];
                Enemy.EnemyStateNode second = stateTransitions[1];
                stateTransitions[0] = second;
                stateTransitions[1] = first;
            }

            GameObject portalObject = Instantiate(m_entityEffects.spawn, moverBase.baseCollider.center, Quaternion.identity) as GameObject;
            ModokiPortal modokiPortal = portalObject.GetComponent<ModokiPortal>();

            // Without a ModokiPortal component the effect is only spawned and the enemy stays
            // visible and active.
            if ((bool)modokiPortal)
            {
                var spawnLocation = ModokiPortal.SpawnLocation.floating;

                var screenRect = GameCamera.instance.GetScreenRect();
                Vector2 position = moverBase.baseCollider.center;
                float pathHeight = LevelInfo.instance.pathData.GetPathHeight(transform.position);
                // A centre above the screen top is pinned to the top edge as ceiling, one at or
                // below the path is pinned to the path as floor, and anything between stays
                // floating.
                if (position.y > screenRect.yMax)
                {
                    position.y = screenRect.yMax;
                    modokiPortal.transform.position = position;
                    spawnLocation = ModokiPortal.SpawnLocation.ceiling;
                }
                else if (position.y <= pathHeight)
                {
                    position.y = pathHeight;
                    modokiPortal.transform.position = position;
                    spawnLocation = ModokiPortal.SpawnLocation.floor;
                }
                modokiPortal.SpawnPortal(spawnLocation);

                gameObject.SetActive(false);
                // The sprite stays disabled after reactivation until the zero-delay timer below
                // fires.
                animatorBase.sprite.enabled = false;
                Timer.CreateTimer(1f, () =>
                {
                    gameObject.SetActive(true);
                    Timer.CreateTimer(0f, () =>
                    {
                        animatorBase.sprite.enabled = true;
                        if (spawnLocation == ModokiPortal.SpawnLocation.floor)
                        {
                            // Floor spawns draw at order -3 for 2.5 seconds, then get order 1 and
                            // their shadow back; the checks cover a missing shadow or a destroyed
                            // enemy.
                            animatorBase.sprite.renderer.sortingOrder = -3;
                            Timer.CreateTimer(2.5f, () =>
                            {
                                if (shadow)
                                    shadow.gameObject.SetActive(true);
                                if (animatorBase)
                                    animatorBase.sprite.renderer.sortingOrder = 1;
                            });
                        }
                    });
                });
            }
        }
    }

    protected override void SetBehaviour()
    {
        base.SetBehaviour();
        float pathHeight = LevelInfo.instance.pathData.GetPathHeight(transform.position);
        transform.position = new Vector2(transform.position.x, pathHeight);
    }

    protected override void AutoJumpStart()
    {
        animatorBase.SetTrigger("Jump");
        base.AutoJumpStart();
    }

    protected override void AutoJumpEnd()
    {
        animatorBase.SetTrigger("Land");
        // Holds the first enemy state for 0.2 seconds after landing, then clears the override.
        SetOverrideState(m_enemyStates[0]);
        Timer.CreateTimer(0.2f, () =>
        {
            SetOverrideState(null);
        });
        base.AutoJumpEnd();
    }

    protected override void Die()
    {
        // Repeat calls do nothing, so each enemy yields one corpse and one set of pickups.
        if (isDying)
            return;
        isDying = true;
        ChangeState(EntityState.Destroyed);
        Timer.CreateTimer(0.25f, () =>
        {
            if (corpse)
            {
                var corpseObject = Instantiate(corpse, transform.position, transform.rotation) as GameObject;
                corpseObject.transform.localScale = transform.localScale;

                var dissolve = corpseObject.GetComponent<ModokiDissolveController>();
                var death = ModokiDissolveController.DeathPose.GetHit;
                // Airborne deaths take their pose from the animator's base-layer state: jump gives
                // Rise, apex gives Apex, fall gives Falling; otherwise it stays GetHit.
                if (!moverBase.TouchingGround)
                {
                    var info = animatorBase._animator.GetCurrentAnimatorStateInfo(0);
                    if (info.IsName("Base.jump"))
                        death = ModokiDissolveController.DeathPose.Rise;
                    else if (info.IsName("Base.apex"))
                        death = ModokiDissolveController.DeathPose.Apex;
                    else if (info.IsName("Base.fall"))
                        death = ModokiDissolveController.DeathPose.Falling;
                }

                if (dissolve != null)
                    dissolve.SetDissolvePose(animatorBase.sprite, death);
            }

            var colliders = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in colliders)
                item.enabled = false;
            m_voiceSet.PlayDeath();
            SoundPlayer.PlaySound(m_entitySounds.deathSound);
            // Destroy takes effect at the end of the frame, so moverBase can still be read for the
            // pickup position below.
            Destroy(gameObject);
            ChangeState(EntityState.Destroyed);

            Vector3 pickupPosition = moverBase.baseCollider.center - Vector2.up;
            float pathHeight = LevelInfo.instance.pathData.GetPathHeight(pickupPosition);
            // Pickups go one unit below the collider centre but no lower than 0.5 above the path;
            // centre y 2 on a path at 2 gives max(1, 2.5) = 2.5.
            pickupPosition.y = Mathf.Max(pickupPosition.y, pathHeight + 0.5f);
            PickupSpawner.SpawnPickups(pickupPosition, m_dropType);
        });
    }

    /// <summary>
    /// Runs the same steps as the delayed body of Die, immediately and without the isDying check.
    /// </summary>
    void FinishDeath()
    {
        if (corpse)
        {
            var corpseObject = Instantiate(corpse, transform.position, transform.rotation) as GameObject;
            corpseObject.transform.localScale = transform.localScale;

            var dissolve = corpseObject.GetComponent<ModokiDissolveController>();
            var death = ModokiDissolveController.DeathPose.GetHit;
            if (!moverBase.TouchingGround)
            {
                var info = animatorBase._animator.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("Base.jump"))
                    death = ModokiDissolveController.DeathPose.Rise;
                else if (info.IsName("Base.apex"))
                    death = ModokiDissolveController.DeathPose.Apex;
                else if (info.IsName("Base.fall"))
                    death = ModokiDissolveController.DeathPose.Falling;
            }

            if (dissolve != null)
                dissolve.SetDissolvePose(animatorBase.sprite, death);
        }

        var colliders = gameObject.GetComponentsInChildren<Collider2D>();
        foreach (var item in colliders)
            item.enabled = false;
        m_voiceSet.PlayDeath();
        SoundPlayer.PlaySound(m_entitySounds.deathSound);
        Destroy(gameObject);
        ChangeState(EntityState.Destroyed);

        Vector3 pickupPosition = moverBase.baseCollider.center - Vector2.up;
        float pathHeight = LevelInfo.instance.pathData.GetPathHeight(pickupPosition);
        pickupPosition.y = Mathf.Max(pickupPosition.y, pathHeight + 0.5f);
        PickupSpawner.SpawnPickups(pickupPosition, m_dropType);
    }
}
