/*
 * Maps a nub dragged between the start and end transforms to a value from 0 to 1. Awake picks the
 * nub and track hit zones from the children and subscribes to their stay phase, and Start
 * subscribes to the global release through GameUI. While dragging, Update turns the mouse position
 * into a value each frame, moves the nub there and reports the value to registered listeners.
 * Release works out the value once more and ends the drag.
 */
using System;
using UnityEngine;

public class UIScrollbar : MonoBehaviour, IComparable<IElement>, IElement, IValue
{
    private float scrollValue;

    public Transform start;

    public Transform end;

    private bool dragging;

    /// <summary>
    /// Any child hit zone that is not a UIButton; when there are several, the last one found is
    /// kept.
    /// </summary>
    private UIHitZone trackZone;

    public UIButton nub;

    /// <summary>
    /// True when the start-to-end span is longer in y than in x, for example start (0, 0) and end
    /// (1, 5).
    /// </summary>
    private bool isVertical;

    /// <summary>
    /// Called only from Update while dragging; SetValue, a track snap and a release don't call it
    /// themselves.
    /// </summary>
    private Action<float> onValueChanged;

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
            return (int)base.transform.localPosition.z;
        }
    }

    public bool IsActive
    {
        get
        {
            return base.gameObject.activeInHierarchy;
        }
        set
        {
            base.gameObject.SetActive(value);
        }
    }

    public GameObject Root
    {
        get
        {
            return base.gameObject;
        }
    }

    public bool enableDrag
    {
        get { return this.nub.isEnabled; }
        // Switches the track together with the nub, while the getter reads only the nub.
        set { this.nub.isEnabled = value; if (this.trackZone != null) this.trackZone.isEnabled = value; }
    }

    public bool IsDragging
    {
        get
        {
            return this.dragging;
        }
    }

    private void Awake()
    {
        UIHitZone[] componentsInChildren = base.GetComponentsInChildren<UIHitZone>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            // A nub set in the inspector is replaced when a UIButton child is found.
            if (componentsInChildren[i] is UIButton)
            {
                this.nub = (componentsInChildren[i] as UIButton);
            }
            else
            {
                this.trackZone = componentsInChildren[i];
            }
        }
        if (this.nub != null)
        {
            this.nub.RegisterForHitPhase(HitPhase.stay, new Action(this.ScrollbarDown));
        }
        if (this.trackZone != null)
        {
            this.trackZone.RegisterForHitPhase(HitPhase.stay, new Action(this.ScrollbarSnap));
        }
        this.nub.transform.position = this.start.position;
        this.isVertical = (Mathf.Abs(this.end.position.x - this.start.position.x) < Mathf.Abs(this.end.position.y - this.start.position.y));
    }

    private void Start()
    {
        GameUI.instance.RegisterCallback(HitPhase.up, new Action<Vector2>(this.ScrollbarUp));
    }

    public void Update()
    {
        if (this.dragging)
        {
            Vector2 position = Input.mousePosition;
            Vector3 screenPosition = GameUI.instance.GetScreenPosition(position, 10f);
            if (!this.isVertical)
            {
                // Fraction of the span from start: with start.x 0, end.x 10 and the mouse at 7,
                // (10 - 7) / 10 = 0.3 gives 0.7; points past either end clamp to 0 or 1.
                this.scrollValue = 1f - Mathf.Clamp01((this.end.position.x - screenPosition.x) / (this.end.position.x - this.start.position.x));
            }
            else
            {
                this.scrollValue = 1f - Mathf.Clamp01((this.end.position.y - screenPosition.y) / (this.end.position.y - this.start.position.y));
            }
            this.nub.transform.position = Vector3.Lerp(this.start.position, this.end.position, this.scrollValue);
            if (this.onValueChanged != null)
            {
                this.onValueChanged(this.scrollValue);
            }
        }
    }

    /// <summary>
    /// Clicking the track jumps the nub under the pointer, shows it pressed and starts a drag, so
    /// the following frames track the mouse in Update.
    /// </summary>
    private void ScrollbarSnap()
    {
        Vector2 position = Input.mousePosition;
        Vector3 screenPosition = GameUI.instance.GetScreenPosition(position, 10f);
        if (!this.isVertical)
        {
            this.scrollValue = 1f - Mathf.Clamp01((this.end.position.x - screenPosition.x) / (this.end.position.x - this.start.position.x));
        }
        else
        {
            this.scrollValue = 1f - Mathf.Clamp01((this.end.position.y - screenPosition.y) / (this.end.position.y - this.start.position.y));
        }
        this.nub.SetMode(ButtonModes.Down);
        this.nub.transform.position = Vector3.Lerp(this.start.position, this.end.position, this.scrollValue);
        this.dragging = true;
    }

    private void ScrollbarDown()
    {
        this.dragging = true;
    }

    /// <summary>
    /// Runs for every release through GameUI; only an active drag is finished, and it uses the
    /// release point rather than the current mouse position.
    /// </summary>
    private void ScrollbarUp(Vector2 a)
    {
        if (this.dragging)
        {
            this.dragging = false;
            Vector3 screenPosition = GameUI.instance.GetScreenPosition(a, 10f);
            if (!this.isVertical)
            {
                this.scrollValue = 1f - Mathf.Clamp01((this.end.position.x - screenPosition.x) / (this.end.position.x - this.start.position.x));
            }
            else
            {
                this.scrollValue = 1f - Mathf.Clamp01((this.end.position.y - screenPosition.y) / (this.end.position.y - this.start.position.y));
            }
            this.nub.transform.position = Vector3.Lerp(this.start.position, this.end.position, this.scrollValue);
        }
    }

    public void RegisterCallback(Action<float> callback)
    {
        // Delegate.Combine appends, so a callback registered twice runs twice and needs two
        // removals.
        this.onValueChanged = (Action<float>)Delegate.Combine(this.onValueChanged, callback);
    }

    public void UnregisterCallback(Action<float> callback)
    {
        this.onValueChanged = (Action<float>)Delegate.Remove(this.onValueChanged, callback);
    }

    public void UpdateElementID(string elementID)
    {
        this._elementID = elementID;
    }

    public void SetValue(object newValue)
    {
        // Numbers and numeric strings set the value, and other types keep the old one; either way
        // it is clamped to 0 to 1 and the nub is moved.
        if (newValue is float || newValue is double || newValue is int)
        {
            this.scrollValue = Convert.ToSingle(newValue);
        }
        else
        {
            float parsed;
            if (newValue is string && float.TryParse((string)newValue, out parsed))
            {
                this.scrollValue = parsed;
            }
        }
        this.scrollValue = Mathf.Clamp01(this.scrollValue);
        if (this.nub != null)
        {
            this.nub.transform.position = Vector3.Lerp(this.start.position, this.end.position, this.scrollValue);
        }
    }

    /// <summary>
    /// Orders by depth ascending, which is truncated from local z.
    /// </summary>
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

    public object GetValue()
    {
        return this.scrollValue;
    }

    GameObject IElement.gameObject
    {
        get { return base.gameObject; }
    }

    public int type { get; set; }
    public bool isSelected { get; set; }
}
