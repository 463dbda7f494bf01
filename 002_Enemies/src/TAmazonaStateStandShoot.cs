/*
 * Fires a sweeping stream straight ahead while the boss stands, then returns to idle. On enable it
 * triggers the shoot animation and polls each frame until the enemy allows shooting. BulletHell
 * then fires one bullet every shootRate seconds along the facing direction, swung by 15 times
 * sin(3 times _time) degrees, until _time passes shootDuration. Disabling the state stops the
 * stream.
 */
using UnityEngine;
using System.Collections;

public class TAmazonaStateStandShoot : BossState
{
    private enum Stage
    {
        StartShoot,
        Shoot
    }

    Stage stage;
    public GameObject projectile;
    public float projectileSpeed = 10.0f;
    float shootRate = 0.2f;
    float shootDuration = 5.0f;

    void OnEnable()
    {
        StartShootIntro();
    }

    protected override void OnDisable()
    {
        // Stopping by name matches the string used in StartShoot.
        StopCoroutine("BulletHell");
        base.OnDisable();
    }

    protected override void Update()
    {
        // Returning before base.Update means nothing in this state advances while the boss is
        // paused.
        if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
        {
            return;
        }

        base.Update();

        switch (stage)
        {
            case Stage.Shoot:
                break;

            case Stage.StartShoot:
                UpdateStartShoot();
                break;
        }
    }

    void StartShootIntro()
    {
        _time = 0.0f;
        stage = Stage.StartShoot;
        _animator.SetTrigger("OnShoot");
    }

    void UpdateStartShoot()
    {
        // Waits, possibly indefinitely, until the enemy reports allowShooting before firing.
        if ((_theBossEntity as TAmazonaEnemy).allowShooting)
        {
            StartShoot();
        }
    }

    void StartShoot()
    {
        _time = 0.0f;
        stage = Stage.Shoot;
        StartCoroutine("BulletHell");
    }

    IEnumerator BulletHell()
    {
        _time = 0.0f;

        AmazonaSounds.PlaySound(AmazonaSounds.Actions.Shoot);

        while (_time <= shootDuration)
        {
            if (PauseManager.IsPaused(PauseManager.EntityMask.Boss))
            {
                // While paused it yields every frame without firing.
                yield return null;
                continue;
            }

            // Fire 
            Vector3 arrowStart = (_theBossEntity as TAmazonaEnemy).projectileSpawnPoint.transform.position;
            Vector3 arrowEnd = arrowStart;
            // The aim is a unit step along x in the facing direction, so before LimitShotAngle it
            // is purely horizontal.
            arrowEnd.x = arrowStart.x + (_bossObject.GetComponent<LookerBase>().IsLookingLeft() ? -1.0f : 1.0f);
            Vector3 dir = (arrowEnd - arrowStart).normalized;
            dir = (_theBossEntity as TAmazonaEnemy).LimitShotAngle(dir);

            GameObject bullet = Instantiate(projectile, arrowStart, Quaternion.identity) as GameObject;
            float z = Mathf.Atan2(dir.y, dir.x);
            // At _time 0.5, sin(1.5) is about 0.997, giving an offset of about +15 degrees.
            z = (z * 180.0f / Mathf.PI) + (15.0f * Mathf.Sin(_time * 3.0f));
            Quaternion rotation = Quaternion.AngleAxis(z, Vector3.forward);
            Vector3 spread = rotation * Vector3.right;
            bullet.rigidbody2D.velocity = spread * projectileSpeed;

            yield return new WaitForSeconds(shootRate);
        }

        ChangeToIdle();
        yield return null;
    }
}
