using UnityEngine;

public class GoalBackflipOverChasm : CustomGoal {
   /// <summary>
   /// Flips are counted from the run's timesFlipped stat between checks, so one jump can add
   /// several.
   /// </summary>
   public int flipsRequired = 1; // the number of backflips required before the player must pass over a chasm
   private int timesFlipped; // used to count how many times the player flips in an update
   private int progressValue; // number of times the player has completed the goal so far
   public int targetValue = 1; // number of times the player must complete the goal
   private int flipCount; // the number of times the player has flipped so far before crossing a chasm
   private int statCount;
   private bool overChasm; // has the player flipped over a chasm so far?

   public override void ResetGoal() {
      base.ResetGoal();

      flipCount = 0;
      overChasm = false;
      progressValue = 0;
   }

   public override void UpdateGoal() {
      base.UpdateGoal();

      if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.jumping ||
          Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.flipping ) {
         // Adds only the growth since the last update. The baseline is refreshed at the end of
         // every update, including when a reset happens in between.
         if( timesFlipped < Singleton<StatsManager>.Instance.currentRun.timesFlipped ) {
            flipCount += Singleton<StatsManager>.Instance.currentRun.timesFlipped - timesFlipped;
         }
         if( !overChasm ) {
            // A single frame in a chasm during the airborne phase is enough; the player does not
            // need to still be over it on landing.
            if( Singleton<Player>.Instance.inChasm ) {
               overChasm = true;
            }
         }
      } else if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.boarding ) {
         // successful landing, check condition
         if( flipCount >= flipsRequired && overChasm ) {
            progressValue++;
         }
         flipCount = 0;
         overChasm = false;
      } else {
         flipCount = 0;
         overChasm = false;
      }

      // Integer percentage. For example, 1 of 3 gives 33. A targetValue of 0 divides to infinity
      // or NaN, and the int cast of that is undefined.
      percentComplete = (int)( ( (float)progressValue / (float)targetValue ) * 100 );

      // check to see if player has completed goal
      if( progressValue >= targetValue ) {
         isComplete = true;
      }

      // Must run every frame, even on landing, or flips made on the ground would count toward the
      // next jump.
      timesFlipped = Singleton<StatsManager>.Instance.currentRun.timesFlipped;
   }
}
