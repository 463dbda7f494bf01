using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Character widths of one font (Resources/FontMaps/&lt;font name&gt;), measured at character size 1,
/// used to wrap text into a width and to shrink it into a box.
/// </summary>
public class FontMap : ScriptableObject
{
	public string characters = string.Empty;
	public float[] widths = new float[0];
	public float defaultWidth = 0.5f;
	public float lineHeight = 1f;
	public float minCharacterSize = 0.01f;

	public float GetWidth(char c)
	{
		int index = characters.IndexOf(c);
		return index >= 0 && index < widths.Length ? widths[index] : defaultWidth;
	}

	public float MeasureLine(string line)
	{
		float width = 0f;
		foreach (char c in line)
			width += GetWidth(c);
		return width;
	}

	/// <summary>
	/// Breaks the text on spaces so no line is wider than maxWidth (at character size 1); a single
	/// word wider than that keeps a line of its own. widest is the width of the widest line.
	/// </summary>
	public string WrapLines(string input, float maxWidth, out float widest)
	{
		List<string> lines = new List<string>();
		StringBuilder line = new StringBuilder();
		float lineWidth = 0f;
		float spaceWidth = GetWidth(' ');
		widest = 0f;

		foreach (string word in input.Split(' '))
		{
			float wordWidth = MeasureLine(word);
			if (line.Length > 0 && lineWidth + spaceWidth + wordWidth > maxWidth)
			{
				lines.Add(line.ToString());
				widest = Mathf.Max(widest, lineWidth);
				line.Length = 0;
				lineWidth = 0f;
			}
			if (line.Length > 0)
			{
				line.Append(' ');
				lineWidth += spaceWidth;
			}
			line.Append(word);
			lineWidth += wordWidth;
		}
		lines.Add(line.ToString());
		widest = Mathf.Max(widest, lineWidth);

		return string.Join("\n", lines.ToArray());
	}

	/// <summary>
	/// Shrinks the character size from characterSize until the text (wrapped to the width when
	/// wrapLines is set) fits the width by height box.
	/// </summary>
	public string FitToRect(string input, float width, float height, float characterSize, out float resultingCharSize, bool wrapLines)
	{
		float size = characterSize;
		string output = input;
		while (true)
		{
			float widest;
			if (wrapLines)
			{
				output = WrapLines(input, width / size, out widest);
			}
			else
			{
				output = input;
				widest = MeasureLine(input);
			}
			int lineCount = output.Split('\n').Length;
			if ((widest * size <= width && lineCount * lineHeight * size <= height) || size * 0.9f < minCharacterSize)
				break;
			size *= 0.9f;
		}
		resultingCharSize = size;
		return output;
	}
}
