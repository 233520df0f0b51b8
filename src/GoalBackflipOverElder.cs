using UnityEngine;

public class GoalBackflipOverElder : CustomGoal {
   public Elder.State elderState; // this is the state that the elder must be in when the player is backflipping
   public int flipsRequired = 1; // the number of backflips required before the player must land
   public int timesFlipped; // used to count how many times the player flips in an update
   public int progressValue; // number of times the player has completed the goal so far
   public int targetValue = 1; // number of times the player must complete the goal
   public int flipCount; // the number of times the player has flipped so far before landing
   public bool passedElder; // has the player passed the elder during this jump so far?

   public override void ResetGoal() {
      base.ResetGoal();

      flipCount = 0;
      passedElder = false;
      progressValue = 0;
   }

   public override void UpdateGoal() {
      base.UpdateGoal();

      // Returns before timesFlipped is refreshed, so flips made while no elder is active count on
      // the next jump once an elder appears.
      if( !Singleton<ElderManager>.Instance.elderActive || Singleton<ElderManager>.Instance.activeElder == null ) {
         return;
      }

      Elder activeElder = Singleton<ElderManager>.Instance.activeElder;

      if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.jumping ||
          Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.flipping ) {
         if( timesFlipped < Singleton<StatsManager>.Instance.currentRun.timesFlipped ) {
            flipCount += Singleton<StatsManager>.Instance.currentRun.timesFlipped - timesFlipped;
         }
         if( !passedElder ) {
            if( activeElder.currentState == this.elderState ) {
               // Passing means the player's x is beyond the elder body's x while the elder is in
               // the required state. Once set, the flag holds until landing.
               if( Singleton<Player>.Instance.thisTrans.position.x > activeElder.bodyTrans.position.x ) {
                  passedElder = true;
               }
            }
         }
      } else if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.boarding || Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.grinding ) {
         // successful landing, check condition
         if( flipCount >= flipsRequired && passedElder ) {
            progressValue++;
         }
         flipCount = 0;
         passedElder = false;
      } else {
         flipCount = 0;
         passedElder = false;
      }

      percentComplete = (int)( ( (float)progressValue / (float)targetValue ) * 100 );

      // check to see if player has completed goal
      if( progressValue >= targetValue ) {
         isComplete = true;
      }

      timesFlipped = Singleton<StatsManager>.Instance.currentRun.timesFlipped;
   }
}
