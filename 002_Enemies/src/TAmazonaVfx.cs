using UnityEngine;

public class TAmazonaVfx : AmazonaVfx
{
    public GameObject deathVfxPhase2;
    
    public GameObject swordSlamFx;

    public override void StartDeath()
    {
        // The default death effect is deathEffect; phase 2 uses its own effect.
        GameObject deathvfx = deathEffect;
		if (gameObject.GetComponent<TAmazonaEnemy>().IsPhase2())
        {
            deathvfx = deathVfxPhase2;
        }

        VfxHelper.StartVfx(deathvfx, transform.position, 0f);
    }

    public void StartSwordSlam()
    {
        VfxHelper.StartVfx(swordSlamFx, transform.position, 0f);
    }
}
