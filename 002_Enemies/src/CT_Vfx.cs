/*
 * Plays the crystal tower's rise, death and hit effects, keeping the rise effect's handle so that
 * effect can be stopped later.
 */
using UnityEngine;

public class CT_Vfx : VfxHelper
{
	public GameObject riseVfxObject;
	public GameObject deathVfxObject;
	public GameObject hitVfxObject;

	GameObject _vfxHandle;

	public void StartRise(Vector2 pos)
	{
		_vfxHandle = VfxHelper.StartVfx(riseVfxObject, pos, 0);
	}

	public void StopRise()
	{
		if (_vfxHandle != null)
		{
			_vfxHandle.GetComponent<Particles2D>().StopEmitting();
		}
	}

	public void StartDeath()
	{
        float offset = 1.7f;
        Vector2 pos = (Vector2)transform.position + new Vector2(0, offset);

		GameObject deathVfx = VfxHelper.StartVfx(deathVfxObject, pos, 0);
        // Depends on CT_Entity having recorded the attacker in HitByAttack. The effect is turned
        // 180 degrees about y when the player is to the right, and because Mathf.Sign returns 1
        // for zero, an equal x also turns it.
        CT_Entity entity = GetComponent<CT_Entity>();
        Vector3 pPos = entity._playerEntity.gameObject.transform.position;
        
        if (Mathf.Sign(pPos.x - transform.position.x) > 0)
        {
            Quaternion rot = deathVfx.transform.localRotation;
            Vector3 euRot = rot.eulerAngles;
            euRot.y += 180f;
            rot.eulerAngles = euRot;
            deathVfx.transform.localRotation = rot;
        }
	}

	public void StartHit(Vector2 t)
	{
		VfxHelper.StartVfx(hitVfxObject, t, 0);
	}
}
