/*
 * Makes an entity blink in a color while its health fraction is at or below flashPct, in cycles of
 * 0.65 s flashing then 2 s pause, and stops the flash once health reaches 0. An optional head
 * sprite copies the body's color each frame.
 */
using UnityEngine;
using System.Collections;

public class LowHPsFlash : MonoBehaviour
{

    public Color color = Color.red;
    public float flashPct = 0.3f;

    private MobileEntity _mobileEntityComponent;
    private AnimatorBase _animComponent;
    private AnimatorBase _animHead;
    private float _blinkrate = 15.0f;
    private bool _flashing = false;


    void Start()
    {
        _mobileEntityComponent = gameObject.GetComponent<MobileEntity>();
        _animComponent = _mobileEntityComponent.AnimatorBase;

        _flashing = false;

        Transform head = transform.FindChild("Sprite/Head");
        if (head)
        {
            _animHead = head.GetComponent<AnimatorBase>();
        }
    }

    void Update()
    {

        if(_mobileEntityComponent.baseStats.health <= 0f)
        {
            if (_animComponent.IsFlashing())
            {
                _flashing = false;
                _animComponent.StopFlash();
            }
        }
        else if(_mobileEntityComponent.baseStats.health / _mobileEntityComponent.baseStats.maxHealth <= flashPct)
        {
            // E.g. 30 of 100 health gives 0.3, at the default flashPct, and starts a cycle;
            // _flashing stays true until that cycle's pause ends.
            if (!_flashing)
            {
                StartCoroutine(Flash());
            }
            if (_animHead)
            {
                _animHead.sprite.color = _animComponent.sprite.color;
            }
        }
    }

    IEnumerator Flash()
    {
        _flashing = true;
        _animComponent.SetFlash(color, _blinkrate);

        yield return new WaitForSeconds(0.65f);

        _animComponent.StopFlash();

        yield return new WaitForSeconds(2.0f);

        _flashing = false;
        yield return null;
    }
}
