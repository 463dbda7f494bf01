using UnityEngine;

/// <summary>
/// Scrolls its renderer's texture by scrollSpeed a second along its direction; ElevatorSequence sets
/// the speed to follow the elevator.
/// </summary>
public class ScrollingBackgroundEffect : MonoBehaviour
{
	public float scrollSpeed;
	public Direction direction = Direction.Vertical;

	void Update()
	{
		Vector2 offset = renderer.material.mainTextureOffset;
		if( direction == Direction.Vertical )
		{
			offset.y += scrollSpeed * Time.deltaTime;
		}
		else
		{
			offset.x += scrollSpeed * Time.deltaTime;
		}
		renderer.material.mainTextureOffset = offset;
	}
}
