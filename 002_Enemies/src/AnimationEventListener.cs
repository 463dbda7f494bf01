/*
 * Forwards animation events to the AnimatorBase set by SetListener, dropping them until one is
 * set, and plays sounds at this object's position.
 */
using UnityEngine;
public class AnimationEventListener : MonoBehaviour {
	AnimatorBase animator;

	public void SetListener(AnimatorBase animator)
	{
		this.animator = animator;
	}
	public void PlayAnimationEvent(string name)
	{
		if(animator != null){
			animator.PlayAnimationEvent(name);
		}
	}
	public void PlaySound(string file)
	{
		SoundPlayer.PlaySound (file, transform.position);
	}
}
