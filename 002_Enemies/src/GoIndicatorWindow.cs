/*
 * Shows the animated go indicator, either through the static current instance or automatically
 * when Momoko idles; it starts hidden, and either enable flag blocks it.
 */
using UnityEngine;
using System.Collections;

public class GoIndicatorWindow : UIWindow 
{
	public static GoIndicatorWindow current;
	private PlayerController player;
	private bool isActive;
	
	public bool enableIndicator = true;
	public bool neverEnable;
	
	protected override void OnAwake()
	{
		base.OnAwake();
		current = this;
		Deactivate();
	}

	protected override void OnStart ()
	{
		base.OnStart();
		player = PlayerSpawner.Momoko;
	}

	protected override void OnUpdate()
	{
		if (!enableIndicator || neverEnable || PauseManager.IsPaused(PauseManager.EntityMask.everything))
			return;
		
		base.OnUpdate();

		// Fires when the rounded-up idle time is a multiple of 15, e.g. 14.2 rounds up to 15;
		// isActive stops it restarting every frame while it is shown.
		if (player._playerState == PlayerState.Idle && player.idleTimer > 0 && 
			Mathf.CeilToInt(player.idleTimer) % 15 == 0 && !isActive) 
		{
			Activate(3);
		}
	}
	
	public void Activate(int flashes = 0)
	{
		if (!enableIndicator || neverEnable)
			return;
		
		isActive = true;
		SoundPlayer.PlaySound("HUD_Go");
		anim.SetBool("active", true);

		if (flashes > 0)
		{
			StopAllCoroutines();
			StartCoroutine("RunFlashes", flashes);
		}
	}
	
	/// <summary>
	/// The flash count is spent as seconds of deltaTime, so 3 keeps the indicator active for about
	/// 3 seconds before it hides.
	/// </summary>
	public IEnumerator RunFlashes(int flashes)
	{
		float flashesTotal = flashes;
		
		while (flashesTotal > 0)
		{
			flashesTotal -= Time.deltaTime;
			yield return null;
		}
		
		Deactivate();
	} 
	
	public void Deactivate()
	{
		anim.SetBool("active", false);
		isActive = false;
	}
}
