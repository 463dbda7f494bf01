using UnityEngine;

/// <summary>
/// Fades the screen to the packed colour over musicLoop seconds, finishing afterwards.
/// </summary>
public class FadeEffect : BaseEvent {
	
	public override void StartEvent ()
	{
		byte r, g, b, a;
		ColorUtil.UnpackInt (ValueInt, out r, out g, out b, out a);
		// Only the colour channels are used; alpha is 0 when valueLoop is set, otherwise 255.
		ScreenFader.FadeScreen (new Color32 (r, g, b, (byte)(valueLoop ? 0 : 255)), musicLoop, Finished);
	}
}
