using UnityEngine;

public class LookerBase : MonoBehaviour, ILooker {

	///Inspector fields
	public bool leftFacing = false; //is the sprite facing the left by default?
	public bool useRotation = false; //is the sprite rotated to reflect its direction?

	//Internal fields
	protected Rigidbody2D rigid;

	int lastLookDirection;
	
	//Accessors
	public Rigidbody2D Rigidbody2D { get { return rigid; } }
	public Rigidbody2D rigidybody2D { get { return rigid; } }
	
	///Methods
	protected virtual void Awake() {
		rigid = gameObject.GetComponent<Rigidbody2D>();
	}

	public void SetLookDirection(int value) {
		// A zero direction or a repeat of the last one changes nothing, so the transform is
		// written only when the facing actually flips.
		if((value == 0) || (value == lastLookDirection)) return;
		lastLookDirection = value;
		if(useRotation)
			SetLookRotation(value);
		else
			SetLookScale(value);
	}

	//Arguments are -1 (left) and 1 (right)
	private void SetLookScale(float _lookDirection) {
		if(leftFacing) {
			if(_lookDirection > 0) { //player facing right
				transform.localScale = new Vector3(-1,1,1);
			} else if(_lookDirection < 0) { //player facing left
				transform.localScale = Vector3.one;
			}
		} else {
			//default values are right
			if(_lookDirection < 0) { //player facing left
				transform.localScale = new Vector3(-1,1,1);
			} else if(_lookDirection > 0) { //player facing right
				transform.localScale = Vector3.one;
			}
		}
	}

	//Arguments are -1 (left) and 1 (right)
	private void SetLookRotation(float lookDirection) {
		if(leftFacing) {
			if(lookDirection > 0) { //player facing right
				transform.localRotation = Quaternion.Euler (0, -180, 0);
			} else if(lookDirection < 0) { //player facing left
				transform.localRotation = Quaternion.identity;
			}
		} else {
			//default values are right
			if(lookDirection < 0) { //player facing left
				transform.localRotation = Quaternion.Euler (0, -180, 0);
			} else if(lookDirection > 0) { //player facing right
				transform.localRotation = Quaternion.identity;
			}
		}
	}
	
	//Whether the player is looking to the right or left
	public int GetLookDirection() {
		return IsLookingLeft() ? -1 : 1;
	}

	/// <summary>
	/// Before any direction is set this returns false, so GetLookDirection reports 1.
	/// </summary>
	public bool IsLookingLeft() {
		// This reads lastLookDirection, which is set only through SetLookDirection and starts at
		// 0.
		if(leftFacing && lastLookDirection == 1) return true;
		if(!leftFacing && lastLookDirection == -1) return true;
		return false;
	}
}
