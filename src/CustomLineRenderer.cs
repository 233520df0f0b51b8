using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Line drawn as a mesh strip in the XY plane, with a width and colour per vertex. Positions are
/// in this object's space; the mesh is rebuilt in LateUpdate after a change.
/// </summary>
public class CustomLineRenderer : MonoBehaviour {

	public Vector2 uvScale = new Vector2(1, 1);
	private List<CustomLineVertex> vertices = new List<CustomLineVertex>();
	private Mesh mesh;
	private bool changed = true;
	private Vector2 builtUVScale;

	void Awake() {
		if (GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		mesh = new Mesh();
		mesh.MarkDynamic();
		filter.mesh = mesh;
	}

	public void SetVertexCount(int count) {
		while (vertices.Count < count)
			vertices.Add(new CustomLineVertex());
		if (vertices.Count > count)
			vertices.RemoveRange(count, vertices.Count - count);
		changed = true;
	}

	public void SetPosition(int index, Vector3 position) {
		vertices[index].position = position;
		changed = true;
	}

	public Vector3 GetPosition(int index) {
		return vertices[index].position;
	}

	// Widths and colours run from start at the first vertex to end at the last.
	public void SetWidth(float start, float end) {
		for (int i = 0; i < vertices.Count; i++)
			vertices[i].width = Mathf.Lerp(start, end, Fraction(i));
		changed = true;
	}

	public void SetWidth(int index, float width) {
		vertices[index].width = width;
		changed = true;
	}

	public void SetColor(Color start, Color end) {
		for (int i = 0; i < vertices.Count; i++)
			vertices[i].color = Color.Lerp(start, end, Fraction(i));
		changed = true;
	}

	float Fraction(int index) {
		return vertices.Count > 1 ? index / (vertices.Count - 1f) : 0f;
	}

	void LateUpdate() {
		if (!changed && builtUVScale == uvScale)
			return;
		changed = false;
		builtUVScale = uvScale;
		int count = vertices.Count;
		mesh.Clear();
		if (count < 2)
			return;
		Vector3[] verts = new Vector3[count * 2];
		Vector2[] uv = new Vector2[count * 2];
		Color[] colors = new Color[count * 2];
		int[] triangles = new int[(count - 1) * 6];
		for (int i = 0; i < count; i++) {
			// The side offset is perpendicular to the line through the neighbouring vertices.
			Vector3 along = vertices[Mathf.Min(i + 1, count - 1)].position - vertices[Mathf.Max(i - 1, 0)].position;
			Vector3 side = new Vector3(-along.y, along.x, 0f).normalized * vertices[i].width * 0.5f;
			verts[i * 2] = vertices[i].position + side;
			verts[i * 2 + 1] = vertices[i].position - side;
			uv[i * 2] = new Vector2(Fraction(i) * uvScale.x, uvScale.y);
			uv[i * 2 + 1] = new Vector2(Fraction(i) * uvScale.x, 0f);
			colors[i * 2] = vertices[i].color;
			colors[i * 2 + 1] = vertices[i].color;
			if (i < count - 1) {
				int t = i * 6, v = i * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 2;
				triangles[t + 2] = v + 1;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 2;
				triangles[t + 5] = v + 3;
			}
		}
		mesh.vertices = verts;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
