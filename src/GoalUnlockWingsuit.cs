using UnityEngine;

/// <summary>
/// Check to make sure wingsuit is unlocked
/// </summary>
public class GoalUnlockWingsuit : CustomGoal {
   public override void UpdateGoal() {
      base.UpdateGoal();

      // Completes when the profile's wingsuit value equals 1.
      if( Singleton<StatsManager>.Instance.statsProfile.wingsuit == 1 ) {
         isComplete = true;
      }
   }
}
