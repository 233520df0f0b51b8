// Stand-in for the Audio Toolkit's AudioObject (outside library): one playing sound of the pool; silent.
using UnityEngine;

public class AudioObject : PoolableObject
{
	internal string audioID;
	internal float remaining;

	public float pitch { get; set; }
	public float volume { get; set; }

	public void Stop() { gameObject.SetActive(false); }

	void Update()
	{
		remaining -= Time.unscaledDeltaTime;
		if (remaining <= 0)
			Stop();
	}
}
