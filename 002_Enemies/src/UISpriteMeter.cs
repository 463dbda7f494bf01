using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Meter built from a row of sprites that fill in order, with the next sprite faded in by the
/// fractional part of the value.
/// </summary>
public class UISpriteMeter : MonoBehaviour, IComparable<IElement>, IElement, IValue
{
    public string _elementID;

    public UISprite currentSprite;

    private float currentValue;

    public List<UISprite> sprites = new List<UISprite>();

    public float speed = 2f;

    public bool sortFromLeft = true;

    public GameObject _foreGround;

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
            return (int)base.transform.position.z;
        }
    }

    public bool IsActive
    {
        get
        {
            return base.gameObject.activeSelf;
        }
        set
        {
            base.gameObject.SetActive(value);
        }
    }

    public void Awake()
    {
        // The order is set once from x positions at Awake; sprites moved later keep their order.
        this.sprites.Sort(new Comparison<UISprite>(this.SortByPosition));
    }

    public void UpdateElementID(string elementID)
    {
        this._elementID = elementID;
    }

    public object GetValue()
    {
        return this.currentValue;
    }

    public void SetValue(object a)
    {
        if (!(a is float) && !(a is double) && !(a is int))
        {
            return;
        }
        float num = Convert.ToSingle(a);
        num = Mathf.Clamp01(num);
        // With 4 sprites, 0.6 gives index 2.
        int num2 = (int)(num * (float)this.sprites.Count);
        if (num2 > 0 && num < this.currentValue)
        {
            this.currentSprite = this.sprites[num2 - 1];
        }
        else if (num2 >= 0 && num > this.currentValue && num < 1f)
        {
            this.currentSprite = this.sprites[num2];
        }
        base.StopCoroutine("LerpValue");
        // Each new value animates from the last value set, not from the value currently shown.
        base.StartCoroutine("LerpValue", num);
        num = Mathf.Clamp01(num);
        this.currentValue = num;
    }

    private void UpdateValue(float amount)
    {
        int num = (int)(amount * (float)this.sprites.Count);
        for (int i = 0; i < num; i++)
        {
            this.sprites[i].IsVisible = true;
            this.sprites[i].SetValue(Color.white);
        }
        if (num < this.sprites.Count)
        {
            // With 4 sprites and 0.6, two sprites show fully and the third has an alpha of 0.4.
            float g = amount * (float)this.sprites.Count - (float)num;
            this.sprites[num].enabled = true;
            this.sprites[num].SetValue(new Color(1f, 1f, 1f, g));
            for (int j = num + 1; j < this.sprites.Count; j++)
            {
                this.sprites[j].IsVisible = false;
            }
        }
    }

    private IEnumerator LerpValue(float target)
    {
        float startValue = this.currentValue;
        float endValue = target;
        float num = 0f;
        while (num < 1f)
        {
            // At speed 2 a transition lasts half a second.
            num += Time.deltaTime * this.speed;
            this.UpdateValue(Mathf.Lerp(startValue, endValue, num));
            yield return null;
        }
        yield break;
    }

    private int SortByPosition(UISprite left, UISprite right)
    {
        if (this.sortFromLeft)
        {
            if (left.gameObject.transform.position.x < right.gameObject.transform.position.x)
            {
                return -1;
            }
            if (left.gameObject.transform.position.x > right.gameObject.transform.position.x)
            {
                return 1;
            }
        }
        else
        {
            if (left.gameObject.transform.position.x < right.gameObject.transform.position.x)
            {
                return 1;
            }
            if (left.gameObject.transform.position.x > right.gameObject.transform.position.x)
            {
                return -1;
            }
        }
        return 0;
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
