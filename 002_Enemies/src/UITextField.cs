using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Text label that loads a language font, then fits, wraps or tints its text inside a width by
/// height box.
/// </summary>
[RequireComponent(typeof(TextMesh))]
[RequireComponent(typeof(MeshRenderer))]
public class UITextField : MonoBehaviour, IValue
{
	const float kAutoResizeColliders = 0.2f;

	[SerializeField]
	public string 		_elementID;
	
	#region Props
	public string uuid { get { return _elementID; } set { UpdateElementID( value ); }}

	public int depth{ get{ return (int)(this.transform.localPosition.z); } }
	public bool visible { get { return this.gameObject.activeInHierarchy; } set { this.gameObject.SetActive( value ); }}
	public new GameObject gameObject { get { return base.gameObject; }}
	public Font font { get { return _font; } set { _font = value; }}
	
	#endregion

	public Color _fontColor = Color.white; // only used for rich text
	
	// testing maxCharactersPerLine when not using resizeText
	// not measure based, just character length limited and no text wraps
	// so this will need to be set to accomodate largest possible strings
	public int maxCharactersPerLine = 20; // if it contains a \n then it is a forced newline
	public bool rescaleForSmallDevices = false;
	
	// used for resizing the rect bounds of the text, also to keep the text within some bounds
	public float width;
	public float height;

	// Use this to specify which font localized text should pull from, if we can't load the language
	// specific font using the 4-letter language code, get the one at this index in LanguageFonts
	public int localizerFontIndex = 0;

	public TextMesh _textMesh;
	private Font _font;
	private FontMap fontMap;

    public string localizationKey = string.Empty;
    
    public bool autoResize = true;

    public bool wrapLines = true;
	
    float originalCharacterSize = 0;
	
	/// <summary>
	/// Font has to be loaded before InitTextField, because that copies the font and its material
	/// onto the TextMesh and renderer.
	/// </summary>
	public void Awake()
	{
		_textMesh = this.gameObject.GetComponent<TextMesh>();

		// load the correct font including modifiers (Locaizer) before running init functions
		InitializeFont();
		InitTextField();
		
		if (rescaleForSmallDevices && Screen.height < 768)
		{
			_textMesh.characterSize *= 1.2f;
			// The limit drops by a fifth, so lines of 20% larger glyphs keep within the width, e.g.
			// 20 becomes 16.
			maxCharactersPerLine = Mathf.FloorToInt(maxCharactersPerLine * (1.0f - 0.2f));
		}
		// Taken after any small-screen scaling; Resize and WrapLines measure from this size, not
		// from the last fitted one.
		originalCharacterSize = _textMesh.characterSize;
		
		if (!string.IsNullOrEmpty(localizationKey))
		{
			SetValue(Localizer.GetLocalizedString(localizationKey));
		}
	}
	
	public void InitializeFont()
	{
		Font[] languageFonts = Localizer.GetLanguageFonts();
		
		// Falls back to the current language font when the index goes past the end of
		// LanguageFonts.
		if (languageFonts.Length <= localizerFontIndex)
		{
			font = Localizer.GetLanguageFont();
		}
		else
		{
			font = languageFonts[localizerFontIndex];
		}

		// Attempt to retrieve an associated FontMap object
		this.fontMap = Resources.Load("FontMaps/" + font.name) as FontMap;
	}
	
	void InitTextField()
	{
		_textMesh.font = font;
		this.renderer.sharedMaterial = font.material;
		
		// Tinting by material is for plain text only; rich text gets its colour from ColorText in
		// SetValue.
		if (!_textMesh.richText)
		if ( _fontColor != this.renderer.sharedMaterial.color)
		{
			// A white colour leaves the shared material alone, so nothing is copied for the most
			// common case.
			if (_fontColor.r != 1 || _fontColor.g != 1 || _fontColor.b != 1)
			{
				// Reading renderer.material gives this renderer its own copy, so other labels that
				// share the font are not tinted.
				Material fontMat = this.renderer.material; // need to copy because of the hack to save memory
				if (fontMat == null) fontMat = font.material;

				// because we cant set COLOR with vanilla material, we must use glyph uvs
				// to color in. This means we must change the shader
				fontMat.SetColor("_Color", _fontColor);
			}
		}
	}
	
    public void UpdateElementID( string imageID )
	{
		_elementID = imageID;
	}
	
	/// <summary>
	/// Runs on every enable and language change, so the font and localized text always match the
	/// current language.
	/// </summary>
	public void Refresh()
	{
		InitializeFont();
		InitTextField();
		
		// Only run this code if localization key provided
		if (!string.IsNullOrEmpty(localizationKey))
		{
			SetValue(Localizer.GetLocalizedString(localizationKey));
		}
	}

	public void OnEnable()
	{
		Refresh();
	}

	public void OnUpdateLanguage()
	{
		Refresh();
	}
	
	/// <summary>
	/// Null and empty both hide the label; the next non-empty value shows it again.
	/// </summary>
	public void SetValue (System.Object newValue)
	{
        if ( !_textMesh ) _textMesh = this.gameObject.GetComponent<TextMesh>();
		
		if (newValue == null) 
		{
            SetValue("");
            return;
        }

		string text;
		
        if (newValue is string) text = (string) newValue;
		else text = newValue.ToString();
		
		// set text to none
		if(string.IsNullOrEmpty(text))
		{
			_textMesh.text = "";
			visible = false;
		}
		else
		{
			// wasn't null, but currently set to "" so bring back visibility)
			if (_textMesh.text == "" && visible == false) visible = true;
			
			if (autoResize)
			{
				text = Resize(text);
			}
	
			// apply color if we're using rich text which overrides the default for the entire textfield
			if (_textMesh.richText)
			{
				_textMesh.text = ColorText(text, _fontColor);
			}
			else
			{
				_textMesh.text = text;
			}
		}
	}
	
	/// <summary>
	/// Newlines are removed first, so the later Contains("\n") check is always true and
	/// maxCharactersPerLine is the only thing that stops basic wrapping.
	/// </summary>
	public string Resize(string input)
	{
		input = input.Replace("\n", string.Empty);
		
		// only resize when the text is past our max length  assuming we're using resize
		if (this.fontMap != null && this.width > 0 && this.height > 0)
		{
			// this is pretty still pretty slow and clunky
			float resultingCharSize;
			input = fontMap.FitToRect(input, width, height, originalCharacterSize, out resultingCharSize, wrapLines);
			_textMesh.characterSize = resultingCharSize;
		}
		else if (input.Length > maxCharactersPerLine && !input.Contains("\n")) {
			input = WrapTextBasic (input);
		}
		return input;
	}
	
	public string ColorText(string text, Color c)
	{
		return "<color=" + ToHex(c) + ">" + text + "</color>";
	}
	
    public string WrapLines (string input)
	{
		float resultingCharSize;
		string output = fontMap.WrapLines(input, width / originalCharacterSize, out resultingCharSize);

		return output;
	}
	
	/// <summary>
	/// Greedy wrap by character count, breaking lines on single spaces.
	/// </summary>
	public string WrapTextBasic (string text)
	{
		List<string> lines = new List<string>();
		string[] words = text.Split(new char[]{' '});
		StringBuilder currentLine = new StringBuilder();
		int lengthOfNextWord = 0;
		int lengthOfCurrentLine = 0;
		
		foreach (string word in words)
		{
			// Colour tags have no width on screen, so they are left out of the count, e.g.
			// "<color=#ff0000>Hi</color>" counts as 2.
			lengthOfNextWord = word.Length;
			// strip string of color tags, assuming we won't be using any other tags that must be <..>
			if (word.Contains("<"))
			{
				Regex matchTags = new Regex(@"<(.*?)>");
			    MatchCollection allMatches = matchTags.Matches(word);
			    foreach(Match match in allMatches)
				{
					lengthOfNextWord -= match.Length;
				}
			}
			
			lengthOfCurrentLine += lengthOfNextWord + 1; // add 1 for whitespace
			
			// A line breaks once its count, with one space per word, reaches the limit, so a line
			// holds at most maxCharactersPerLine - 1 counted characters.
			if (lengthOfCurrentLine >= maxCharactersPerLine)
			{
				string append = currentLine.ToString();
				
				// A first word that is too long on its own would leave an empty line before it;
				// this skips that line.
				if (!string.IsNullOrEmpty(append))
				{
					lines.Add(append);
				}
				
				currentLine.Length = 0;
				// The new line starts with the word that overflowed.
				lengthOfCurrentLine = lengthOfNextWord + 1;
			}
			
			currentLine.Append(word);
			// Every line keeps a trailing space, including the last one.
			currentLine.Append(" ");
		}
		
		//add leftover text
		lines.Add(currentLine.ToString());
		
		// return reconstructed array
		text = string.Join("\n", lines.ToArray());

		return text;
	}

    /// <summary>
    /// Alpha is dropped; the result is a lowercase "#rrggbb", e.g. (255,0,128) gives "#ff0080".
    /// </summary>
    public string ToHex(Color32 c)
	{
	    return "#" + c.r.ToString("X2").ToLower()
	        + c.g.ToString("X2").ToLower() + c.b.ToString("X2").ToLower();
	}
	
	public object GetValue()
	{
		return _textMesh.text;
	}

	// DEPTH  FOR NOW only on Z axis
	public int CompareTo( IElement other )
	{
		if(this.depth < other.depth) return 1;
		else if(this.depth > other.depth) return -1;
		return 0;
	}

	/// <summary>
	/// Draws the width by height box in the editor, moved so it sits on the TextMesh anchor.
	/// </summary>
	void OnDrawGizmos()
	{
		TextMesh tm = GetComponent<TextMesh>();
		
		float x1 = (-width);
		float x2 = (width);
		float y1 = (height);
		float y2 = (-height);

		Vector3 botLeft = ((transform.right * x1) + (transform.up * y2)) * 0.5f;
		Vector3 botRight = ((transform.right * x2) + (transform.up * y2)) * 0.5f;
		Vector3 topLeft = ((transform.right * x1) + (transform.up * y1)) * 0.5f;
		Vector3 topRight = ((transform.right * x2) + (transform.up * y1)) * 0.5f;
		
		if (tm.anchor == TextAnchor.LowerCenter)
		{
			Vector3 center = transform.position + (transform.up * height * 0.5f);
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.LowerLeft)
		{
			Vector3 center = transform.position + ((transform.up * height) + (transform.right * width)) * 0.5f;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.LowerRight)
		{
			Vector3 center = transform.position + ((transform.up * height) + (transform.right * -width)) * 0.5f;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.MiddleCenter)
		{
			Vector3 center = transform.position;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.MiddleLeft)
		{
			Vector3 center = transform.position + transform.right * width * 0.5f;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.MiddleRight)
		{
			Vector3 center = transform.position + transform.right * -width * 0.5f;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.UpperCenter)
		{
			Vector3 center = transform.position + transform.up * -height * 0.5f;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.UpperLeft)
		{
			Vector3 center = transform.position + ((transform.up * -height) + (transform.right * width)) * 0.5f;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else if (tm.anchor == TextAnchor.UpperRight)
		{
			Vector3 center = transform.position + ((transform.up * -height) + (transform.right * -width)) * 0.5f;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		else
		{
			Vector3 center = transform.position;
			botLeft += center;
			botRight += center;
			topLeft += center;
			topRight += center;
		}
		
		Gizmos.DrawLine (topLeft, topRight);
		Gizmos.DrawLine (topRight, botRight);
		Gizmos.DrawLine (botRight, botLeft);
		Gizmos.DrawLine (botLeft, topLeft);
	}

	public string ID { get { return uuid; } set { uuid = value; } }
	public int type { get; set; }
	public bool isSelected { get; set; }
	public bool textEnabled { get { return renderer.enabled; } set { renderer.enabled = value; } }
}
