using UnityEngine;

public class GoalWingsuitRockBounce : CustomGoal {
   public StatValue bounceStat;
   public int targetValue;
   bool hasFlown;
   int progressValue;

   public override void ResetGoal() {
      base.ResetGoal();
      bounceStat.PreCache();
      progressValue = 0;
   }

   public override void UpdateGoal() {
      base.UpdateGoal();

      // hasFlown stays true after the wingsuit ends, until the player is back on board or rail,
      // so bounces during that gap count.
      if( Singleton<Player>.Instance.currentMovement == Player.Movement.Wingsuiting ) {
         hasFlown = true;
      } else if( Singleton<Player>.Instance.currentMovement == Player.Movement.Snowboarding ) {
         if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.boarding || Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.grinding ) {
            hasFlown = false;
         }
      }

      // Read every frame so bounces made outside flight are consumed rather than carried over.
      // percentComplete is never updated here.
      int difference = bounceStat.Difference;
      if( hasFlown ) {
         progressValue += difference;
      }

      if( progressValue >= targetValue ) {
         isComplete = true;
      }
   }
}
