/*
 * Holds the four neighbour buttons of one button, so navigation can step from it to the button
 * lying in a given direction. Both property sets read and write the same four array slots, so a
 * value set through either is seen by the other and by GetButtonInDirection.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class ButtonMap  {
	// Neighbours by index, in SetButtonMap's order: 0 left, 1 right, 2 up, 3 down.
	public IButton[] keyOverrideSettings = new IButton[4];
	public IButton left { get { return keyOverrideSettings[0]; } set { keyOverrideSettings[0] = value; } }
	public IButton right { get { return keyOverrideSettings[1]; } set { keyOverrideSettings[1] = value; } }
	public IButton up { get { return keyOverrideSettings[2]; } set { keyOverrideSettings[2] = value; } }
	public IButton down { get { return keyOverrideSettings[3]; } set { keyOverrideSettings[3] = value; } }
	
	public IButton BtnLeft{ get{ return this.left; } set{ this.left = value; } }
	public IButton BtnRight{ get{ return this.right; } set{ this.right = value; } }
	public IButton BtnUp{ get{ return this.up; } set{ this.up = value; } }
	public IButton BtnDown{ get{ return this.down; } set{ this.down = value; } }
	
	/// <summary>
	/// Any direction other than the four named cases yields null, and so does a direction whose
	/// slot was never set.
	/// </summary>
	public IButton GetButtonInDirection( ButtonDirection direction ){
		switch ( direction ) {
		case ButtonDirection.Left:
			return BtnLeft;
		case ButtonDirection.Right:
			return BtnRight;
		case ButtonDirection.Up:
			return BtnUp;
		case ButtonDirection.Down:
			return BtnDown;
		default:
			return null;
		}
	}	
	
	/// <summary>
	/// Overwrites all four slots at once; an omitted argument arrives as null, which clears that
	/// neighbour.
	/// </summary>
	public void SetButtonMap( [Optional]IButton btnleft, [Optional]IButton btnright, [Optional]IButton btnup, [Optional]IButton btndown ) {
		BtnLeft = btnleft;
		BtnRight = btnright;
		BtnUp = btnup;
		BtnDown = btndown;
	}
}
