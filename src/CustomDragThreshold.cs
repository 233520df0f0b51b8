using UnityEngine;

[RequireComponent(typeof(UICamera))]
public class CustomDragThreshold : MonoBehaviour 
{

	public float dragThreshold;
	public float tapThreshold;
	public float defaultDPI;

	void Start () 
	{
		UICamera uiCam = GetComponent<UICamera>();
		// Thresholds scale by defaultDPI / device dpi. For example, 10 at default 160 on a 320 dpi
		// device gives 5. The dpi must not be 0.
		uiCam.touchDragThreshold = dragThreshold * defaultDPI / Singleton<GUIManager>.Instance.dpi;
		uiCam.touchClickThreshold = tapThreshold * defaultDPI / Singleton<GUIManager>.Instance.dpi;
	}

}
