// Stand-in for the sprite-batching library's Sprite (outside library): one quad of a SpriteController batch, keeping its values; nothing is drawn.
using UnityEngine;

public class Sprite
{
	public GameObject client;
	public Vector2 lowerLeftUV, uvDimensions, size;
	public Vector3 offset, position;
	public Color color = Color.white;
	public bool hidden;

	public void SetColor(Color c) { color = c; }
	public void SetSizeXY(float w, float h) { size = new Vector2(w, h); }
	public void SetSizeXZ(float w, float h) { size = new Vector2(w, h); }
	public void SetSizeYZ(float w, float h) { size = new Vector2(w, h); }
}
