using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stands beside a 2D collider and carries the entity it belongs to. Other scripts register for its
/// trigger and collision events instead of receiving the engine's messages themselves.
/// </summary>
public class ProxyCollider : MonoBehaviour
{
	public enum TriggerEvent { Enter, Stay, Exit }
	public enum CollisionEvent { Enter, Stay, Exit }

	public Entity entity;

	Dictionary<TriggerEvent, System.Action<Collider2D>> triggerHandlers = new Dictionary<TriggerEvent, System.Action<Collider2D>>();
	Dictionary<CollisionEvent, System.Action<Collision2D>> collisionHandlers = new Dictionary<CollisionEvent, System.Action<Collision2D>>();

	Rect boundingRect;

	/// <summary>The collider's world bounds as a rectangle.</summary>
	public Rect bounds
	{
		get
		{
			SetBoundingRect();
			return boundingRect;
		}
	}

	public Vector2 center
	{
		get { return collider2D.bounds.center; }
	}

	/// <summary>Takes the collider's current world bounds as the proxy's rectangle.</summary>
	public void SetBoundingRect()
	{
		Bounds b = collider2D.bounds;
		boundingRect = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
	}

	/// <summary>True while the collider's bounds are inside the main camera's view.</summary>
	public bool isVisible
	{
		get
		{
			Camera cam = Camera.main;
			if (!cam)
				return false;
			Bounds b = collider2D.bounds;
			Vector3 min = cam.WorldToViewportPoint(b.min);
			Vector3 max = cam.WorldToViewportPoint(b.max);
			return max.x >= 0f && min.x <= 1f && max.y >= 0f && min.y <= 1f;
		}
	}

	void Awake()
	{
		// A collider on an entity's body belongs to the nearest entity above it unless one is set.
		if (!entity)
			entity = GetComponentInParent<Entity>();
	}

	public void RegisterForTriggerEvent(TriggerEvent type, System.Action<Collider2D> handler)
	{
		System.Action<Collider2D> current;
		triggerHandlers.TryGetValue(type, out current);
		triggerHandlers[type] = current + handler;
	}

	public void DeregisterForTriggerEvent(TriggerEvent type, System.Action<Collider2D> handler)
	{
		System.Action<Collider2D> current;
		if (triggerHandlers.TryGetValue(type, out current))
			triggerHandlers[type] = current - handler;
	}

	public void RegisterForCollisionEvent(CollisionEvent type, System.Action<Collision2D> handler)
	{
		System.Action<Collision2D> current;
		collisionHandlers.TryGetValue(type, out current);
		collisionHandlers[type] = current + handler;
	}

	void RaiseTrigger(TriggerEvent type, Collider2D other)
	{
		System.Action<Collider2D> handler;
		if (triggerHandlers.TryGetValue(type, out handler) && handler != null)
			handler(other);
	}

	void RaiseCollision(CollisionEvent type, Collision2D collision)
	{
		System.Action<Collision2D> handler;
		if (collisionHandlers.TryGetValue(type, out handler) && handler != null)
			handler(collision);
	}

	void OnTriggerEnter2D(Collider2D other) { RaiseTrigger(TriggerEvent.Enter, other); }
	void OnTriggerStay2D(Collider2D other) { RaiseTrigger(TriggerEvent.Stay, other); }
	void OnTriggerExit2D(Collider2D other) { RaiseTrigger(TriggerEvent.Exit, other); }

	void OnCollisionEnter2D(Collision2D collision) { RaiseCollision(CollisionEvent.Enter, collision); }
	void OnCollisionStay2D(Collision2D collision) { RaiseCollision(CollisionEvent.Stay, collision); }
	void OnCollisionExit2D(Collision2D collision) { RaiseCollision(CollisionEvent.Exit, collision); }
}
