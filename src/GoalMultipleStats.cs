/*
 * Completes once both statA and statB reach targetValue, adding 50 percent for each one that has.
 */
using UnityEngine;

public class GoalMultipleStats : CustomGoal {
   public StatValue statA;
   public StatValue statB;
   public int targetValue;

   public override void ResetGoal() {
      base.ResetGoal();
   }

   public override void UpdateGoal() {
      base.UpdateGoal();

      // Recomputed from zero every update, so a stat falling below target lowers the percentage.
      percentComplete = 0;

      if( statA.currentValue >= targetValue ) {
         percentComplete += 50;
      }
      if( statB.currentValue >= targetValue ) {
         percentComplete += 50;
      }

      if( percentComplete == 100 ) {
         isComplete = true;
      }
   }
}
