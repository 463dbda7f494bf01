using UnityEngine;


// Just spins an object around
public class SpinObject : MonoBehaviour {

	/// <summary>
	/// Degrees per frame, passed straight to Rotate.
	/// </summary>
	public float X, Y, Z;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (PauseManager.IsPaused(PauseManager.EntityMask.Pickups)) return;

		// With a renderer, the object spins only while it is visible.
		if (renderer)
		{
			if (renderer.isVisible)
			{
				transform.Rotate(X, Y, Z);
			}
		}
		else
			transform.Rotate(X, Y, Z);
	}
}
