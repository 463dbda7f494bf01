using UnityEngine;

/// <summary>
/// A reusable graphical element to be used as an Icon,Image or any other Graphical component
/// </summary>
[RequireComponent(typeof(MeshFilter),typeof(MeshRenderer))]
public class UIGraphic : MonoBehaviour , IElement
{
	//Local copy of the mesh that is created
	Mesh _mesh;
	public MeshRenderer meshRenderer;
	
	public Texture _graphic;
	public TextAnchor _anchorPoint = TextAnchor.UpperLeft;
	public bool _nineSlice = false;
	public Vector4 _inside;
	public Vector4 _border;
	public float _width = 10;
	public float _height = 10;
	public bool _stretch;
	//Used to know if we created or not a material for this graphic
	bool _createdMaterial;
	
	//ID used to locate and set values on this object
	public string _elementID = string.Empty;
	public string elementID
	{
		get { return _elementID; }
		set { UpdateElementID(value); }
	}
	
	//Depth sorting for this object
	public int depth 
	{
		get { return (int)transform.localPosition.z; }
	}

	//Allows the object to be turned on or off, also hitzone test will respect this
	public bool isEnabled
	{
		// Uses the Component.renderer shortcut, and the setter also switches every child
		// MeshRenderer.
		get { return renderer.enabled; }
		set { renderer.enabled = value; 
			foreach(MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
			{
				m.enabled = value;
			}
		}
	}
	
	//Graphical representation of this element
	public Texture graphic
	{
		get { return _graphic; }
		set { UpdateGraphic(value); }
	}
	
	//The anchor point for the graphic to be rendered on the screen
	public TextAnchor anchorPoint
	{
		get { return _anchorPoint; }
		set { _anchorPoint = value;
			UpdateMesh(_nineSlice);
		}
	}

	//Width in world coordinates
	public float width
	{
		get { return _width; }
		set { _width = value;
			UpdateMesh(_nineSlice);
		}
	}
	
	//Height in world cooridinates
	public float height
	{
		get { return _height; }
		set { _height = value;
			UpdateMesh(_nineSlice);
		}
	}
	
	//Should this elment be treated for 9 slicing? False if other than an image
	public bool nineSlice
	{
		get { return _nineSlice; }
		// The mesh is rebuilt only when the flag actually changes, and it is built with the new
		// value before the field is stored.
		set { if(_nineSlice != value){ UpdateMesh(value); } _nineSlice = value; }
	}

	//The inner part of a sliced object. theese will be keep
	//as normal means these are the pixels not to be scaled on
	//non-uniform stretch
	public Vector4 inside
	{
		get { return _inside; }
		set { _inside = value;
			// Setting inside or border always rebuilds as sliced, even when nineSlice is false.
			UpdateMesh(true);
		}
	}
	
	//How big the 9 slices are from the texture coords of the image
	//This will be how many pixels are cut out to be used as a sliced 
	//area.
	public Vector4 border
	{
		get { return _border; }
		set { _border = value; 
			UpdateMesh(true);
		}
	}
	
	//Allow changing the ID
	public void UpdateElementID(string elementID)
	{
		_elementID = elementID;
	}

	protected virtual void Start()
	{		
		//Do orientation fixes here
		if(_stretch)
		{
			// Stretch spans the viewport from corner (0,1) to corner (1,0) at depth 1. This runs
			// before the first mesh build, so the mesh uses the stretched size.
			Vector3 v1 = GameUI.instance.GetViewportPosition( new Vector2(0,1), 1);
			Vector3 v2 = GameUI.instance.GetViewportPosition( new Vector2(1,0), 1);
			_width = (v2.x-v1.x);
			_height = (v1.y-v2.y);
		}
		//Generate the first mesh & material instance for this element 
		UpdateGraphic(_graphic);
		UpdateMesh(_nineSlice);
	}
	
	//Naive sorting implementation, shorter to longer
	public int CompareTo(IElement other)
	{
		if(depth < other.depth)
		{
			return -1;
		}
		if(depth > other.depth)
		{
			return 1;
		}
		return 0;
	}
	
	protected void UpdateGraphic(Texture graphic)
	{
		_graphic = graphic;
		if(graphic != null)
		{
			// A strongly negative bias makes sampling favour the sharpest mip level.
			graphic.mipMapBias = -30.0f;
		}
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if(meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		}
		if(_graphic != null)
		{
			if(meshRenderer.sharedMaterial == null)
			{
				//Generate material representing the skin, more shader attributes will be exposed
				meshRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
				_createdMaterial = true;
			}
			//Logic for runtime change of textures
			if(Application.isPlaying)
			{
				// At runtime, the .material accessor instances the material only when the texture
				// differs. This avoids a per-object copy on redundant sets.
				if( _graphic != meshRenderer.sharedMaterial.mainTexture )
				{
					meshRenderer.material.SetTexture("_MainTex",_graphic);
				}
			}
			else			
			{
				// In the editor, the shared material is edited directly, because instancing
				// outside play mode leaks materials into the scene.
				meshRenderer.sharedMaterial.SetTexture("_MainTex",_graphic);
			}
		}
	}

	private void OnDestroy()
	{
		if(_createdMaterial)
		{
			// Only a material this component created itself is destroyed, so shared project
			// materials are left untouched.
			Destroy(meshRenderer.sharedMaterial);
		}
		if(_mesh)
		{
			DestroyImmediate(_mesh);
		}
	}
	
	protected void UpdateMesh(bool sliced = false)
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		float halfWidth = width * 0.5f;
		float halfHeight = height * 0.5f;
		Vector3 offset = Vector3.zero;

		// The offset moves the plane so the anchor corner or edge sits on the pivot. For example,
		// UpperLeft with 10x10 centres the plane at (5,-5). MiddleCenter and the default keep it
		// centred.
		switch(anchorPoint)
		{
			case TextAnchor.UpperLeft: 
			{
				offset.x += halfWidth;
				offset.y -= halfHeight;
			}
			break;
			
			case TextAnchor.UpperCenter: 
			{
				offset.y -= halfHeight;
			}
			break;
			
			case TextAnchor.UpperRight: 
			{
				offset.y -= halfHeight;
				offset.x -= halfWidth;
			}
			break;
			
			case TextAnchor.MiddleLeft: 
			{
				offset.x += halfWidth;
			}
			break;
			
			case TextAnchor.MiddleRight: 
			{
				offset.x -= halfWidth;
			}
			break;

			case TextAnchor.LowerLeft: 
			{
				offset.x += halfWidth;
				offset.y += halfHeight;
			}
			break;
			
			case TextAnchor.LowerCenter: 
			{
				offset.y += halfHeight;
			}
			break;			
			
			case TextAnchor.LowerRight: 
			{
				offset.y += halfHeight;
				offset.x -= halfWidth;
			}
			break;
		}

		if(_mesh)
		{
			Destroy(_mesh);
		}
		if(!sliced)
		{
			meshFilter.mesh = PlaneGenerator.GenerateBasicPlane(_width,_height,offset);
		}
		else
		{
			meshFilter.mesh = PlaneGenerator.GenerateSlicedMesh(_inside,_width,_height,offset,_border);
		}
		
		// Kept so OnDestroy, or the next rebuild, can free it.
		_mesh = meshFilter.sharedMesh;
	}
	
	GameObject IElement.gameObject { get { return gameObject; } }

	public string ID { get { return elementID; } set { elementID = value; } }
	public int type { get; set; }
	public bool isSelected { get; set; }
	// Hides this graphic's own renderer only (the dialog bubble's text is a child and stays).
	public bool hideGraphic { get { return !renderer.enabled; } set { renderer.enabled = !value; } }
}
