/*
 * Named easing curve families used to shape hills.
 */
using UnityEngine;

public enum HillShape {
	SineInOut,
	SineIn,
	SineOut,
	CircInOut,
	CircIn,
	CircOut,
	ExpoInOut,
	ExpoIn,
	ExpoOut,
	SineOutBack
}
