/*
 * Completes when the current run's meters travelled exceed the profile's best distance, with
 * progress as a percentage of that best.
 */
using UnityEngine;

/// <summary>
/// This goal must be completed once
/// </summary>
public class GoalBestDistance : CustomGoal {

   public override void UpdateGoal() {
      base.UpdateGoal();

      if( Singleton<StatsManager>.Instance.currentRun.metersTravelled > Singleton<StatsManager>.Instance.statsProfile.bestDistance ) {
         isComplete = true;
      }

      // For example, 150 meters against a best of 200 gives 75.
      percentComplete = (int)( ( (float)Singleton<StatsManager>.Instance.currentRun.metersTravelled / (float)Singleton<StatsManager>.Instance.statsProfile.bestDistance ) * 100 );
   }
}
