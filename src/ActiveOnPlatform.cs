/*
 * On Awake, stays active only on masked platforms and, if disableForDemo, only without a
 * DemoManager instance.
 */
using UnityEngine;

public class ActiveOnPlatform : MonoBehaviour
{
	[Mask]
	public Platform platforms;
	public bool disableForDemo = false;
 
	void Awake () {
		gameObject.SetActive((!disableForDemo || !Singleton<DemoManager>.Instance) &&
			PlatformManager.IncludesCurrentPlatform(platforms));
	}   
}   
