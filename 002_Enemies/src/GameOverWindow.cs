/*
 * Runs the continue countdown shown after death: opening resets it to 10 seconds, and it starts
 * ticking one second later. Pressing pause or jump with credits left spends a credit, gives
 * control back and closes the window; reaching zero starts the DoGameOver sequence, which ends in
 * the menu scene. The countdown is frozen whenever insertTokens is true, which covers the first
 * second, a continue and game over.
 */
using UnityEngine;
using System.Collections;

public class GameOverWindow : UIWindow
{
	private int countdown = 10;
	
	public float fadeOutTime = 3.0f;
	public float gameOverTime = 12.0f;
	
	public UITextField tokenText;
	public TextMesh countdownText;
	public GameObject gameOverText;
	
	private int lastCountdown;
	
	private bool fadedOut;
	private bool insertTokens = true;
	
	private const float COUNTDOWN_TIME = 10f;
	private float countdownTimer = COUNTDOWN_TIME;
	
	private TextMesh[] textMeshes;
	
	private int currentTokens
	{ get { return GameInfo.creditCount; } }
	
	protected override void OnStart()
	{
		base.OnStart();
		PlayerSpawner.RegisterForEvent(Players.Any, PlayerMessages.TokensChanged, ResetTime);
	}
	
	/// <summary>
	/// Runs on each token change; when there are credits and tokens have been added, a running
	/// countdown with at most 8 credits restarts at 10 seconds.
	/// </summary>
	private void ResetTime()
	{
		if (currentTokens <= 0 || GameInfo.numTokensAdded <= 0)
			return;

		if (GameInfo.creditCount <= 8 && !fadedOut && !insertTokens && countdown > 0)
		{
			countdownTimer = COUNTDOWN_TIME;
			insertTokens = false;
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();
		countdownTimer = COUNTDOWN_TIME;
		countdownText.text = ((int)countdownTimer).ToString();
		Timer.CreateTimer(1, delegate
						{
							insertTokens = false;
						});

		if (currentTokens > 0 && tokenText.localizationKey == "$InsertToken")
		{
			tokenText.localizationKey = "$PressStartToContinue";
			tokenText.Refresh();
		}
		else if (currentTokens == 0 && tokenText.localizationKey == "$PressStartToContinue")
		{
			tokenText.localizationKey = "$InsertToken";
			tokenText.Refresh();
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if (!insertTokens)
		{
			// Truncation shows 9 for every value from 9.99 down to 9.0, so the tick sound plays
			// once each time the whole-second value changes.
			countdownTimer = Mathf.Clamp(countdownTimer - Time.deltaTime, 0, 30);
			countdown = (int)countdownTimer;
			countdownText.text = countdown.ToString();
			if ((int)countdownTimer != lastCountdown)
				SoundPlayer.PlaySound("Countdown_Tick");
			
			lastCountdown = (int)countdownTimer;
			
			// Check if gameover
			if (countdown == 0 && !fadedOut)
			{
				insertTokens = true;
				fadedOut = true;
				this.animation.Play("closeAnim");
				StartCoroutine("DoGameOver");
			}
		}
		
		if (currentTokens > 0 && tokenText.localizationKey == "$InsertToken")
		{
			tokenText.localizationKey = "$PressStartToContinue";
			tokenText.Refresh();
		}

		// Continue needs a credit and a running countdown above zero, so presses during the first
		// second or after game over are ignored.
		if ( (cInput.GetButtonUp("Pause1") || cInput.GetButtonUp("Pause2")
			|| cInput.GetButtonUp("Jump1") || cInput.GetButtonUp("Jump2"))
			&& currentTokens > 0 && !fadedOut && !insertTokens && countdown > 0)
		{
			SoundPlayer.PlaySound("Countdown_PressStart");
			GameInfo.UseCredit();
			TokenCounter.instance.CheckTokens();
			
			insertTokens = true;
			
			MomoInput._suspended = false;
			PlayerSpawner.Momoko.SetControl(true);
			if (PlayerSpawner.MomoMom)
				PlayerSpawner.MomoMom.SetControl(true);
			
			CloseWindow();
		}
	}

	protected void GameOver()
	{
		Object.Destroy(UIController.current.gameObject);
		GameInfo.SetCurrentMode(0);
		
		PauseManager.UnpauseAll();
		Application.LoadLevel("Menu");
	}
	
	protected System.Collections.IEnumerator DoGameOver()
	{
		// timeCount accumulates across all three loops, so each bound is measured from the start:
		// with defaults the countdown hides at 2s, the game-over text shows at 5s, and the final
		// fade starts at 14s.
		float timeCount = 0;
		
		MusicPlayer.GetMusic().FadeOut(fadeOutTime, true);
		tokenText.gameObject.SetActive(false);
		
		while (timeCount < 2f)
		{
			timeCount += Time.deltaTime;
			yield return null;
		}
		
		countdownText.gameObject.SetActive(false);
		
		ScreenFader.AdvancedFade(Color.clear, Color.black, fadeOutTime, null, 0, 100);
		while (timeCount < fadeOutTime + 2f)
		{
			timeCount += Time.deltaTime;
			yield return null;
		}
		SoundPlayer.PlaySound("m_game_over");
		gameOverText.SetActive(true);

		while (timeCount < gameOverTime + 2f)
		{
			timeCount += Time.deltaTime;
			yield return null;
		}
		Color color = Color.black;
		color.a = 0;
		ScreenFader.FadeScreen(color, 1.0f, GameOver);
	}
}
