/*
 * Plain data holding a glyph sprite, its names and paths, and its rectangle within the sprite.
 */
using UnityEngine;

public class GlyphInfo
{
	public Sprite sprite;

	public string controllerName;

	public string glyphName;

	public string glyphDefinePath;

	public string glyphCompanionPath;

	public Rect glyphRectInSprite;
}
