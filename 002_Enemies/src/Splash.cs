/*
 * Shows a fixed list of splash textures in order, each for five seconds. Empty slots are skipped,
 * and movie textures are played together with their audio. An optional sound per slot comes from
 * clipArray. A tap, or Escape, cuts the current splash short. A tap, or running past the last
 * slot, fades to clear and then loads the "Menu" scene. splashIndex always points at the next slot
 * to show, and timeInSplash counts down to it.
 */
using UnityEngine;

public class Splash : GameUI
{
	IWindow splashWindow;
	const string CS_SPLASH_WINDOW = "SplashWindow";
	const string CS_SPLASH_ICON_ELEMENT = "SplashIcon";
	private const float CS_SPLASH_DURATION = 5f;
	private float timeInSplash = CS_SPLASH_DURATION;
	
	public Texture studioSplash, ssaSplash, ssaSplash2, bookSplash;
	
	public string[] clipArray;
	
	private Texture[] splashes;
	int splashIndex;
	private bool playing;
	private AudioSource splashVideoSound;
	
	//-------     MonoBehavior Functions    -------//
	
	protected override void Start ()
	{
		SoundPlayer.LoadMenuSounds();
		ScreenFader.FadeScreen(Color.white, 0.7f);
		base.Start();
		splashes = new Texture[4];
		splashes[0] = studioSplash;
		splashes[1] = ssaSplash;
		// Slot 2 is null, so SetSplash always skips it.
		splashes[2] = null;
		splashes[3] = bookSplash;
		
		// A tap release ends the whole sequence, not just the current splash.
		GameUI.instance.RegisterCallback(HitPhase.up, CloseSplash);
		
		splashWindow = GetWindow(CS_SPLASH_WINDOW);
		
		
		// The visible height is twice the orthographic size, and the width is that times the
		// aspect. For example, a size of 5 at an aspect of 1.6 gives a width of 16.
		float camHeight = GameUI.display.orthographicSize*2f;
		float camWidth = camHeight*GameUI.display.aspect;
		
		UIIcon icon = (UIIcon)splashWindow.GetValue(CS_SPLASH_ICON_ELEMENT);
		// The icon is only scaled up, keeping its shape. A 10x5 icon on a width of 16 becomes
		// 16x8.
		if(icon.width < camWidth)
		{
			float ratio = icon.height/icon.width;
			icon.width = camWidth;
			icon.height = camWidth*ratio;
		}
		
		SetSplash();
		MusicPlayer.PlayMusic((GameObject)null, 0f);
		
		playing = true;
	}
	
	void SetSplash()
	{
		// Past the last slot, any movie textures are stopped before the fade begins.
		if(splashIndex >= splashes.Length)
		{
			//Hacky fix:
			for(int i = 0; i < splashes.Length; i++)
			{
				if(splashes[i] is MovieTexture)
					(splashes[i] as MovieTexture).Stop();
			}
			
			CloseSplash();
			return;
		}

		if(splashVideoSound && splashVideoSound.isPlaying)
		{
			splashVideoSound.Stop();
		}
		if(splashes[splashIndex] != null)
			splashWindow.SetValue("SplashIcon", splashes[splashIndex]);
		else
		{
			// A null slot recurses to the next index, so runs of empty slots are skipped within
			// the same call.
			splashIndex += 1;
			SetSplash();
			return;
		}
		
		if(splashes[splashIndex] is MovieTexture)
		{
			GameObject icon = ((UIIcon)splashWindow.GetValue(CS_SPLASH_ICON_ELEMENT)).gameObject;	
			AudioSource source = icon.GetComponent<AudioSource>();
			
			if(source == null)
				source = icon.AddComponent<AudioSource>();
			
			source.clip = (splashes[splashIndex] as MovieTexture).audioClip;
			source.audio.volume = SoundPlayer.Volume;
			
			(splashes[splashIndex] as MovieTexture).Stop();
			(splashes[splashIndex] as MovieTexture).Play();
			
			source.Play();
		}
		
		// clipArray may be shorter than the slot list. Missing or empty entries play no sound.
		if(clipArray.Length > splashIndex && !string.IsNullOrEmpty(clipArray[splashIndex]))
			SoundPlayer.PlaySound(clipArray[splashIndex], out splashVideoSound, false);
		
		splashIndex += 1;
	}
	
	private void CloseSplash(Vector2 pos)
	{
		CloseSplash();
		
	}
	
	private void CloseSplash()
	{
		// Unregistering stops further taps from starting the fade again.
		GameUI.instance.UnregisterCallback(HitPhase.up, CloseSplash);
		playing = false;
		Color c = Color.white;
		c.a = 0f;
		ScreenFader.FadeScreen(c, 2f, ()=>{Application.LoadLevel("Menu");});
	}
	
	protected override void Update()
	{
		// GameUI's pass reads the mouse and calls the tap callback that Start registered.
		base.Update();
		//Skip Splash
		if(playing && Input.GetKeyDown(KeyCode.Escape))
			timeInSplash = 0;
		
		// Overshoot carries into the next countdown, because += adds the full duration to a value
		// at or below zero.
		timeInSplash = timeInSplash - Time.deltaTime;
		
		if( timeInSplash <= 0f )
		{
			timeInSplash += CS_SPLASH_DURATION;
			SetSplash();
		}
	}
}
