/*
 * Singleton holding shared shadow length, direction, material and UV position, set in the
 * inspector.
 */
using UnityEngine;

public class ShadowManager : Singleton<ShadowManager>
{
	[Range( 0, 2 )]
	public float shadowLength;
	[Range( -3, 3 )]
	public float shadowDirection;

	public Material shadowMaterial;
	public Vector2 UvPosition = new Vector2( 0.375f, 0.01f );

}
