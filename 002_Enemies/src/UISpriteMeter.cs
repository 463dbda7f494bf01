/*
 * Shows a value from 0 to 1 as a row of sprites, filling whole sprites and fading the next one by
 * the remainder. Awake sorts the list by x position. SetValue clamps the value, picks
 * currentSprite and restarts LerpValue, which eases from the old value and calls UpdateValue on
 * every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteMeter : MonoBehaviour, IComparable<IElement>, IElement, IValue
{
    public string _elementID;

    public UISprite currentSprite;

    private float currentValue;

    public List<UISprite> sprites = new List<UISprite>();

    /// <summary>
    /// Lerp progress per second, so 2 animates a change over half a second.
    /// </summary>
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
        // Sorts by x ascending when sortFromLeft is set and descending otherwise; sprites at equal
        // x compare as 0.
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
        float newValue = Convert.ToSingle(a);
        newValue = Mathf.Clamp01(newValue);
        // index is the sprite the value falls in: with 4 sprites, falling to 0.3 gives index 1 and
        // currentSprite sprites[0], while rising to 0.6 gives sprites[2]; an unchanged value keeps
        // currentSprite.
        int index = (int)(newValue * this.sprites.Count);
        if (index > 0 && newValue < this.currentValue)
        {
            this.currentSprite = this.sprites[index - 1];
        }
        else if (index >= 0 && newValue > this.currentValue && newValue < 1f)
        {
            this.currentSprite = this.sprites[index];
        }
        base.StopCoroutine("LerpValue");
        // StartCoroutine runs LerpValue up to its first yield at once, so it reads the old
        // currentValue as its start; setting currentValue before this call would make the
        // animation start at the target.
        base.StartCoroutine("LerpValue", newValue);
        newValue = Mathf.Clamp01(newValue);
        this.currentValue = newValue;
    }

    private void UpdateValue(float amount)
    {
        // With 4 sprites and 0.6, the product 2.4 gives two full white sprites, the third at alpha
        // 0.4 and the fourth hidden; at 1 every sprite is full and none is hidden.
        int fullSprites = (int)(amount * this.sprites.Count);
        for (int i = 0; i < fullSprites; i++)
        {
            this.sprites[i].IsVisible = true;
            this.sprites[i].SetValue(Color.white);
        }
        if (fullSprites < this.sprites.Count)
        {
            float g = amount * this.sprites.Count - fullSprites;
            // SetValue on the next line turns its renderer on, so a partly filled sprite shows
            // even if it was hidden before.
            this.sprites[fullSprites].enabled = true;
            this.sprites[fullSprites].SetValue(new Color(1f, 1f, 1f, g));
            for (int j = fullSprites + 1; j < this.sprites.Count; j++)
            {
                this.sprites[j].IsVisible = false;
            }
        }
    }

    private IEnumerator LerpValue(float target)
    {
        float startValue = this.currentValue;
        float endValue = target;
        float progress = 0f;
        while (progress < 1f)
        {
            // Lerp clamps progress, so the last frame draws exactly the target.
            progress += Time.deltaTime * this.speed;
            this.UpdateValue(Mathf.Lerp(startValue, endValue, progress));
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
