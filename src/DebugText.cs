using UnityEngine;

/// <summary>
/// Debug printer: writes the text to the log without its trailing line break.
/// </summary>
public static class DebugText {

	public static void Print(string text) {
		Debug.Log(text.TrimEnd('\n'));
	}
}
