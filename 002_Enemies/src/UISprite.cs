/*
 * Wraps the object's SpriteRenderer as a UI element whose value is a sprite, a tint or nothing.
 * SetValue shows the renderer when given a Sprite or Color and hides it on null. Awake must run
 * first, or SetValue does nothing.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class UISprite : MonoBehaviour, IComparable<IElement>, IElement, IValue
{
    private SpriteRenderer spriteRenderer;

    public string _elementID = string.Empty;

    public string ID
    {
        get
        {
            return this._elementID;
        }
        set
        {
            UpdateElementID(value);
        }
    }

    public int depth
    {
        get
        {
            // Uses world z, unlike UIMeter and UIScrollbar, which read local z, and truncates
            // toward zero.
            return (int)base.transform.position.z;
        }
    }

    public bool IsVisible
    {
        get
        {
            return this.spriteRenderer.enabled;
        }
        set
        {
            this.spriteRenderer.enabled = value;
        }
    }

    public void Awake()
    {
        this.spriteRenderer = base.gameObject.GetComponent<SpriteRenderer>();
    }

    public void SetValue(object newValue)
    {
        if (this.spriteRenderer == null)
        {
            return;
        }
        // Values of any other type leave the renderer untouched.
        if (newValue == null)
        {
            this.spriteRenderer.enabled = false;
        }
        else if (newValue is Sprite)
        {
            this.spriteRenderer.enabled = true;
            this.spriteRenderer.sprite = (Sprite)newValue;
        }
        else if (newValue is Color)
        {
            this.spriteRenderer.enabled = true;
            this.spriteRenderer.color = (Color)newValue;
        }
    }

    /// <summary>
    /// Returns the last sprite even while the renderer is hidden, so after SetValue(null) this does
    /// not read back as null.
    /// </summary>
    public object GetValue()
    {
        return this.spriteRenderer.sprite;
    }

    public void UpdateElementID(string a)
    {
        this._elementID = a;
    }

    public int CompareTo(IElement other)
    {
        if (this.depth < other.depth)
        {
            return -1;
        }
        if (this.depth > other.depth)
        {
            return 1;
        }
        return 0;
    }

    GameObject IElement.gameObject
    {
        get { return base.gameObject; }
    }

    public int type { get; set; }
    public bool isSelected { get; set; }
}
