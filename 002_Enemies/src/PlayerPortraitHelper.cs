/*
 * Loads the two player portrait textures from Resources once, in the static constructor, and tells
 * whether a given texture is one of them by comparing it with both; GetNodePortrait returns null
 * for any node.
 */
using UnityEngine;

public static class PlayerPortraitHelper {
	private const string MomokoWonderPortrait = "Portraits/portrait_WonderMomo";
	private const string MomokoPortrait = "Portraits/portrait_Momoko";

	private static Texture2D mainPortrait;
	private static Texture2D altPortrait;

	static PlayerPortraitHelper() { Init(); }
	/// <summary>
	/// Loads both portraits; the static constructor runs it before any comparison.
	/// </summary>
	private static void Init() {
		mainPortrait = (Texture2D)(Resources.Load(MomokoWonderPortrait, typeof(Texture2D)));
		altPortrait = (Texture2D)(Resources.Load(MomokoPortrait, typeof(Texture2D)));
	}

	public static bool IsPlayerPortrait(Texture2D potrait) {
		return potrait == mainPortrait || potrait == altPortrait;
	}

	public static Texture2D GetNodePortrait(DialogNode node, bool isMainPortrait) {
		return null;
	}
}
