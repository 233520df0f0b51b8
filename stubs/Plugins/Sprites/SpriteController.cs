// Stand-in for the sprite-batching library's SpriteController (outside library): hands out sprites; nothing is drawn, so neither their order nor their place is kept.
using UnityEngine;

public class SpriteController : MonoBehaviour
{
	public Sprite AddSprite(GameObject client, float width, float height, Vector2 lowerLeftUV, Vector2 UVDimensions, Vector3 offset, bool billboarded, float bleedCrop)
	{
		return new Sprite();
	}

	public void RemoveSprite(Sprite s) { }
	public void ShowSprite(Sprite s) { }
	public void HideSprite(Sprite s) { }
	public void MoveToFront(Sprite s) { }
	public void MoveToBack(Sprite s) { }
	public void MoveInfrontOf(Sprite s, Sprite behind) { }
	public void Transform(Sprite s) { }
	public void TransformBillboarded(Sprite s) { }
	public void Transform(Sprite s, ref TerrainInfo terrainBelow, ref float shadowLength, ref float shadowDirection, ref float curveDepth, ref float slopeAdjust) { }
}
