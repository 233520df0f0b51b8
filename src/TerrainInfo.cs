/*
 * Carries a terrain lookup result: whether terrain was found, the matching keypoint or object, and
 * position, normal and direction kept as float pairs behind Vector2 properties.
 */
using UnityEngine;

public struct TerrainInfo
{
	public bool found;
	public Keypoint keypoint;
	public GameObject obj;
	public float height;
	public float angle;
	public float x;
	public float y;
	public float nx;
	public float ny;
	public float dx;
	public float dy;

	public Vector2 position
	{
		get { return new Vector3(x, y); }
		set { x = value.x; y = value.y; }
	}
	
	public Vector2 normal
	{
		get { return new Vector3(nx, ny); }
		set { nx = value.x; ny = value.y; }
	}

	public Vector2 direction
	{
		get { return new Vector3(dx, dy); }
		set { dx = value.x; dy = value.y; }
	}
}
