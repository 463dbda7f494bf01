/*
 * Draws a bar meter on a generated plane or nine-slice mesh, and scrolls an overlay texture to
 * show how full it is. SetValue stores a target and restarts the UpdateValue coroutine, which
 * normally eases displayedValue toward that target over about a fifth of a second and writes the
 * overlay offset each frame. The size, slice and texture setters rebuild the mesh or update the
 * material at once. Awake takes a copy of the slice insets and builds the first mesh before any
 * value is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class UIMeter : MonoBehaviour, IComparable<IElement>, IElement, IValue
{
    private const int DirectionHorizontal = 0;

    private const int DirectionVertical = 1;

    public Texture2D _meterTexture;

    public Texture2D _meterFill;

    public bool _nineSlice;

    public float _width;

    public float _height;

    public Vector4 _inside;

    public Vector4 _border;

    public Mesh mesh;

    public Material meterMaterial;

    public Shader meterShader;

    /// <summary>
    /// The clamped 0 to 1 value the overlay currently shows; it trails targetValue while
    /// UpdateValue runs.
    /// </summary>
    private float displayedValue;

    /// <summary>
    /// The last value passed to SetValue, not clamped; GetValue returns this rather than the
    /// animated value.
    /// </summary>
    private float targetValue;

    /// <summary>
    /// The insets as they were before the first frame, used as the fixed base for the nine-slice
    /// animation in UpdateValue.
    /// </summary>
    private Vector4 initialInside;

    private Mesh generatedMesh;

    /// <summary>
    /// 0 scrolls the overlay along x and 1 along y; any other value leaves the offset at zero.
    /// </summary>
    public int direction;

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
        // The cast truncates toward zero, so a local z of 0.9 and one of -0.9 both give depth 0.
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

    public Texture2D MeterTexture
    {
        get
        {
            return this._meterTexture;
        }
        set
        {
            this._meterTexture = value;
            this.UpdateTexture();
        }
    }

    public Texture2D MeterFill
    {
        get
        {
            return this._meterFill;
        }
        set
        {
            this._meterFill = value;
            this.UpdateOverlay();
        }
    }

    public bool NineSlice
    {
        get
        {
            return this._nineSlice;
        }
        set
        {
            // Rebuilds only when the flag changes, and passes the new flag because the field still
            // holds the old one at this point.
            if (value != this._nineSlice)
            {
                this.UpdateSlices(value);
            }
            this._nineSlice = value;
        }
    }

    public float Width
    {
        get
        {
            return this._width;
        }
        set
        {
            this._width = value;
            this.UpdateMesh();
        }
    }

    public float Height
    {
        get
        {
            return this._height;
        }
        set
        {
            this._height = value;
            this.UpdateMesh();
        }
    }

    public Vector4 Inside
    {
        get
        {
            return this._inside;
        }
        set
        {
            this._inside = value;
            this.UpdateSlices(true);
        }
    }

    public Vector4 Border
    {
        get
        {
            return this._border;
        }
        set
        {
            this._border = value;
            this.UpdateSlices(true);
        }
    }

    private Vector2 OverlayOffset
    {
        get
        {
            // Shifts the fill by the empty share, so a horizontal meter showing 0.25 gets offset
            // (0.75, 0).
            return new Vector2((this.direction != 0) ? 0f : (1f - this.displayedValue), (this.direction != 1) ? 0f : (1f - this.displayedValue));
        }
    }

    public void UpdateElementID(string elementID)
    {
        this._elementID = elementID;
    }

    public void SetValue(object a)
    {
        // Numbers are converted directly; anything else is parsed from its string form, and a
        // value that can't be parsed leaves the target as it was.
        if (a is float || a is double || a is int)
        {
            this.targetValue = Convert.ToSingle(a);
        }
        else
        {
            float parsed;
            if (float.TryParse(a.ToString(), out parsed))
            {
                this.targetValue = parsed;
            }
        }
        // The coroutine is named by string so StopCoroutine can cancel the running one; a
        // coroutine can't start on an inactive object, so there the target is stored but not
        // animated.
        if (base.gameObject.activeInHierarchy)
        {
            base.StopCoroutine("UpdateValue");
            base.StartCoroutine("UpdateValue");
        }
    }

    public object GetValue()
    {
        return this.targetValue;
    }

    private void Awake()
    {
        // Taken before UpdateValue ever rewrites Inside.
        this.initialInside = this._inside;
        this.targetValue = 0f;
        this.UpdateSlices(this._nineSlice);
        if (this._meterTexture)
        {
            // A strongly negative bias makes sampling pick the most detailed mip level.
            this._meterTexture.mipMapBias = -20f;
        }
        if (this._meterFill)
        {
            this._meterFill.mipMapBias = -20f;
        }
    }

    /// <summary>
    /// Raises the target by each frame's delta time until it passes 1, so a bar starting at 0 fills
    /// in about one second; each step restarts UpdateValue.
    /// </summary>
    public IEnumerator updateBar()
    {
        yield return null;
        while (this.targetValue <= 1f)
        {
            this.SetValue(this.targetValue + Time.deltaTime);
            yield return null;
        }
        yield break;
    }

    public void GenerateMesh()
    {
        // Replaces the filter's shared mesh; UpdateSlices records the new mesh so that the next
        // rebuild destroys it.
        base.gameObject.GetComponent<MeshFilter>().sharedMesh = PlaneGenerator.GenerateBasicPlane(this.Width, this.Height);
    }

    public void GenerateNineSliceMesh()
    {
        base.gameObject.GetComponent<MeshFilter>().sharedMesh = PlaneGenerator.GenerateSlicedMesh(this.Inside, this.Width, this.Height, this.Border);
    }

    /// <summary>
    /// With an assigned mesh only the four corners are moved, centred on the origin; a 2x1 meter
    /// spans -1..1 in x and -0.5..0.5 in y. Without one the plane is rebuilt, sliced if the meter is.
    /// </summary>
    public void UpdateMesh()
    {
        if (this.mesh == null)
        {
            this.UpdateSlices(this._nineSlice);
            return;
        }
        Vector3[] vertices = new Vector3[4];
        float halfWidth = this.Width * 0.5f;
        float halfHeight = this.Height * 0.5f;
        vertices[0] = new Vector3(-halfWidth, halfHeight, 0f);
        vertices[1] = new Vector3(halfWidth, halfHeight, 0f);
        vertices[2] = new Vector3(halfWidth, -halfHeight, 0f);
        vertices[3] = new Vector3(-halfWidth, -halfHeight, 0f);
        this.mesh.vertices = vertices;
    }

    private void UpdateSlices(bool nineSlice)
    {
        // The mesh built by the previous call is freed before a new one replaces it.
        if (this.generatedMesh)
        {
            UnityEngine.Object.Destroy(this.generatedMesh);
        }
        if (!nineSlice)
        {
            this.GenerateMesh();
        }
        else
        {
            this.GenerateNineSliceMesh();
        }
        this.generatedMesh = base.gameObject.GetComponent<MeshFilter>().sharedMesh;
    }

    public void UpdateTexture()
    {
        // The meter material is assigned only when the renderer has none, so a material set in the
        // scene is kept.
        if (base.renderer.sharedMaterial == null)
        {
            base.renderer.sharedMaterial = this.meterMaterial;
        }
        base.renderer.sharedMaterial.SetTexture("_MainTex", this._meterTexture);
    }

    public void UpdateOverlay()
    {
        if (base.renderer.sharedMaterial == null)
        {
            base.renderer.sharedMaterial = this.meterMaterial;
        }
        base.renderer.sharedMaterial.SetTexture("_Overlay", this._meterFill);
    }

    /// <summary>
    /// Orders elements by depth ascending, so a lower truncated local z sorts first.
    /// </summary>
    public int CompareTo(IElement a)
    {
        if (this.depth > a.depth)
        {
            return 1;
        }
        if (this.depth < a.depth)
        {
            return -1;
        }
        return 0;
    }

    private IEnumerator UpdateValue()
    {
        float startValue = this.displayedValue;
        float endValue = this.targetValue;
        float progress = 0f;
        // In the first two seconds after a level loads, progress starts at 0.99, so a single frame
        // finishes the move, since 0.99 + 0.0167 * 5 is past 1.
        if (Time.timeSinceLevelLoad < 2f)
        {
            progress = 0.99f;
        }
        while (progress < 1f)
        {
            // At 5 per second a change takes about 0.2 s; Lerp clamps progress, so the last frame
            // lands exactly on the target.
            progress += Time.deltaTime * 5f;
            this.displayedValue = Mathf.Clamp01(Mathf.Lerp(startValue, endValue, progress));
            base.renderer.material.SetTextureOffset("_Overlay", this.OverlayOffset);
            if (this._nineSlice)
            {
                float left = Mathf.PingPong(this.initialInside.x + this.OverlayOffset.x, 0.5f);
                float right = Mathf.PingPong(this.OverlayOffset.x - this.initialInside.z, 0.5f);
                right = Mathf.Clamp(left, this.Inside.z, right);
                Vector4 inside = this._inside;
                inside.x = left;
                inside.z = right;
                // Assigning Inside rebuilds the sliced mesh through UpdateSlices on every frame.
                this.Inside = inside;
            }
            yield return null;
        }
        yield break;
    }

    GameObject IElement.gameObject
    {
        get { return base.gameObject; }
    }

    public int type { get; set; }
    public bool isSelected { get; set; }
}
