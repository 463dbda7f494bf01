/*
 * Shield effect for the boss. Enabling the component starts a shield vfx attached 1.5 units above
 * the object, disabling it stops the emission, and IsActive reports the enabled flag.
 */
using UnityEngine;

public class TAmazonaShield: VfxHelper
{
    public GameObject shieldVfx;
    GameObject _shield;

    private void OnEnable()
    {
        Vector2 vfxOffset = new Vector2(0f, 1.5f);

        _shield = VfxHelper.StartVfx(shieldVfx, gameObject.transform.position, 0f);
        Attach(_shield, gameObject, vfxOffset);
    }

    private void OnDisable()
    {
        if (_shield != null)
        {
            _shield.GetComponent<Particles2D>().StopEmitting();
        }
    }

    public bool IsActive()
    {
        return enabled;
    }

    public void TakeHit()
    {
        AmazonaSounds.PlaySound(AmazonaSounds.Actions.ForceHit);
    }
}
