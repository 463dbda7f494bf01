/*
 * A crystal tower that starts sunk below its placed position. When the player base enters its
 * trigger, it rises back with a shake, a rise effect and a sound. Once settled, it stops the rise
 * effect a second later and, unless CT_Type marks it low-protect, enables CT_ProjectileAttack.
 * Hits remember the attacking entity for the death effect in CT_Vfx. Death may drop pickups,
 * destroys idle pooled projectiles and removes the object.
 */
using UnityEngine;

public class CT_Entity : MobileEntity {

	public float hiddenOffset = -7f; //offset to hide it
	public float moveSmooth = 1f;

	//move dir storage
	Vector3 _initPos;
	Vector3 _velocity = Vector3.zero;
	float _smoothMinMag = .4f;
	Transform _spriteTransform;
	
	CT_Vfx _vfx;

	bool _once;
	bool _moveState;

	/// <summary>
	/// Toggles the sprite child's CT_Shake together with the rise, so the sprite shakes only while
	/// moving; Start must have found the child first.
	/// </summary>
	public bool moveState
	{
		get { return _moveState; }
		set
		{ 
			_moveState = value;
			_spriteTransform.GetComponent<CT_Shake>().enabled = value;
		}
	}

	public DropTypes drop = DropTypes.Any;

	protected override void Start ()
	{
		base.Start ();

		_initPos = transform.position;
		transform.setY(_initPos.y + hiddenOffset);
		_spriteTransform = transform.FindChild("sprite");
		_vfx = GetComponent<CT_Vfx>();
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
				_velocity = _velocity.normalized * _smoothMinMag;
			}
			transform.position = Vector3.SmoothDamp(transform.position, _initPos, ref _velocity, moveSmooth);
			float magnitude = Vector3.Distance(transform.position, _initPos);
			// Within 0.01 units the tower snaps to its home position and the rise ends, which cuts
			// off SmoothDamp's slow tail.
			if (magnitude < 0.01f)
			{
				transform.position = _initPos;
				moveState = false;

				Timer.CreateTimer(1f, delegate()
				{
					_vfx.StopRise();
				});
				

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
			Destroy(GetComponent<CircleCollider2D>());

			_vfx.StartRise(transform.position + new Vector3(0,-hiddenOffset,0));


            CTSounds.PlaySound(CTSounds.Actions.Rise, transform.position);
		}
	}

    public Entity _playerEntity;
    public override bool HitByAttack(Attack attack, Entity playerEntity)
    {
        CTSounds.PlaySound(CTSounds.Actions.GetHit, transform.position);
        // Kept for CT_Vfx.StartDeath, which turns the death effect toward this entity; the base
        // call gets null in its place.
        _playerEntity = playerEntity;
        return base.HitByAttack(attack, null);
    }

	protected override void Die()
	{
		Vector3 spawnPos = transform.position;
		float pathHeight = LevelInfo.instance.pathData.GetPathHeight(spawnPos);
		spawnPos.y = Mathf.Max(spawnPos.y, pathHeight + 0.5f);

		// Range(0,100) yields 0 to 99 and 0 to 40 pass, so pickups drop 41 times in 100.
		if (UnityEngine.Random.Range(0,100) <= 40)
        {
			PickupSpawner.SpawnPickups(spawnPos, drop);
		}

		_vfx.StartDeath();
		_vfx.StopRise();

		CTSounds.PlaySound(CTSounds.Actions.Destroy, transform.position);

		GetComponent<CT_ProjectileAttack>().DestoryHiddenProjectiles();
		base.Die ();
		Destroy(gameObject);
	}
}
