/*
 * Tags a score popup as chain or single and caches its GameObject, Transform and UILabel in Awake.
 */
using UnityEngine;
using System;

public class ScoreMessage : MonoBehaviour {
	
	public enum Type {Chain, Single}
	public Type type;
	
	[NonSerialized] public UILabel label;
	[NonSerialized] public Transform thisTrans;
	[NonSerialized] public GameObject thisObj;
	
	
	void Awake () {
		thisObj = gameObject;
		thisTrans = transform;
		label = gameObject.GetComponent<UILabel>();
	}
}
