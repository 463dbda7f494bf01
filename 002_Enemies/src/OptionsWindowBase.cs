/*
 * An options window for screen resolution, fullscreen, music volume and sound volume. OnAwake
 * finds the widgets by name and copies Screen.resolutions into supportedResolutions. The
 * resolution slider's 0..1 value maps onto an index in that list, and the chosen size is held in
 * SetResolution until ApplyGraphics pushes it to the screen. That happens when the Apply button is
 * released (its listener is added in OnOpen and cleared in OnClose), or on resume in fullscreen.
 * Volume changes go straight to the players and are saved each time. OnClose writes the saves to
 * disk.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class OptionsWindowBase : UIWindow
{
	//-------     Variables    -------//
	
	protected UITextField resolutionDisplay;
	protected UIScrollbar soundVolumeScroller, musicVolumeScroller, resolutionScroller;
	protected UICheckBox  useFullScreenButton;
	
	/// <summary>
	/// These are the navigation targets that SetPCMenuMap and SetMobileAndConsoleMenuMap link
	/// together.
	/// </summary>
	protected IButton resolutionSliderButton, musicSliderButton, soundSliderButton, applyButton, backButton;
	
	// Screen
	protected Resolution[] supportedResolutions;
	
	/// <summary>
	/// This is the pending screen size. It starts as a default struct with width and height of 0,
	/// which ApplyGraphics treats as nothing chosen.
	/// </summary>
	protected Resolution SetResolution;
	protected bool SetFullScreen;
	
	//-------     Properties    -------//
	
	protected Resolution supportedResolution { get { return GetCurrentResolution(); } }
	/// <summary>
	/// This is the last valid index, and it is the divisor that turns an index into a slider ratio.
	/// </summary>
	protected int resolutionMax{ get{ return supportedResolutions.Length-1; } }
	protected int resolutionIndex{ get{ return GetResolutionIndex(supportedResolution); } }
	/// <summary>
	/// For example, with 5 supported sizes and the screen at index 2, the ratio is 2 / 4 = 0.5.
	/// </summary>
	protected float resolutionRatio{ get{ return GetResolutionRatio(supportedResolution); } }
	protected int SetResolutionIndex { get { return GetResolutionIndex(SetResolution); } }
	protected float SetRatio { get { return GetResolutionRatio(SetResolution); } }
	
	
	//-------     MonoBehaviors    -------//

	protected override void OnAwake () 
	{
		base.OnAwake ();
		
		// An as cast gives null if the named element is of another type, and later calls on that
		// field would then throw.
		resolutionSliderButton = base.GetButton("ResolutionSliderButton") as IButton;
		useFullScreenButton = base.GetButton("UseFullScreenButton") as UICheckBox;
		resolutionScroller = base.GetValue("ResolutionScroller") as UIScrollbar;
		resolutionDisplay = base.GetValue("ResolutionDisplay") as UITextField;
		
		// Clone gives this window its own array. It must run before the next line, because
		// resolutionRatio searches supportedResolutions.
		supportedResolutions  = (Resolution[])Screen.resolutions.Clone();
		resolutionScroller.SetValue( resolutionRatio );
		
		applyButton = base.GetButton("ApplyButton") as IButton;
		backButton = base.GetButton("BackButton") as IButton;
		
		musicSliderButton = base.GetButton("MusicSliderButton") as IButton;
		soundSliderButton = base.GetButton("SoundSliderButton") as IButton;
		musicVolumeScroller = base.GetValue("MusicVolumeScroller") as UIScrollbar;
		soundVolumeScroller = base.GetValue("SoundVolumeScroller") as UIScrollbar;
		// These set the starting slider positions. OnOpen sets them again, so values changed while
		// the window was closed still show.
		musicVolumeScroller.SetValue( MusicPlayer.volume );
		soundVolumeScroller.SetValue( SoundPlayer.volume );
	}
	
	public override void OnOpen ()
	{
		base.OnOpen ();
		// SetPCMenuMap also moves the resolution slider to the current screen size.
		SetPCMenuMap();
		
		soundVolumeScroller.SetValue( SoundPlayer.volume );
		musicVolumeScroller.SetValue( MusicPlayer.volume );
		// Because this listener is added on every open and cleared in OnClose, each open and close
		// pair leaves no duplicate listener behind.
		AddButtonListener( "ApplyButton", ApplyGraphics, HitPhase.up );
	}
	
	public virtual void SetPCMenuMap()
	{
		// Across these six calls, the third argument forms a loop of Back, Apply, Full Screen,
		// Resolution, Music, Sound and back to Back. The fourth argument runs the same loop in
		// reverse.
		backButton.map.SetButtonMap(null, null, applyButton, soundSliderButton);
		
		useFullScreenButton.buttonMap.SetButtonMap(backButton      , null, resolutionSliderButton, applyButton);
		applyButton        .map.SetButtonMap(backButton      , null, useFullScreenButton, backButton);
		resolutionSliderButton.map.SetButtonMap(null         , null, musicSliderButton, useFullScreenButton);
		musicSliderButton.map.SetButtonMap(null              , null, soundSliderButton, resolutionSliderButton);
		soundSliderButton .map.SetButtonMap(null             , null, backButton, musicSliderButton);
		
		resolutionScroller.SetValue( resolutionRatio );
	}
	
	public virtual void SetMobileAndConsoleMenuMap()
	{
		// Only Back, Music and Sound are linked here, in a three-button loop. The Apply, Full
		// Screen and Resolution maps are left as they were.
		backButton.map.SetButtonMap(null, null, applyButton, soundSliderButton);
		
		musicSliderButton.map.SetButtonMap(null, null, soundSliderButton, backButton);
		soundSliderButton.map.SetButtonMap(null, null, backButton, musicSliderButton);
	}
	
	public override void PostOpen()
	{
		// Reads the live fullscreen state and screen size when the window opens, so the checkbox and
		// the size to apply reflect reality rather than the last choice made.
		SetFullScreen = Screen.fullScreen;
		SetResolution = supportedResolution;
		useFullScreenButton.SetToggle( SetFullScreen );
		// This is the same value the next lines would get from resolutionRatio.
		float sliderValue = GetResolutionRatio( supportedResolution );
		resolutionScroller.SetValue( sliderValue );
	}
	
	/// <summary>
	/// Called when the application is paused or resumed.
	/// </summary>
	/// <param name="paused">If set to <c>true</c> the application is paused.</param>
	void OnApplicationPause(bool paused)
	{
		// On resume in fullscreen, the code looks for a listed size that matches the live screen,
		// adopts it and applies it. If no entry matches, nothing changes. SetResolution then
		// equals the screen size, so ApplyGraphics only acts if the checkbox differs from
		// Screen.fullScreen.
		if(!paused)
		{
			if(Screen.fullScreen)
			{
				if(SetResolution.width != Screen.width || SetResolution.height != Screen.height)
				{
					for(int i = 0; i < supportedResolutions.Length; i++)
					{
						if(supportedResolutions[i].width == Screen.width && supportedResolutions[i].height == Screen.height)
						{
							SetResolution = supportedResolutions[i];
							ApplyGraphics();
							break;
						}
					}
				}
			}
		}
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// The label follows the slider every frame, but the pending size only changes while the
		// slider is dragged or moved by pad input.
		int index = GetIndexfromScrollerValue( (float)resolutionScroller.GetValue() );
		resolutionDisplay.localizationKey = GetResolutionString(index);
		resolutionDisplay.Refresh();
			
		if(resolutionScroller.IsDragging)
		{
			int setIndex = GetIndexfromScrollerValue( (float)resolutionScroller.GetValue() );
			SetResolution = supportedResolutions[ setIndex ];
		}
			
		// Held Left or Right moves the slider 0.005 per frame, about 0.3 per second at 60 fps.
		// With no button held, the stick axis is scaled by 0.01.
		if(resolutionSliderButton.InState( ButtonStates.Selected ))
		{
			if(cInput.GetButton("Left1") || cInput.GetButton("Left2"))
			{
				AddResolutionVal(-0.005f);
			}
			else if(cInput.GetButton("Right1") || cInput.GetButton("Right2"))
			{
				AddResolutionVal(0.005f);	
			}
			else
			{
				AddResolutionVal(cInput.GetAxis("LS_Horizontal1") * 0.01f);
			}
		}
		
		if(musicVolumeScroller.IsDragging)
		{
			// While dragging, the volume is applied to the live track and saved every frame. The
			// write to disk waits for OnClose.
			MusicPlayer.volume = (float)musicVolumeScroller.GetValue();
			if( MusicPlayer.GetMusic() != null ) MusicPlayer.GetMusic().SetVolume( MusicPlayer.volume );
			SaveManager.Save("MusicVolume", MusicPlayer.volume);
		}
		
		if(soundVolumeScroller.IsDragging)
		{
			SoundPlayer.volume = (float)soundVolumeScroller.GetValue();
			SaveManager.Save("SoundVolume", SoundPlayer.volume);
		}
		
		if(musicSliderButton.InState( ButtonStates.Selected ))
		{
			if(cInput.GetButton("Left1") || cInput.GetButton("Left2"))
			{
				AddMusicVol(-0.005f);
			}
			else if(cInput.GetButton("Right1") || cInput.GetButton("Right2"))
			{
				AddMusicVol(0.005f);	
			}
			else
			{
				AddMusicVol(cInput.GetAxis("LS_Horizontal1") * 0.01f);
			}
		}
		
		if(soundSliderButton.InState( ButtonStates.Selected ))
		{
			if(cInput.GetButton("Left1") || cInput.GetButton("Left2"))
			{
				AddSoundVol(-0.005f);
			}
			else if(cInput.GetButton("Right1") || cInput.GetButton("Right2"))
			{
				AddSoundVol(0.005f);	
			}	
			else
			{
				AddSoundVol(cInput.GetAxis("LS_Horizontal1") * 0.01f);
			}
		}
	}
	
	/// <summary>
	/// Removes resolutions that are not a 16:9 aspect ratio.
	/// </summary>
	/// <returns>List of resolutions.</returns>
	/// <param name="resolutionToArray">Array of resolutions to remove from.</param>
	public Resolution[] RemoveUnsupportedResolutions( Resolution[] resolutionToArray )
	{
		List<Resolution> resolutions = new List<Resolution>();
		List<Resolution> removal = new List<Resolution>();
		resolutions.AddRange(resolutionToArray);
		
		foreach(Resolution res in resolutions)
		{
			float resWidth = res.width;
			float resHeight = res.height;
			if( !Mathf.Approximately( ((resWidth/16f)*9f) , resHeight ) )
			{
				removal.Add(res);
			}
		}
		
		foreach(Resolution res in removal)
		{
			resolutions.Remove(res);
		}
		
		return resolutions.ToArray();
	}
	
	/// <summary>
	/// Returns resolution string from index of array
	/// </summary>
	/// <returns>rResolution string.</returns>
	/// <param name="resIndex">Index of supported reoslutions</param>
	public string GetResolutionString(int resIndex)
	{
		string resString;
		int w = supportedResolutions[resIndex].width;
		int h = supportedResolutions[resIndex].height;
		// For example, index 0 holding 1920x1080 gives "1920 x 1080". OnUpdate uses this string as
		// the display's localization key.
		resString = w+" x "+h;
		
		return resString;
	}
	
	protected float GetResolutionRatio(Resolution resolution)
	{
		float index = GetResolutionIndex(resolution);
		return (float)index/(float)resolutionMax;
	}
	
	protected int GetResolutionIndex(Resolution resolution)
	{
		// The search matches width and height only, so other fields are ignored. It returns the
		// first match, or supportedResolutions.Length when nothing matches.
		int index = 0;
		foreach(Resolution res in supportedResolutions)
		{
			if(resolution.width == res.width && resolution.height == res.height)
			{
				break;
			}
			index++;
		}
		return index;
	}
	
	protected int GetIndexfromScrollerValue( float val )
	{
		// Flooring means only a value of exactly 1 reaches the last index. With 5 entries, 0.74
		// gives floor(2.96) = 2. The clamp keeps out-of-range slider values in bounds.
		int index = Mathf.FloorToInt( val * (supportedResolutions.Length-1) );
		index = Mathf.Clamp(index, 0, resolutionMax);
		return index;
	}
	
	public Resolution GetCurrentResolution()
	{
		// Only width and height are filled in, and the other fields keep their defaults.
		Resolution resolution = new Resolution();
		resolution.width = Screen.width;
		resolution.height = Screen.height;
		return resolution;
	}

	/// <summary>
	/// Does nothing if size and fullscreen already match the screen, or if no resolution has been
	/// chosen. PostOpen sets SetResolution to the screen's size; a slider, resume or increment changes it.
	/// </summary>
	protected virtual void ApplyGraphics()
	{
		if(  ( SetResolution.width == Screen.width && SetResolution.height == Screen.height 
			&& useFullScreenButton.isToggled == Screen.fullScreen ) 
		  || (SetResolution.width == 0 || SetResolution.height == 0) )
		{
			return;
		}

		Screen.SetResolution(SetResolution.width, SetResolution.height, useFullScreenButton.isToggled); 
		// The camera aspect update runs from a zero-delay timer rather than inline, because
		// Screen.SetResolution in Unity takes effect later, not on the same line.
		Timer.CreateTimer(0f, ()=>{ GameUI.instance.UpdateCameraAspect(); });
	}
	
	protected void AddMusicVol(float inc)
	{
		// After SetValue, the stored volume is read back from the slider, so it matches what the
		// slider actually holds.
		float vol = (float)musicVolumeScroller.GetValue();
		vol += inc;
		vol = Mathf.Clamp(vol, 0f, 1f);
		musicVolumeScroller.SetValue(vol);
		MusicPlayer.volume = (float)musicVolumeScroller.GetValue();
		if((bool)MusicPlayer.GetMusic())
		{
			MusicPlayer.GetMusic().SetVolume( MusicPlayer.volume );
		}
		SaveManager.Save("MusicVolume",MusicPlayer.volume);
	}
	
	protected void AddSoundVol(float inc)
	{
		float vol = (float)soundVolumeScroller.GetValue();
		vol += inc;
		vol = Mathf.Clamp(vol, 0f, 1f);
		soundVolumeScroller.SetValue(vol);
		SoundPlayer.volume = (float)soundVolumeScroller.GetValue();
		SaveManager.Save("SoundVolume", SoundPlayer.volume);
	}
	
	protected void AddResolutionVal(float inc)
	{
		// The value here is the resolution slider's 0..1 ratio. The pending size changes, but
		// nothing is applied until ApplyGraphics runs.
		float vol = (float)resolutionScroller.GetValue();
		vol += inc;
		vol = Mathf.Clamp(vol, 0f, 1f);
		resolutionScroller.SetValue(vol);
		SetResolution = supportedResolutions[GetIndexfromScrollerValue(vol)];
	}
	
	protected void IncrementResolution(int increment)
	{
		// If SetResolution is not in the list, the start index is Length, so an increment of -1
		// lands on the last entry after the clamp.
		int index = GetResolutionIndex(SetResolution);
		index += increment;
		index = Mathf.Clamp(index, 0, supportedResolutions.Length-1);
		SetResolution = supportedResolutions[index];
		float resInc = GetResolutionRatio(SetResolution);
		resolutionScroller.SetValue( resInc );
	}
	
	public override void OnClose()
	{
		base.OnClose();
		// This persists the volume saves made while the window was open.
		SaveManager.WriteToDisk();
		ClearButtonListeners( "ApplyButton", HitPhase.up );
	}
}
