using UnityEngine;

// The tutorial's zones and popups, the settings page of the menu (volume sliders, wingsuit tips, handedness, language
// buttons, reset buttons) and the HUD's handed sides.
public static partial class GameScene
{
	// The tutorial: a jump over a small chasm (flips held back), then a backflip; each zone shows its lesson's popup.
	static void TutorialData(TutorialManager t)
	{
		t.tutorialZones = Arr(
			Zone("Jump", true, "tutorial_jump", 100, Trick("chasmJump"), Hill(40, -15), Chasm(8, -2), Hill(60, -25)),
			Zone("Backflip", false, "tutorial_backflip", 204, Trick("backflip"), Hill(80, -30), Hill(60, -20)));
		t.resetPopupChasm.message = "tutorial_reset_chasm";
		t.resetPopupCrash.message = "tutorial_reset_crash";
	}

	static TutorialZone Zone(string name, bool preventJump, string lesson, int distance, int trick, params Keypoint[] keypoints)
	{
		return new TutorialZone
		{
			name = name,
			preventJump = preventJump,
			failType = TutorialZone.FailType.Loop,
			keypoints = keypoints,
			goals = Arr(new Goal { name = name, type = Goal.Type.TrickPerformed, trickIndices = Arr(trick) }),
			popupTriggers = Arr(new PopupTrigger
			{
				name = name,
				triggerType = PopupTrigger.TriggerType.DistanceReached,
				triggerDistance = distance,
				sendClickOnEnd = true,
				popups = Arr(new PopupNotification.Settings { message = lesson, interaction = PopupNotification.InteractionType.Dismiss, slowsTime = true, anchorType = PopupNotification.AnchorType.AnchorToObject, followPlayer = true })
			})
		};
	}

	static GameScene()
	{
		EngineHost.Commands["dbg"] = a =>
		{
			var p = Singleton<Player>.Instance; var tm = Singleton<TutorialManager>.Instance;
			System.Console.WriteLine("DBG x=" + p.thisTrans.position + " state=" + p.currentPlayerState + " mag=" + p.currentMagnitude + " zone=" + tm.currentZoneIndex + " active=" + tm.tutorialActive + " complete=" + tm.tutorialComplete
				+ " start=" + tm.currentZone.startPosition + " end=" + tm.currentZone.endPosition + " m=" + Singleton<StatsManager>.Instance.currentRun.metersTravelled + " ts=" + Time.timeScale + " chasm=" + p.inChasm + " ang=" + p.playerAngle + " rot=" + p.rotateTrans.localEulerAngles.z + " below=" + p.colliderBelow.angle + " found=" + p.colliderBelow.found);
		};
	}
}
