/*
 * The same sunk-then-rise tower as CT_Entity, without effects or sounds. It starts offset by
 * hiddenOffset below its placed position, rises with a shake when the player base enters its
 * trigger, then enables CT_ProjectileAttack unless CT_Type marks it low-protect. Death destroys
 * idle pooled projectiles before the object itself.
 */
using UnityEngine;

public class CT_Spatial : Entity {
	
	public float hiddenOffset = -7f; //offset to hide it
	public float moveSmooth = 1f;

	//move dir storage
	Vector3 _initPos;
	Vector3 _velocity = Vector3.zero;
	float _smoothMinMag = .4f;
	Transform _spriteTransform;

	bool _once;
	bool _moveState;

	public bool moveState
	{
		get { return _moveState; }
		set
		{ 
			_moveState = value;
			_spriteTransform.GetComponent<CT_Shake>().enabled = value;
		}
	}

	protected override void Start ()
	{
		base.Start ();

		_initPos = transform.position;
		transform.setY(_initPos.y + hiddenOffset);
		_spriteTransform = transform.FindChild("sprite");
	}
	
	protected override void Update()
	{
        if (PauseManager.IsPaused(PauseManager.EntityMask.Projectiles))
		{
			return;
		}

		if (moveState)
		{
			//workaround to preven to fast movement from the smoothDamp.
			if (_velocity.magnitude < _smoothMinMag)
			{
				// Raises a speed below 0.4 up to 0.4 in the same direction before SmoothDamp runs.
				_velocity = _velocity.normalized * _smoothMinMag;
			}
			transform.position = Vector3.SmoothDamp(transform.position, _initPos, ref _velocity, moveSmooth);
			float magnitude = Vector3.Distance(transform.position, _initPos);
			if (magnitude < 0.01f)
			{
				transform.position = _initPos;
				moveState = false;

				if (!GetComponent<CT_Type>().lowProtect)
				{
					GetComponent<CT_ProjectileAttack>().enabled = true;
				}
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("PlayerBase") && !_once)
		{
			moveState = true;
			_once = true;
			// Removing the trigger collider, together with _once, lets the rise start only once.
			Destroy(GetComponent<CircleCollider2D>());
		}
	}

	protected override void Die()
	{
		GetComponent<CT_ProjectileAttack>().DestoryHiddenProjectiles();
		base.Die ();
		Destroy(gameObject);
	}
}
