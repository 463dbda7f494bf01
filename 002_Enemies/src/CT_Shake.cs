using UnityEngine;

/// <summary>
/// Simple shake script, adds a random offset in a circle per frame
/// </summary>
public class CT_Shake : MonoBehaviour
{
	public float shakeLimit = 0.08f;
	public float decayTime = 1f;

	Vector3 _initPos;

	void Start()
	{
		_initPos = transform.localPosition;
		// Start disables it, so it shakes only when another script turns it on.
		enabled = false;
	}

	void Update()
	{
        if (PauseManager.IsPaused(PauseManager.EntityMask.Pickups))
		{
			return;
		}

		if (enabled)
		{
			shakeLimit = Mathf.Lerp (shakeLimit, 0, decayTime * Time.deltaTime);
			transform.localPosition = _initPos + (Vector3)(Random.insideUnitCircle * shakeLimit);
		}
	}

	void OnDisable()
	{
		// Puts the sprite back at its rest position when the shake stops.
		transform.localPosition = _initPos;
	}
}
