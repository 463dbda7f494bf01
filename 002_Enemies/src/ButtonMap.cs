using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Directional neighbours for controller navigation; any direction may be null when there is no
/// button that way.
/// </summary>
public class ButtonMap  {
	public IButton up;
	public IButton down;
	public IButton left;
	public IButton right;
	
	public IButton BtnLeft{ get{ return this.left; } set{ this.left = value; } }
	public IButton BtnRight{ get{ return this.right; } set{ this.right = value; } }
	public IButton BtnUp{ get{ return this.up; } set{ this.up = value; } }
	public IButton BtnDown{ get{ return this.down; } set{ this.down = value; } }
	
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
			// Unknown directions yield null, the same as an unset neighbour.
			return null;
		}
	}	
	
	/// <summary>
	/// Every call overwrites all four directions, so any argument left out clears that neighbour to
	/// null.
	/// </summary>
	public void SetButtonMap( [Optional]IButton btnleft, [Optional]IButton btnright, [Optional]IButton btnup, [Optional]IButton btndown ) {
		BtnLeft = btnleft;
		BtnRight = btnright;
		BtnUp = btnup;
		BtnDown = btndown;
	}

	// The neighbours by direction index (Left, Right, Up, Down), and under the obfuscated names.
	public ButtonMap keyOverrideSettings { get { return this; } }
	public IButton this[int direction]
	{
		get { return GetButtonInDirection((ButtonDirection) direction); }
		set
		{
			switch ((ButtonDirection) direction) {
			case ButtonDirection.Left: left = value; break;
			case ButtonDirection.Right: right = value; break;
			case ButtonDirection.Up: up = value; break;
			case ButtonDirection.Down: down = value; break;
			}
		}
	}
	public IButton ࠂ { get { return left; } set { left = value; } }
	public IButton bso { get { return right; } set { right = value; } }
	public IButton ࡵ { get { return up; } set { up = value; } }
	public IButton ࡕ { get { return down; } set { down = value; } }
}
