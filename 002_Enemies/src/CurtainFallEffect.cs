/*
 * Runs the curtain fall at Value over Duration; IsConditional first replaces Value with the camera
 * position raised by half baseCameraHeight.
 */
using UnityEngine;

public class CurtainFallEffect : BaseEvent {
	
	public override void StartEvent ()
	{
		if (IsConditional) {
			Vector2 pos = GameCamera.instance.transform.position;
			pos.y += (GameCamera.instance.baseCameraHeight / 2);
			Value = pos;
		}
		ScreenFader.RunCurtainFall (Value, Duration, Finished);
	}
}
