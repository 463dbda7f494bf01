using UnityEngine;

/// <summary>
/// An entity's shadow sprite, a child of the entity: stays on the level's path right below it.
/// </summary>
public class SpriteShadow : MonoBehaviour
{
	void LateUpdate()
	{
		if( LevelInfo.instance == null || LevelInfo.instance.pathData == null )
		{
			return;
		}
		Vector3 position = transform.position;
		position.y = LevelInfo.instance.pathData.GetPathHeight( transform.parent.position );
		transform.position = position;
	}
}
