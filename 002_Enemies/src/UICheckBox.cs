/*
 * A checkbox button that flips a toggle flag on each completed press and shows the matching sprite
 * on its children named "Icon".
 */
using UnityEngine;

public class UICheckBox : UIButton {

	//Current state of this checkbox
	public bool _toggled;
	//The sprites of the checkbox icon
	SpriteRenderer[] _icons;
	public Sprite toggledSprite;
	public Sprite untoggledSprite;

	public bool isToggled { get { return _toggled; } }
	
	public bool toggleValue
	{
		get { return _toggled; }
		set { _toggled = value; }
	}
	
	protected override void Awake()
	{
		// Icons are collected before base.Awake, which turns off the button state components,
		// because GetComponentsInChildren skips inactive objects by default.
		_icons = GetIcons();
		UpdateIcon();
		base.Awake();
		
		// Trigger only runs up callbacks when the press began on this zone, so a release dragged
		// in from elsewhere does not toggle.
		RegisterForHitPhase(HitPhase.up,Toggle);
	}
	
	public void SetToggle(bool val)
	{
		_toggled = val;
		UpdateIcon();
	}
	
	public void Toggle()
	{
		_toggled = !_toggled;
		UpdateIcon();
	}
	
	private void UpdateIcon()
	{
		foreach(SpriteRenderer sprite in _icons)
		{
			if(isToggled)
			{
				sprite.sprite = toggledSprite;
				sprite.enabled = true;
			}
			else if(untoggledSprite != null)
			{
				sprite.sprite = untoggledSprite;
			}
			else
			{
				sprite.enabled = false;
			}
		}
	}
}
