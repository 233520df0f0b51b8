using UnityEngine;

public class EveryplayManager : Singleton<EveryplayManager> {

	public bool use;		// Won't be using this for now
	public bool ready;		// True once the SDK is ready for recording and/or broadcasting and shows if recording is supported on the device
	public bool supported;  // True once the SDK has initialised and recording is supported
	
	void Start() {
		if(use) {
		}
	}
	
	/// <summary>
	/// Intended as a readiness callback. It always marks the system ready, and marks it supported
	/// only when enabled is true.
	/// </summary>
	public void ReadyForRecording(bool enabled){
		ready = true;
		
		if (enabled){
			// supported is never set back to false here, so once it is true a later call with
			// false leaves it true.
			supported = true;
		}
	}
}
