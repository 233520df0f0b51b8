using UnityEngine;

public class GoalBackflipOverRock : CustomGoal {
   public float maxHeight = 1000f;
   private int timesFlipped; // used to count how many times the player flips in an update
   private int obstaclesPassedOver;
   private int progress; // number of times the player has completed the goal so far
   public int targetValue = 1; // number of times the player must complete the goal
   private int flipCount; // the number of times the player has flipped so far before landing
   private int obstacleCount;
   public Type type;
   public enum Type {
      Rock,
      Firepit,
   }

   public override void ResetGoal() {
      base.ResetGoal();

      flipCount = 0;
      obstacleCount = 0;
      progress = 0;
   }

   public override void UpdateGoal() {
      base.UpdateGoal();

      if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.jumping ||
          Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.flipping ) {
         // Flips are counted only at or below maxHeight, but the baseline still updates, so flips
         // made higher up are dropped rather than deferred.
         if( timesFlipped < Singleton<StatsManager>.Instance.currentRun.timesFlipped && Singleton<Player>.Instance.heightFromTerrain <= maxHeight ) {
            flipCount += Singleton<StatsManager>.Instance.currentRun.timesFlipped - timesFlipped;
         }
         if( type == Type.Rock ) {
            if( obstaclesPassedOver < Singleton<StatsManager>.Instance.currentRun.rocksPassedOver ) {
               obstacleCount += Singleton<StatsManager>.Instance.currentRun.rocksPassedOver - obstaclesPassedOver;
            }
         } else {
            if( obstaclesPassedOver < Singleton<StatsManager>.Instance.currentRun.firepitsPassedOver ) {
               obstacleCount += Singleton<StatsManager>.Instance.currentRun.firepitsPassedOver - obstaclesPassedOver;
            }
         }
      } else if( Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.boarding || Singleton<Player>.Instance.currentPlayerState == Player.PlayerState.grinding ) {
         // successful landing, check condition
         if( flipCount > 0 && obstacleCount > 0 ) {
            progress++;
         }
         flipCount = 0;
         obstacleCount = 0;
      } else {
         flipCount = 0;
         obstacleCount = 0;
      }

      percentComplete = (int)( ( (float)progress / (float)targetValue ) * 100 );

      // check to see if player has completed goal
      if( progress >= targetValue ) {
         isComplete = true;
      }

      timesFlipped = Singleton<StatsManager>.Instance.currentRun.timesFlipped;
      // The baseline follows the stat for the chosen type, so changing type during a run miscounts
      // once.
      obstaclesPassedOver = type == Type.Rock ? Singleton<StatsManager>.Instance.currentRun.rocksPassedOver : Singleton<StatsManager>.Instance.currentRun.firepitsPassedOver;
   }
}
