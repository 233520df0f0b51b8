using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On-screen list of recent debug messages; each one is shown for messageTime seconds.
/// </summary>
public class MessageList : Singleton<MessageList> {

	public float messageTime = 3f;
	private List<string> messages = new List<string>();
	private List<float> times = new List<float>();

	public void AddMessage(string message) {
		messages.Add(message);
		times.Add(Time.realtimeSinceStartup + messageTime);
	}

	void OnGUI() {
		while (times.Count > 0 && times[0] < Time.realtimeSinceStartup) {
			messages.RemoveAt(0);
			times.RemoveAt(0);
		}
		for (int i = 0; i < messages.Count; i++)
			GUILayout.Label(messages[i]);
	}
}
