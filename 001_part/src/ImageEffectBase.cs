/*
 * Base for camera image effects. Start disables the component when image effects or the assigned
 * shader are unsupported. Subclasses use a lazily created material that OnDisable destroys.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
	
	public Shader         shader;
	
	private Material _material;

	// Called when start
	protected virtual void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
		
		if (!shader || !shader.isSupported) {
			enabled = false;
			return;
		}
	}

	protected Material material {

		get {
			// Created on first access, so it is rebuilt after OnDisable has destroyed it.
			if (_material == null) {
				_material = new Material (shader);
				_material.hideFlags = HideFlags.HideAndDontSave;
			}
			return _material;
		} 
	}

	// Called when the effect is no longer enabled
	// 強制的にクリアしなければメモリログに残ってしまう。
	protected virtual void OnDisable (){
		if(_material){
			DestroyImmediate (_material);
		}
	}
}
