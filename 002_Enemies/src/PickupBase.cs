using UnityEngine;
using System.Collections;

// Generic superclass for anything the player might pick up in the game as they travel to and fro.

[RequireComponent(typeof(Rigidbody2D))]
public class PickupBase : MonoBehaviour 
{
	/// <summary>
	/// lerpVal rises 7 per second, so the flight to the player takes about 0.14 s.
	/// </summary>
	private const float cMOVEMENT_SPEED = 7f;
	
	private const string cPLAYER_COLLIDER_TAG  = "PlayerBase";
	private const string cWONDER_COLLIDER_TAG  = "Player";

	/// <summary>
	/// Always false, so the off-screen check in FixedUpdate never runs.
	/// </summary>
	public bool DEBUGDROPS { get { return false; }}

	public const float PICKUP_TIMEOUT 			= 6f;
	
	protected CircleCollider2D mCollider; // protected to allow for customization and/or removal of this collider from something that needs to overload this behavior, i.e a gem in a treasure chest

	public GameObject pickupEffects;

	public string 				pickupSound;

	public string 				pickupName = string.Empty;
	
	public float				riseSpeed 	= 0.5f;
	public float 				rarity = 1;

	protected bool pickupEnabled = true;

	public DropTypes dropType;

	// for prefabs that wish to disable the timeout behavior
	public bool timeout = true; //timed life uses fade
	
	// Set up target componenets, variables
	// Start screws up the rigidbody2D. 
	protected virtual void Awake()
	{
		// The collider is optional; subclasses may remove it.
		mCollider = gameObject.GetComponent<CircleCollider2D>(); // use default
		if (mCollider) mCollider.isTrigger = true;
		
		rigidbody2D.gravityScale = 0f;
		rigidbody2D.velocity = Vector2.up * riseSpeed;

		// Pickups start uncollectable; base Start enables them after 0.5 s.
		pickupEnabled = false;
	}
	
	/// <summary>
	/// A subclass that skips base.Start is never enabled by the timer and never times out.
	/// </summary>
	protected virtual void Start()
	{
		// delay activation so newly instantiated prefabs settle before they can be picked up
		Timer.CreateTimer(.5f, () => pickupEnabled = true);

		if (timeout) StartCoroutine(Timeout());
	}
		
	protected virtual void FixedUpdate()
	{
		if (DEBUGDROPS)
		{
			// Check if we're off screen, and destroy
			Vector2 pos = (Vector2)transform.position + mCollider.center - Vector2.one * mCollider.radius; // (bottomLeft), move to centered pixel
			Rect collisionRect = new Rect(pos.x, pos.y, mCollider.radius * 2f, mCollider.radius * 2f);
			
			if (!GameCamera.instance.GetScreenRect().Overlaps(collisionRect))
				Object.Destroy(gameObject);
		}
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (!pickupEnabled) return;

		// Either tag counts, but the ProxyCollider's entity must be a PlayerController.
		if ((other.CompareTag(cPLAYER_COLLIDER_TAG) || other.CompareTag(cWONDER_COLLIDER_TAG)))
		{
			ProxyCollider pc = other.GetComponent<ProxyCollider>();
			if (pc && pc.entity && pc.entity as PlayerController)
			{
				PickedUp(pc.entity as PlayerController); // player has collided with us, transfer us!
			}
		}
	}
	
	// Default transfer 
	// Beware children,, this may not last...
	protected virtual void PickedUp(PlayerController player)
	{
		if (!string.IsNullOrEmpty(pickupName))
			GoogleAnalytics.LogEvent(GoogleAnalytics.AnalyticsCategories.Misc, "Pickup Collected", pickupName);

		SoundPlayer.PlaySound(pickupSound, this.transform.position);

		// Clearing this together with the colliders stops a second trigger from collecting the
		// pickup twice.
		pickupEnabled = false;

		// Fade out, in child class
		Collider2D[] cols = gameObject.GetComponentsInChildren<Collider2D>();
		for (int i = 0; i < cols.Length; ++i)
			cols[i].enabled = false;

		StartCoroutine(TransferToPlayer(player));
		
	}

	// Fade it out for non powerups
	private IEnumerator Timeout()
	{
		// 6 s of life that counts only while pickups are unpaused. The pickup blinks in the last
		// 2.4 s, on a 0.3 s cycle, then on a 0.2 s cycle under 1 s.
		float timeline = PICKUP_TIMEOUT;
		MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
		while (timeline >= 0f)	
		{
			if (PauseManager.IsPaused(PauseManager.EntityMask.Pickups)) { yield return null; continue; }
			timeline -= Time.deltaTime;
			if (renderer && timeline < 2.4f)
			{
				if (timeline < 1)
					renderer.enabled = (timeline % .2f > .1f);
				else
					renderer.enabled = (timeline % .3f < .1f);
			}
			yield return null;
		}
		Object.Destroy(this.gameObject);
	}

	// Move it to the player
	private IEnumerator TransferToPlayer(PlayerController player)
	{
		Vector3 startPos = this.transform.position;
		float lerpVal = 0f;

		Renderer r = GetComponentInChildren<Renderer>();
		if (r)
			r.sortingOrder = 0;

		while (lerpVal < 1f)
		{
			if (PauseManager.IsPaused(PauseManager.EntityMask.Pickups)) { yield return null; continue; }
			lerpVal += Time.deltaTime * cMOVEMENT_SPEED;
			// The target is read every frame, so the pickup follows a moving player.
			this.transform.position = Vector3.Lerp(startPos, player.baseCollider.center, lerpVal);
			yield return null;
		}

		// Destroy is deferred to the end of the frame, so the effect code below still runs.
		Object.Destroy(this.gameObject);

		// show the defaults
		if (pickupEffects)
		{
			int destIdx = -1;
			// Three slots are shared by all pickups; when every slot holds a live effect, no
			// effect is shown.
			for (int i = 0; i < cEffectsPool.Length; ++i)
				if (cEffectsPool[i] == null)
				{
					destIdx = i;
					break;
				}
			if (destIdx >= 0)
			{
				cEffectsPool[destIdx] = Instantiate(pickupEffects, player.baseCollider.center, Quaternion.identity) as GameObject;
				cEffectsPool[destIdx].transform.parent = player.transform;
				cEffectsPool[destIdx].AddComponent<TimedLife>().lifeTime = .5f;
			}
		}
	}

	private static GameObject[] cEffectsPool = new GameObject[3];
}
