/*
 * Component that attaches one input action to its GameObject for later lookup.
 */
using UnityEngine;

public class InputButtonInfo : MonoBehaviour {

    public InputAction bindAction;
}
