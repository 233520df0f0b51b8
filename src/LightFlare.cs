/*
 * Registers this object in the graphics manager's light-flare list for its whole lifetime, and
 * deactivates it on wake and on every enable while light flares are turned off in the current
 * graphics settings.
 */
using UnityEngine;

public class LightFlare : MonoBehaviour
{
	GameObject thisObj;
	GraphicsManager graphicsManager;

	void Awake ()
	{
		thisObj = gameObject;
		graphicsManager = Singleton<GraphicsManager>.Instance;
		graphicsManager.lightFlares.Add(thisObj);

		if(!graphicsManager.currentGraphicsSettings.enableLightFlares)
		{
			thisObj.SetActive(false);
			return;
		}
	}

	void OnEnable ()
	{
		if(!graphicsManager.currentGraphicsSettings.enableLightFlares)
		{
			thisObj.SetActive(false);
		}
	}

	void OnDestroy ()
	{
		graphicsManager.lightFlares.Remove(thisObj);
	}
}
