/*
 * Adds nothing to UIPopupWindow; both of its methods have empty bodies.
 */
using UnityEngine;

public class PayerMessageWindow : UIPopupWindow {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
