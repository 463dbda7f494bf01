using UnityEngine;

/// <summary>
/// Base of the effect scripts of entities: starts effect prefabs at a place, stops them, flips them
/// and attaches them to an object that they then follow.
/// </summary>
public class VfxHelper : MonoBehaviour
{
	/// <summary>Creates the effect at the position, turned by the given angle about z.</summary>
	public static GameObject StartVfx(GameObject prefab, Vector3 position, float rotation = 0f)
	{
		return Instantiate(prefab, position, Quaternion.Euler(0f, 0f, rotation)) as GameObject;
	}

	/// <summary>A particle effect stops emitting and dies with its last particles; any other effect goes at once.</summary>
	public static void StopVfx(GameObject vfx)
	{
		Particles2D particles = vfx.GetComponent<Particles2D>();
		if (particles)
			particles.StopEmitting();
		else
			Destroy(vfx);
	}

	/// <summary>Mirrors the effect horizontally, or turns it back.</summary>
	public static void SetFlip(GameObject vfx, bool flip = true)
	{
		Vector3 scale = vfx.transform.localScale;
		scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		vfx.transform.localScale = scale;
	}

	/// <summary>Parents the effect to the object at the given offset, so it follows it.</summary>
	public static void Attach(GameObject vfx, GameObject parent, Vector3 offset)
	{
		vfx.transform.parent = parent.transform;
		vfx.transform.localPosition = offset;
	}

	protected virtual void Update()
	{
	}
}
