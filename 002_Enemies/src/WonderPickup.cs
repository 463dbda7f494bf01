using UnityEngine;

// pickup to increase the players energy level
public class WonderPickup : PickupBase
{
	private const float cWONDER_FORCE = 500f;
	public int energyAmt;

	protected override void Awake()
	{
		mCollider = gameObject.GetComponent<CircleCollider2D>(); // use default
		// Unlike the base, this assumes a CircleCollider2D exists.
		mCollider.isTrigger = true;

		PolygonCollider2D pc = gameObject.GetComponentInChildren<PolygonCollider2D>();
		// turn off the gem's collider, to avoid too many collider issues once this pickup is picked up by the player
		// who is bound to collide with these dropped gems...
		if (pc) pc.enabled = false;

		// A gravity gem stays uncollectable until the base Start timer. A gem without gravity is
		// collectable immediately.
		if (rigidbody2D.gravityScale > 0)
		{
			pickupEnabled = false;
		}

		// Random sideways push of up to ±500 × riseSpeed.
		rigidbody2D.AddForce(Vector2.right * Random.Range(-cWONDER_FORCE * riseSpeed, cWONDER_FORCE * riseSpeed));
	}

	protected override void Start()
	{
		// Without gravity the base Start is skipped, so the gem never times out.
		if (rigidbody2D.gravityScale > 0)
			base.Start();
	}

	protected override void PickedUp(PlayerController player)
	{
		player.Energize(energyAmt);

		base.PickedUp(player);
	}
}
