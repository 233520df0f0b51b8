/*
 * Deactivates its own game object once the camera can no longer see a point offset along x from
 * it. Checks start four seconds after each enable, repeat every checkInterval seconds and stop on
 * disable.
 */
using UnityEngine;

public class DisableWhenHidden : MonoBehaviour {

	public float checkInterval = 1f;
	public float offset = 10f;
	private GameObject thisObj;
	private Transform thisTrans;
	
	void OnEnable(){

		if(thisTrans == null || thisObj == null){
			thisTrans = transform;
			thisObj = gameObject;
		}

		InvokeRepeating("VisibilityCheck", 4f, checkInterval);
	}
	
	void OnDisable(){
		CancelInvoke("VisibilityCheck");
	}
	
	void VisibilityCheck(){
		if(!CameraScript.IsVisible(thisTrans.position.x + offset)){
			thisObj.SetActive(false);
		}
	}
	
}
