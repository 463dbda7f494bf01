using UnityEngine;

/// <summary>
/// The MomoCatcher machine's controller, found as the GameObject "_CatcherController": canControl
/// tells whether the player may act on the machine now.
/// </summary>
public class CatcherController : MonoBehaviour
{
	public bool canControl = true;
}
