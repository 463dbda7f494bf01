/*
 * On Start, picks this camera's replacement shader from the quality level: lowQuality for Low, and
 * highQuality for every other level.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ShaderQuality : MonoBehaviour {

	public Shader highQuality;
	public Shader lowQuality;

	private void Start() {
		QualityManager.QualityLevel currLevel = QualityManager.levelOfDetail;
		switch(currLevel) {
		case QualityManager.QualityLevel.Low:
			camera.SetReplacementShader(lowQuality, string.Empty);
			break;
		default:
			camera.SetReplacementShader(highQuality, string.Empty);
			break;
		}
	}
}
