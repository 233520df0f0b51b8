// Stand-in for the sprite-batching library's Sprite (outside library): one quad of a SpriteController batch; nothing is drawn, nor read back.
using UnityEngine;

public class Sprite
{
	public Vector2 lowerLeftUV, uvDimensions;

	public void SetColor(Color c) { }
	public void SetSizeXY(float w, float h) { }
	public void SetSizeXZ(float w, float h) { }
	public void SetSizeYZ(float w, float h) { }
}
