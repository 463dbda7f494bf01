/*
 * Animates a speech bubble that slides in from one side, types out a string with a sound per
 * character, waits, fades out and then runs a one-shot callback. ShowDialog starts Dialog, which
 * chains OpenDialog, SetDialog and CloseDialog in that order, with isOpen true for the whole run.
 * Each phase waits while the UI is paused and can be cut short by a key press, but only when the
 * state is not MomoCatcher and a living Momoko exists.
 */
using UnityEngine;
using System;
using System.Collections;

public class DialogBubble : MonoBehaviour
{
	private const float MIN_WIDTH = 1.3f;
	private const float MAX_WIDTH = 14f;
	
	private const float SPEED = 0.65f;
	private const float TEXT_SPEED = 3.5f;
	private const int NUM_TEXT_SOUNDS = 2;
	
	private const float PANEL_OFFSCREEN_OFFSET = -0.2f;
	private const float PANEL_OFFSCREEN_HIDDEN = -0.05f;
	private const float PANEL_OFFSCREEN_DIST = 7.25f;
	
	public AnimationCurve animCurve;

	private bool isOpen = false;
	public bool isVisible
	{
		get
		{
			return isOpen;
		}
	}
	
	private UIGraphic bubbleRender;
	private UITextField textField;
	
	/// <summary>
	/// Holds callbacks queued by ShowDialog; Dialog clears it before invoking, so each callback
	/// runs once.
	/// </summary>
	private Action OnFinish;
	
	private AudioSource source;
	
	private float _baseCharSize;
	private float baseCharSize
	{
		get
		{
			return _baseCharSize;
		}
		set
		{
			_baseCharSize = value;
		}
	}
	
	void Awake()         
	{
		if (GetComponent<AudioSource>()) source = GetComponent<AudioSource>();
		
		bubbleRender = gameObject.GetComponentInChildren<UIGraphic>();
		textField = gameObject.GetComponentInChildren<UITextField>();
		textField.SetValue(string.Empty);
	}
	
	void Start()
	{
		// Remember the original character size of the text.
		baseCharSize = textField._textMesh.characterSize;
		
		textField.height = 0.6f;
		
		textField.wrapLines = false;
	}
	
	public void ShowDialog(string textToSet, int dir, Action onComplete)
	{
		StartCoroutine(Dialog(textToSet, dir));
		OnFinish+= onComplete;
	}
	
	public IEnumerator Dialog(string currentDialog, int initDir)
	{
		isOpen = true;
		textField.textEnabled = true;
		
		yield return StartCoroutine(OpenDialog(initDir));
		
		textField.autoResize = false;
		// Restores the size captured in Start before sizing the field for the whole string, with
		// auto-resize off while the characters are typed in.
		textField._textMesh.characterSize = baseCharSize;
		textField.Resize(currentDialog);
		
		// Type out the text
		yield return StartCoroutine(SetDialog(currentDialog));
		
		// Clear the text box
		textField.SetValue(string.Empty);
		
		yield return StartCoroutine(CloseDialog());
		isOpen = false;
		
		if(OnFinish!= null)
		{
			// Copying and clearing the field first lets a callback start a new dialog and register
			// its own callback without it being run or wiped here.
			Action finish = OnFinish;
			OnFinish = null;
			finish();
		}
	}
	
	public IEnumerator CloseDialog()
	{
		// Record old color
		Color prevColor = bubbleRender.renderer.material.color;
		
		// The fade lasts 0.25 seconds of unpaused time; a key press drops it to zero, ending the
		// loop after one more pass.
		const float time = 0.25f;
		float timeLeft = time;
		do
		{
			if (PauseManager.IsPaused(PauseManager.EntityMask.UI))
			{
				yield return null;
				continue;
			}
			
			timeLeft-= Time.deltaTime;
			
			// Completely skip if any input is touched
			if( Input.anyKeyDown
				&& UIController.current.state != GameState.MomoCatcher
				&& PlayerSpawner.Momoko != null
				&& !PlayerSpawner.Momoko.Dead)
			{
				timeLeft = 0f;
			}
			
			// Update alpha
			Color currColor = bubbleRender.renderer.material.color;
			
			float alpha = currColor.a;
			// The weight comes from the curve at the remaining time and is applied to the current
			// alpha, so it compounds from frame to frame.
			alpha = Mathf.Lerp(alpha, 0f, animCurve.Evaluate(timeLeft));
			currColor.a = alpha;
			
			bubbleRender.renderer.material.color = currColor;
			
			yield return null;
		}
		while(timeLeft > 0f);
		
		// Reset color
		bubbleRender.hideGraphic = false;
		bubbleRender.renderer.material.color = prevColor;
	}
	
	public IEnumerator OpenDialog(int dir)
	{
		// Starts anim cycle
		bubbleRender.hideGraphic = false;
		bubbleRender.hideGraphic = true;

		float timeLeft = 0f;
		
		Vector3 dstPos, srcPos;
		
		// The bubble ends PANEL_OFFSCREEN_DIST from the center on the dir side and starts 3 units
		// further out, with x scale set to dir to mirror it; with dir -1 it slides from -10.25 to
		// -7.25.
		dstPos = new Vector3(PANEL_OFFSCREEN_DIST * dir, 0f, 1f);

		bubbleRender.transform.localScale = new Vector3(dir, 1f, 1f);
		bubbleRender.transform.localPosition = new Vector3(PANEL_OFFSCREEN_DIST * dir, 0f, 1f);
		
		bubbleRender.transform.localPosition += Vector3.right * 3f * dir;
		
		srcPos = bubbleRender.transform.localPosition;

		SoundPlayer.PlaySound("dialog_initiate");
		
		do
		{
			if (PauseManager.IsPaused(PauseManager.EntityMask.UI))
			{
				yield return null;
				continue;
			}
			
			// Completely skip if any input is touched
			if( Input.anyKeyDown
				&& UIController.current.state != GameState.MomoCatcher
				&& PlayerSpawner.Momoko != null
				&& !PlayerSpawner.Momoko.Dead)
			{
				timeLeft = 1f;
			}
			
			// Progress runs at twice real time, so an unpaused open takes half a second; a key
			// press sets it to 1 and the loop ends after that frame.
			timeLeft = Mathf.Clamp(timeLeft + Time.deltaTime * 2f, 0f, 1f);
			
			// Evaluate the bubble width
			float currWidth;
			currWidth = Mathf.Lerp(MIN_WIDTH, MAX_WIDTH, animCurve.Evaluate(timeLeft));
			
			float pivot;
			// Pivot and left inset both shrink as the bubble widens: 0.65/1.3 = 0.5 at the start,
			// and 0.65/14 ≈ 0.046 when fully open.
			pivot = SPEED / currWidth;
			
			float xLeftSide;
			xLeftSide = SPEED / currWidth;
			
			// Perform movement
			bubbleRender.transform.localPosition = Vector3.Lerp(srcPos, dstPos, animCurve.Evaluate(timeLeft));
			bubbleRender._width = currWidth;
			bubbleRender._inside = new Vector4(xLeftSide, 0f, pivot, 0f);
			bubbleRender.border = new Vector4(1f/2, 0f, 1f/2, 0f);
			
			yield return null;
		}
		while(timeLeft < 1f);

		yield break;
	}
	
	public IEnumerator SetDialog(string fullText)
	{
		// Variables
		int idx;	// Next index to append to
			
		idx = 0;
		string currString = string.Empty;
		
		int soundSkip;  // Keeps track of sound skipping
		
		int setCtr; // Keeps track of how many short-circuit dialog-sets the user has fast-forwarded
		setCtr = 0;

		// Go through for every character!
		while(idx < fullText.Length)
		{
			while (PauseManager.IsPaused(PauseManager.EntityMask.UI))
			{
				yield return null;
			}
			
			// Completely skip if any input is touched
			if( Input.anyKeyDown 
				&& UIController.current.state != GameState.MomoCatcher 
				&& PlayerSpawner.Momoko != null 
				&& !PlayerSpawner.Momoko.Dead)
			{
				// Append all
				idx = fullText.Length;
				// Setting idx to the length makes the loop end on continue, with no typing sound
				// for the skip.
				currString = fullText;
				
				textField.SetValue(currString);
				
				// Increase skip counter
				setCtr++;
				continue;
			}
			
			// First check to see substrings
			if(fullText[idx] == '<' )
			{				
				// Toss each one to the string, including the '>'
				do
				{
					// Copies the tag up to but not including '>'; the step below then adds the
					// '>', so a whole tag appears in one typing step.
					currString += fullText[idx];
					idx++;
				}
				while(idx < fullText.Length && fullText[idx] != '>');
				
			}
			
			// An unterminated '<' leaves idx at Length, with no character left to add.
			if(idx < fullText.Length)
				currString += fullText[idx];
			idx++;

			textField.SetValue(currString);

			// Play a sound for each character
			PlayTextSound();
			
			// Each character is held for NUM_TEXT_SOUNDS frames, here two, so typing speed depends
			// on the frame rate.
			for(soundSkip = 0; soundSkip < NUM_TEXT_SOUNDS; soundSkip++)
			{
				yield return null;
			}
		}
		
		// Wait before completing
		float timeLeft = TEXT_SPEED;
		do
		{
			if (PauseManager.IsPaused(PauseManager.EntityMask.UI))
			{
				yield return null;
				continue;
			}
			
			timeLeft-= Time.deltaTime;
			
			// Skip the wait after repeated input
			if( Input.anyKeyDown 
				&& UIController.current.state != GameState.MomoCatcher 
				&& PlayerSpawner.Momoko 
				&& !PlayerSpawner.Momoko.Dead)
			{
				// The press that skipped typing is still down in this frame and is counted here
				// again, so it raises setCtr to 2 and the next press ends the wait; without a
				// skip, the third press ends it.
				if(setCtr < 2)
				{
					setCtr++;
				}
				else
				{
					break;
				}
			}
			
			yield return null;
		}
		while(timeLeft > 0f);
		
		yield break;
	}
	
	void PlayTextSound()
	{
		if(source)
		{
			source.PlayOneShot(source.clip,SoundPlayer.Volume);
		}
	}
	
	/// <summary>
	/// Clears the text and flags at once, without the close animation or the OnFinish callback.
	/// </summary>
	public void ClearDialog()
	{
		textField.SetValue(string.Empty);
		isOpen = false;
		textField.textEnabled = false;
	}
}
