/*
 * Sets this camera's viewport rect on Awake, using GameCamera.CalculateScreenRect with 16:9
 * values.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAspect : MonoBehaviour {

	private void Awake() {
		camera.rect = GameCamera.CalculateScreenRect(1.7777778f, 1.7777778f);
	}
}
