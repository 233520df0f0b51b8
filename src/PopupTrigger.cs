/*
 * Decides when a tutorial popup sequence appears and walks through its steps. CheckTrigger is
 * polled and calls Trigger when an item becomes visible, a distance is reached or goals complete.
 * Trigger marks the trigger as used and starts step 0 after triggerDelay, running on
 * TutorialManager. Each spawned popup that is not the last one receives this trigger and the next
 * step number, and TriggerStep spawns that step.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PopupTrigger {

	public enum TriggerType {Manual, DistanceReached, ItemVisible, GoalComplete};

	// inspector
	public string name;
	[ReadOnly]
	public bool triggered;
	[ReadOnly]
	public int currentStep;
	public float triggerDelay;
	public bool sendClickOnEnd;
	public TriggerType triggerType;
	public Item.Selector itemTrigger;
	public int triggerDistance;
	public bool useZoneGoal;
	[System.NonSerialized]
	public TutorialZone parentZone;
	public Goal goal;
	public PopupNotification.Settings[] popups;

	/// <summary>
	/// For ItemVisible, Trigger is called for each visible active instance, but the triggered flag
	/// means only the first one sets the anchor.
	/// </summary>
	public void CheckTrigger() {
		if (triggered) 
			return;
		if (triggerType == TriggerType.ItemVisible) {
			ItemPoolManager.ItemPool[] pools = ItemManager.Instance.terrainItems[itemTrigger.index].pools;
			for (int j = 0; j < pools.Length; j++) {
				for (int i = 0, cachedInstancesLength = pools[j].instances.Count; i < cachedInstancesLength; i++) {
					if (pools[j].instances[i].gameObject.activeSelf) {
						if (CameraScript.IsVisible(pools[j].instances[i].transform.position.x)) {
							Trigger(pools[j].instances[i].transform);
						}
					}
				}
			}
		} else if (triggerType == TriggerType.DistanceReached) {
			if (StatsManager.Instance.currentRun.metersTravelled >= triggerDistance) {
				Trigger(Player.Instance.transform);
			}
		} else if (triggerType == TriggerType.GoalComplete) {
			if (useZoneGoal && parentZone != null && Goal.GoalsComplete(parentZone.goals)) {
				Trigger();
			} else if (!useZoneGoal && goal.isComplete) {
				Trigger();
			}
		}
	}

	public void TriggerStep(int step) {
		// Ignores calls for any step other than the one expected next, so the same step cannot be
		// spawned twice.
		if (step != currentStep) 
			return;
		TutorialManager.Instance.StartCoroutine(TriggerWithDelay(currentStep, 0f));
	}

	public void Trigger(Transform trans = null) {
		// Outside an active tutorial this returns without setting triggered, so the trigger can
		// still fire later.
		if (triggered || (!TutorialManager.Instance.tutorialActive && !TutorialManager.Instance.wingsuitTutorialActive)) 
			return;
		triggered = true;
		if (currentStep == 0) {
			for (int i = 0; i < popups.Length; i++) {
				// Anchors are filled only on the first step and only where none was set in the
				// inspector.
				if (popups[i].anchorType == PopupNotification.AnchorType.AnchorToObject && popups[i].followObject == null) {
					popups[i].followObject = trans;	
				}
			}
		}
		TutorialManager.Instance.StartCoroutine(TriggerWithDelay(0, triggerDelay));
	}

	public IEnumerator TriggerWithDelay(int step, float delay) {
		var timer = Time.time + delay;
		// Waits out the delay and keeps waiting while the game is paused with timeScale at 0.
		while (Time.time < timer || Time.timeScale == 0f) {
			yield return null;
		}
		var newPopup = PopupNotificationManager.Instance.SpawnPopup(popups[step], false);
		// Every step but the last advances currentStep and hands it to the popup.
		if (popups.Length > 1 && step < popups.Length - 1) {
			newPopup.dismissType = PopupNotification.DismissType.NextStep;
			newPopup.tutorialEvent = this;
			currentStep++;
			newPopup.nextStep = currentStep;	
		} else if (sendClickOnEnd) {
			newPopup.dismissType = PopupNotification.DismissType.SendClick;
		} else {
			newPopup.dismissType = PopupNotification.DismissType.Nothing;
		}
	}
}
