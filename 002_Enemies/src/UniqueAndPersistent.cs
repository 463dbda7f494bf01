using UnityEngine;

/// <summary>
/// Base for objects that live once across scenes: the first one is kept on every load, a later
/// one of the same type removes itself before it is enabled.
/// </summary>
public class UniqueAndPersistent : MonoBehaviour
{
	protected virtual void Awake()
	{
		foreach (Object other in FindObjectsOfType(GetType()))
		{
			if (other != this)
			{
				DestroyImmediate(gameObject);
				return;
			}
		}
		DontDestroyOnLoad(gameObject);
	}
}
