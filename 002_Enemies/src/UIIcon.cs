/*
 * Shows a texture on this graphic's renderer, hides the renderer while no texture is set, and can
 * keep the texture's aspect ratio by adjusting the height. Awake clears the graphic and fixes the
 * base height, and SetValue later swaps the texture and tells onTextureChanged listeners.
 */
using UnityEngine;

public class UIIcon : UIGraphic, System.IComparable<IElement>, IElement, IValue
{
    public bool keepAspectRatio;

    /// <summary>
    /// Set only in Awake, and only when keepAspectRatio is on; SetValue divides it by each
    /// texture's aspect ratio.
    /// </summary>
    private float baseHeight;

    public System.Action<Texture> onTextureChanged;

    public GameObject Root
    {
        get
        {
            return base.gameObject;
        }
    }

    private void Awake()
    {
        this.UpdateGraphic(null);
        base.renderer.enabled = false;
        // Squares the frame to its larger side, so 3 by 2 becomes 3 by 3.
        if (this.keepAspectRatio)
        {
            if (width > height)
            {
                height = width;
            }
            else
            {
                width = height;
            }
            this.baseHeight = this.height;
        }
    }

    private void OnEnable()
    {
        if (this._graphic == null)
        {
            base.renderer.enabled = false;
        }
    }

    public void SetValue(object newValue)
    {
        if (newValue == null)
        {
            this.UpdateGraphic(null);
            base.renderer.enabled = false;
            if (this.onTextureChanged != null)
            {
                this.onTextureChanged(null);
            }
        }
        else if (newValue is Texture)
        {
            Texture texture = newValue as Texture;
            texture.mipMapBias = -20f;
            this.UpdateGraphic(texture);
            base.renderer.enabled = true;
            // Height follows width over height: with baseHeight 2 and a 200 by 100 texture the
            // aspect is 2, so height becomes 1.
            if (this.keepAspectRatio)
            {
                float aspect = (float)texture.width / (float)texture.height;
                this.height = this.baseHeight / aspect;
            }
            if (this.onTextureChanged != null)
            {
                this.onTextureChanged(texture);
            }
        }
    }

    public object GetValue()
    {
        return this._graphic;
    }
}
