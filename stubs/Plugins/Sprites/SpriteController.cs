// Stand-in for the sprite-batching library's SpriteController (outside library): a batch keeping its sprites in draw order (last drawn in front).
using System.Collections.Generic;
using UnityEngine;

public class SpriteController : MonoBehaviour
{
	public readonly List<Sprite> sprites = new List<Sprite>();

	public Sprite AddSprite(GameObject client, float width, float height, Vector2 lowerLeftUV, Vector2 UVDimensions, Vector3 offset, bool billboarded, float bleedCrop)
	{
		var s = new Sprite { client = client, size = new Vector2(width, height), lowerLeftUV = lowerLeftUV, uvDimensions = UVDimensions, offset = offset };
		sprites.Add(s);
		Transform(s);
		return s;
	}

	public void RemoveSprite(Sprite s) { sprites.Remove(s); }
	public void ShowSprite(Sprite s) { s.hidden = false; }
	public void HideSprite(Sprite s) { s.hidden = true; }

	public void MoveToFront(Sprite s)
	{
		sprites.Remove(s);
		sprites.Add(s);
	}

	public void MoveToBack(Sprite s)
	{
		sprites.Remove(s);
		sprites.Insert(0, s);
	}

	public void MoveInfrontOf(Sprite s, Sprite behind)
	{
		sprites.Remove(s);
		sprites.Insert(sprites.IndexOf(behind) + 1, s);
	}

	public void Transform(Sprite s) { s.position = s.client.transform.position + s.offset; }
	public void TransformBillboarded(Sprite s) { Transform(s); }

	public void Transform(Sprite s, ref TerrainInfo terrainBelow, ref float shadowLength, ref float shadowDirection, ref float curveDepth, ref float slopeAdjust)
	{
		Transform(s);
	}
}
