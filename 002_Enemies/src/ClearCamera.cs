/*
 * Before each culling pass, clears this camera's color and depth buffers to clearColor.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ClearCamera : MonoBehaviour {

	public Color clearColor = Color.black;

	private void OnPreCull() {
		GL.Clear(true, true, clearColor);
	}
}
