/*
 * Turns the required Collider2D back on each time this object is enabled, caching it on first use.
 */
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
public class RenableCollider : MonoBehaviour {
	private Collider2D thisCollider;
	// Use this for initialization
	void OnEnable () {
		if(thisCollider == null) thisCollider = GetComponent<Collider2D>();
		if(!thisCollider.enabled) thisCollider.enabled = true;
	}
}
