using UnityEngine;

/// <summary>
/// Fades the screen to the packed colour over Duration seconds, finishing afterwards.
/// </summary>
public class FadeEffect : BaseEvent {
	
	public override void StartEvent ()
	{
		byte r, g, b, a;
		ColorUtil.UnpackInt (Priority, out r, out g, out b, out a);
		// Only the colour channels are used; alpha is 0 when IsConditional is set, otherwise 255.
		ScreenFader.FadeScreen (new Color32 (r, g, b, (byte)(IsConditional ? 0 : 255)), Duration, Finished);
	}
}
