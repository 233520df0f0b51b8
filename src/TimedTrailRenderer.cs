using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trail behind this object: each frame's position stays for lifeTime seconds, drawn through a
/// CustomLineRenderer that narrows from width to nothing at the tail.
/// </summary>
public class TimedTrailRenderer : MonoBehaviour {

	public float lifeTime = 1f;
	public float width = 1f;
	private List<Vector3> points = new List<Vector3>();
	private List<float> times = new List<float>();
	private CustomLineRenderer line;

	void Awake() {
		line = GetComponent<CustomLineRenderer>();
		if (line == null)
			line = gameObject.AddComponent<CustomLineRenderer>();
	}

	void OnEnable() {
		points.Clear();
		times.Clear();
	}

	void LateUpdate() {
		points.Insert(0, transform.position);
		times.Insert(0, Time.time);
		while (times.Count > 1 && Time.time - times[times.Count - 1] > lifeTime) {
			points.RemoveAt(points.Count - 1);
			times.RemoveAt(times.Count - 1);
		}
		line.SetVertexCount(points.Count);
		for (int i = 0; i < points.Count; i++)
			line.SetPosition(i, transform.InverseTransformPoint(points[i]));
		line.SetWidth(width, 0f);
	}
}
