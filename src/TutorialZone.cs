/*
 * Describes one tutorial section. Each CreateZone call counts an attempt, inserts keypoints into
 * the terrain from the last used position, computes the zone's end position and then optionally
 * resets popups and goals. failCount starts at -1 so the first CreateZone makes it 0; ResetZone
 * restores that state.
 */
using UnityEngine;

[System.Serializable]
public class TutorialZone
{
	public string name;
	public bool preventJump;
 	public FailType failType;
	public int resetPopupsOnFailCount;
	public PopupTrigger[] popupTriggers;
	public Goal[] goals;
	public Keypoint[] keypoints;
	private int failCount = -1;
	public bool resetPopupsOnFail = true;
	public bool resetGoalsOnFail = true;
	[HideInInspector] public Vector3 startPosition;
	[HideInInspector] public Vector3 endPosition;

	public void CreateZone () {
		failCount++;

		if(failCount == 0) {
			// preventJump is pushed to the manager only on the first creation, not on retries.
			Singleton<TutorialManager>.Instance.preventJump = preventJump;
		}

		startPosition = TerrainManager.keypoints.lastUsedPosition;
		endPosition = startPosition;

		// End is the start plus summed offsets, e.g. widths 10 and 5 with heights 2 and -1 give
		// start + (15, 1).
		for(int i = 0; i < keypoints.Length; i++){
			endPosition.x += keypoints[i].width;
			endPosition.y += keypoints[i].height;
		}

		Singleton<TerrainManager>.Instance.InsertKeypoints(ref Singleton<TutorialManager>.Instance.currentZone.keypoints, false);

		// reset popup status
		if(resetPopupsOnFail && resetPopupsOnFailCount > 0 && failCount > 0 && failCount % resetPopupsOnFailCount == 0){
			ResetPopups();
		}

		// reset goal status
		if(resetGoalsOnFail){
			ResetGoals();
		}
	}

	public void ResetZone(){
		ResetPopups();
		ResetGoals();
		failCount = -1;
	}

	private void ResetPopups(){
		for(int i = 0; i < popupTriggers.Length; i++){
			popupTriggers[i].triggered = false;
			popupTriggers[i].currentStep = 0;
		}
	}

	private void ResetGoals(){
		for(int i = 0; i < popupTriggers.Length; i++){
			// Zone-goal triggers are pointed back at this zone, while other goal triggers reset
			// their own goal.
			if(popupTriggers[i].triggerType == PopupTrigger.TriggerType.GoalComplete && popupTriggers[i].useZoneGoal){
				popupTriggers[i].parentZone = this;
			}else if(popupTriggers[i].triggerType == PopupTrigger.TriggerType.GoalComplete){
				popupTriggers[i].goal.ResetGoal();
			}
		}
		for(int i = 0; i < goals.Length; i++){
			goals[i].ResetGoal();
		}
	}
 
	public enum FailType {Reset, Loop}
}
