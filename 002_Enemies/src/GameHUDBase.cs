/*
 * Drives the in-game HUD windows: pausing, dialog portraits with voice panning, and the timed
 * level start and end banners. Windows are looked up by string key through the GameUI base, and
 * OnAwake caches the ones later methods use, so it must run before any dialog or banner call.
 * OnPause is registered with PauseManager in Start and is the only place here that opens the pause
 * window, while the banner coroutines raise displayingMessage for as long as a message shows.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class GameHUDBase : GameUI
{
	#region WindowKeys
	protected const string DialogWindow = "DialogWindow";
	protected const string PortraitLeft = "PortraitLeft";
	protected const string PortraitRight = "PortraitRight";
	protected const string TokenInfo = "TokenInfo";
	protected const string PauseWindow = "PauseWindow";
	protected const string PlayerMessagePrompt = "PlayerMessagePrompt";
	protected const string YesNoPrompt = "YesNoPrompt";
	public const string GameOverWindow = "GameOverWindow";
	public const string GoIndicatorWindow = "GoIndicatorWindow";
	#endregion
	
	
	#region HUDObjects
	protected IWindow portraitLeft;
	protected IWindow portraitRight;
	protected IWindow tokenInfo;
	protected IWindow playerMessagePrompt;
	protected IWindow goIndicator;
	protected DialogBubble dialogBubble;
	#endregion
	
	public bool pauseOpen;
	private Timer unpauseTimer;
	
	protected override void OnAwake()
	{
		portraitLeft = GetWindow(PortraitLeft);
		portraitRight = GetWindow(PortraitRight);
		playerMessagePrompt = GetWindow(PlayerMessagePrompt);
		goIndicator = GetWindow(GoIndicatorWindow);
		dialogBubble = gameObject.GetComponentInChildren<DialogBubble>();
	}
	
	protected override void Start()
	{
		base.Start();

		// With the level intro off, the message prompt object is hidden from the start.
		if (!LevelInfo.instance.enableLevelIntro)
			playerMessagePrompt.gameObject.SetActive(false);

		PauseManager.RegisterPauseHandler(OnPause);
	}
	
	protected void CheckDeath()
	{
		OpenWindow(GameOverWindow);
	}
	
	/// <summary>
	/// Opens the pause window only for a full pause while neither the game-over window nor the
	/// yes/no prompt is open; any other mask, or either of those windows being open, hides it
	/// instead.
	/// </summary>
	public void OnPause(ushort entityMask)
	{
		if (entityMask == (ushort)PauseManager.EntityMask.everything
			&& !IsWindowOpen(GameOverWindow) && !IsWindowOpen(YesNoPrompt))
		{
			// This guard stops a repeated full pause from reloading menu sounds and replaying the
			// pause sound.
			if (!IsWindowOpen(PauseWindow))
			{
				SoundPlayer.LoadMenuSounds();
				OpenWindow(PauseWindow);
				SoundPlayer.PlaySound("Menu_Pause");
				activeWindow = GetWindow(PauseWindow);
				MomoInput._suspended = true;
				pauseOpen = true;
			}
		}
		else
		{
			HideWindow(PauseWindow);

			pauseOpen = false;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			// Input is re-enabled 0.01s later, and only if no new pause has opened in between.
			Timer.CreateTimer(.01f, delegate
			{
				if (!pauseOpen)
					MomoInput._suspended = false;
			});
		}
	}
	
	public void PlayDialog(DialogNode dialogNode, int dialogLength, System.Action dialogStart)
	{
		if (!string.IsNullOrEmpty(dialogNode.voiceClip))
		{
			// Pan is -0.8 with only a left portrait, 0.8 with only an intercom, and 0 when both or
			// neither are set.
			float panPos = 0;
			if (dialogNode.Portrait && !dialogNode.Intercom)	panPos = -0.8f;
			else if (dialogNode.Intercom && !dialogNode.Portrait)	panPos = 0.8f;
			SoundPlayer.PlayVoice(dialogNode.voiceClip, panPos);
		}
		
		if (dialogNode.Portrait == null)
			HideWindow(PortraitLeft);
		else 
		{
			if (!IsWindowOpen(PortraitLeft))
				OpenWindow(PortraitLeft);
			portraitLeft.SetValue("Portrait", dialogNode.Portrait);
		}
		if (dialogNode.Intercom == null)
			HideWindow(PortraitRight);
		else
		{
			if (!IsWindowOpen(PortraitRight))
				OpenWindow(PortraitRight);
			portraitRight.SetValue("Portrait", dialogNode.Intercom);
		}
		OpenWindow(DialogWindow);
		dialogBubble.ShowDialog(dialogNode.Text, dialogLength, dialogStart);
	}
	
	public void HideDialog()
	{
		HideWindow(PortraitLeft);
		HideWindow(PortraitRight);
		HideWindow(DialogWindow);
	}

	public void BeginLevel()
	{
		displayingMessage = true;
		StartCoroutine("DoBeginLevel");
	}
	
	/// <summary>
	/// Timeline: level-name key for 1.5s, a 1s gap, the begin key for 1.5s, then displayingMessage
	/// clears once the close animation's length has passed, about 4s plus that animation.
	/// </summary>
	public System.Collections.IEnumerator DoBeginLevel()
	{
		UIPopupWindow levelIntroMessage = playerMessagePrompt as UIPopupWindow;
		levelIntroMessage.OpenWindow();
		levelIntroMessage.SetKey("$s" + Application.loadedLevelName);
		yield return new WaitForSeconds(1.5f);
		levelIntroMessage.CloseWindow();
		yield return new WaitForSeconds(1f);
		levelIntroMessage.OpenWindow();
		levelIntroMessage.SetKey("$BeginLevel1");
		yield return new WaitForSeconds(1.5f);
		levelIntroMessage.CloseWindow();
		Timer.CreateTimer(levelIntroMessage.closeAnim.length, delegate
		{
			displayingMessage = false;
		});
	}

	public void EndLevel()
	{
		StartCoroutine(DoEndLevel());
	}

	/// <summary>
	/// Unlike DoBeginLevel, the key is set before opening, and displayingMessage clears as soon as
	/// closing starts.
	/// </summary>
	public System.Collections.IEnumerator DoEndLevel()
	{
		UIPopupWindow levelIntroMessage = playerMessagePrompt as UIPopupWindow;
		levelIntroMessage.SetKey("$EndLevel");
		levelIntroMessage.OpenWindow();
		displayingMessage = true;
		yield return new WaitForSeconds(1.5f);
		levelIntroMessage.CloseWindow();
		displayingMessage = false;
	}
	
	private void UnpauseCursor()
	{
		if (!pauseOpen)
			MomoInput._suspended = false;
	}
}
