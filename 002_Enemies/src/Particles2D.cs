using UnityEngine;

/// <summary>
/// A 2D particle effect. It emits from its start; one with a duration stops by itself, a looping
/// one (duration 0) when told. Once stopped, the object goes when its last particles have lived
/// out their lifetime.
/// </summary>
public class Particles2D : MonoBehaviour
{
	public float duration = 0f;
	public float particleLifetime = 1f;

	bool emitting = true;
	float time;

	void Update()
	{
		if (!emitting || duration <= 0f)
			return;
		time += Time.deltaTime;
		if (time >= duration)
			StopEmitting();
	}

	public bool IsEmitting()
	{
		return emitting;
	}

	public void StopEmitting()
	{
		if (!emitting)
			return;
		emitting = false;
		Destroy(gameObject, particleLifetime);
	}

	public void SetSortLayerAndOrder(int layer, int order)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.sortingLayerID = layer;
			r.sortingOrder = order;
		}
	}
}
