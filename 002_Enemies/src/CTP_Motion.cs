using UnityEngine;

/// <summary>
/// Using the rigidbody component add force
/// </summary>
public class CTP_Motion : MonoBehaviour
{
	/// <summary>
	/// A single push applied once at Start.
	/// </summary>
	public Vector2 initForce = new Vector2(0f, 2f);
	void Start ()
	{
		rigidbody2D.AddForce(initForce);
	}

	void Update ()
	{
	}
}
