/*
 * Plain data for one line point: position, color and width.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomLineVertex
{
	public Vector3 position = Vector3.zero;
	public Color color = Color.white;
	public float width = 1;
}
