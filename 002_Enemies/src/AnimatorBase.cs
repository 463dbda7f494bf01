/*
 * Wraps a Unity Animator and a SpriteRenderer for an entity. Awake finds both in the object's
 * children, captures the sprite's starting color and links any AnimationEventListener on the
 * animator's object back to this component. Parameter setters pass values to the Animator only
 * while it is enabled, and the pause handler registered in Start toggles that flag, so calls made
 * during a matching pause are dropped. Once set, a flash is advanced each Update and overrides the
 * sprite color until StopFlash restores the captured color.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Wrapper for Unity Animation.
 */
[RequireComponent(typeof(SpriteRenderer))]
public class AnimatorBase : MonoBehaviour, IAnimator
{
	private const float 	FLASH_SPEED = 7f;

	public Animator			_animator;
	public Dictionary<string, System.Action> animationEvents;
	public SpriteRenderer	sprite;
	public AnimatorCullingMode	cullMode = AnimatorCullingMode.CullUpdateTransforms;

	private Color			defaultColor;
	public bool 			acceptShadows;

	private ushort			pauseMask;

	private Flash 			flash;

	private class Flash
	{
		private Color 			flashColor;
		private Color 			originalColor;
		public float 			speed;
		public float 			time;

		public Flash(Color flashColor, Color originalColor, float speed)
		{
			this.flashColor = flashColor;
			this.originalColor = originalColor;
			this.speed = speed;
		}

		public Color color {
			get {
				// Color.Lerp clamps its factor to 0..1, so the color stays at the original during
				// the negative half of each sine period. For example, speed 7 gives a period of
				// about 0.9 s, and for half of it the color pulses toward flashColor.
				return Color.Lerp(originalColor, flashColor, Mathf.Sin(time));
			}
		}
	}

	public Animator animator {
		get{ return _animator; }
	}

	public void SetFlash(Color flashColor, float speed)
	{
		flash = new Flash(flashColor, defaultColor, speed);
	}

	public void StopFlash()
	{
		flash = null;
		if (sprite)
		{
			sprite.color = defaultColor;
		}

	}

	public bool IsFlashing()
	{
		return flash != null;
	}

	protected virtual void Awake()
	{
		if (!sprite)
		{
			sprite = gameObject.GetComponentInChildren<SpriteRenderer>();
		}

		if (!_animator)
		{
			_animator = gameObject.GetComponentInChildren<Animator>();
		}

		if (_animator)
		{
			_animator.cullingMode = cullMode;
		}

		animationEvents = new Dictionary<string, System.Action>();

		if (animator)
		{
			AnimationEventListener animationEventListener = animator.GetComponent<AnimationEventListener>();
			if (animationEventListener)
			{
				animationEventListener.SetListener(this);
			}
		}

		// This color is captured only once. SetFlash, StopFlash and GetSpriteColor all use it, so
		// later SetBaseColor calls do not change it.
		if (sprite)
			defaultColor = sprite.color;

		SetPauseMask (PauseManager.EntityMask.Animations);
	}

	protected virtual void Start()
	{
		PauseManager.RegisterPauseHandler(OnPause);
	}

	private void OnDestroy()
	{
		PauseManager.UnregisterPauseHandler(OnPause);
	}

	private void OnPause(ushort mask)
	{
		// If the broadcast mask shares any bit with this component's mask, the animator is
		// disabled. A mask that shares no bits, such as zero, re-enables it.
		if ((mask & pauseMask) > 0  && _animator)
		{
			if (_animator)
				_animator.enabled = false;
		} 
		else if (_animator)
		{
			_animator.enabled = true;
		}
	}
	

	public void SetPauseMask(PauseManager.EntityMask mask)
	{
		pauseMask = (ushort)mask;
	}

	protected virtual void Update()
	{
		if (flash != null)
		{
			flash.time += Time.deltaTime * flash.speed;
			sprite.color = flash.color;
		}
	}

	private void SoundEvent(string soundName)
	{
		SoundPlayer.PlaySound (soundName, transform.position);
	}

	public void SetTrigger(string name)
	{
		if(animator.enabled)
		{
			animator.SetTrigger (name);
		}
	}

	public void ResetTrigger(string name)
	{
		if(animator.enabled)
		{
			animator.ResetTrigger(name);
		}
	}
	
	public void SetFloat(string paramName, float val)
	{
		if(animator.enabled)
		{
			animator.SetFloat (paramName, val);
		}
	}

	public void SetInt(string paramName, int val)
	{
		if(animator.enabled)
		{
			_animator.SetInteger (paramName, val);
		}
	}

	public void SetBool(string paramName, bool val)
	{
		if(animator.enabled)
		{
			_animator.SetBool (paramName, val);
		}
	}

	public void SetState(string stateName)
	{
		if(animator.enabled)
		{
			_animator.Play (stateName);
		}
	}
	
	public void SetController(RuntimeAnimatorController newController)
	{
		_animator.runtimeAnimatorController = newController;
	}

	public float GetCurrentAnimationLength()
	{
		return _animator.GetCurrentAnimatorStateInfo (0 /*layerIndex*/).length;
	}

	public Color GetSpriteColor()
	{
		return defaultColor;
	}
	
	public void SetBaseColor(Color inColor)
	{
		if (sprite)
			sprite.color = inColor;
	}

	public void RegisterForAnimationEvent(string name, System.Action action)
	{
		// Repeated registrations under one name combine into a single multicast delegate.
		if(animationEvents.ContainsKey(name))
		{
			animationEvents[name] += action;
		}
		else
		{
			animationEvents.Add(name, action);
		}
	}
	
	public void DeregisterForAnimationEvent(string name, System.Action action)
	{
		if(animationEvents.ContainsKey(name))
		{
			// Removing the last handler leaves the key mapped to null, which PlayAnimationEvent
			// checks for.
			animationEvents[name] -= action;
		}
	}

	public void PlayAnimationEvent(string name)
	{
		if(animationEvents.ContainsKey(name) && animationEvents[name] != null)
		{
			animationEvents[name]();
		}
	}
}
