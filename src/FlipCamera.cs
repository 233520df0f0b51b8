/*
 * Mirrors the attached camera's image left to right by negating x in its projection, inverting
 * triangle culling only while it renders.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FlipCamera : MonoBehaviour
{
	Camera thisCam;

	void Awake ()
	{
		thisCam = GetComponent<Camera>();
	}

	void OnPreCull ()
	{
		thisCam.ResetWorldToCameraMatrix();
		thisCam.ResetProjectionMatrix();
		thisCam.projectionMatrix = GetComponent<Camera>().projectionMatrix * Matrix4x4.Scale(new Vector3(-1, 1, 1));
	}

	void OnPreRender ()
	{
		GL.invertCulling = true;
	}

	void OnPostRender ()
	{
		GL.invertCulling = false;
	}
}
