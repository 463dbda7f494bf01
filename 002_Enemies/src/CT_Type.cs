/*
 * Holds the low-protect flag and shows SpriteLevel1 on the first child SpriteRenderer when the
 * flag is set, or SpriteLevel2 when it is not.
 */
using UnityEngine;

/// <summary>
/// Changes the sprite based off what kind it is.  
/// </summary>
public class CT_Type : MonoBehaviour 
{
	public Sprite SpriteLevel1;
	public Sprite SpriteLevel2;
	[SerializeField]
	private bool _lowProtect = true;
	public bool lowProtect
	{
		get
		{
			return _lowProtect;
		}
		set
		{
			_lowProtect = value;
			if (value)
			{
				spriteRenderer.sprite = SpriteLevel1;
			}
			else
			{
				spriteRenderer.sprite = SpriteLevel2;
			}
		}
	}
	SpriteRenderer spriteRenderer;
	
	void Start ()
	{
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		// Reapplies the serialized value through the setter so the sprite matches it at start.
		lowProtect = _lowProtect;
	}
	
	void Update ()
	{

	}
}
