/*
 * Calls CameraShoot on the TAamazonaNatsuhiko component of the object named Natsuhiko.
 */
using UnityEngine;

public class NatsuhikoCamera : BaseEvent
{
	public override void StartEvent ()
	{
		GameObject.Find ("Natsuhiko").GetComponent<TAamazonaNatsuhiko>().CameraShoot();
	}
}
