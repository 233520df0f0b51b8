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
		// Thresholds scale by device dpi / defaultDPI. For example, 10 at default 160 on a 320 dpi
		// device gives 20. defaultDPI must not be 0.
		uiCam.touchDragThreshold = dragThreshold * Singleton<GUIManager>.Instance.dpi / defaultDPI;
		uiCam.touchClickThreshold = tapThreshold * Singleton<GUIManager>.Instance.dpi / defaultDPI;
	}

}
