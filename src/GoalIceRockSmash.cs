/*
 * Counts rock smashes made during a sonic boom that began on ice, completing once the count
 * reaches targetValue.
 */
using UnityEngine;

public class GoalIceRockSmash : CustomGoal {
   public int targetValue;
   int progressValue;
   bool iceBoostActive;

   StatValue rockSmashStat;

   public override void ResetGoal() {
      base.ResetGoal();

      InitStat();
      progressValue = 0;
   }

   void InitStat() {
      rockSmashStat = new StatValue();
      rockSmashStat.type = StatValue.Type.RockSmashes;
      rockSmashStat.scope = StatValue.Scope.CurrentRun;
      rockSmashStat.PreCache();
   }

   public override void UpdateGoal() {
      base.UpdateGoal();

      // The flag is set only on ice but stays set until the sonic boom ends, so smashes after
      // leaving ice still count.
      if( !iceBoostActive && Singleton<Player>.Instance.currentMaterial == SurfaceMaterial.Ice && Singleton<Player>.Instance.sonicBoomActive ) {
         iceBoostActive = true;
      } else if( iceBoostActive && !Singleton<Player>.Instance.sonicBoomActive ) {
         iceBoostActive = false;
      }

      // Builds the stat here if ResetGoal has not yet run.
      if( rockSmashStat == null ) {
         InitStat();
      }

      int rockSmashes = rockSmashStat.Difference;

      // Smashes reported by the stat are added only while the ice boost flag holds.
      if( iceBoostActive && rockSmashes > 0 ) {
         progressValue += rockSmashes;
      }

      if( progressValue >= targetValue ) {
         isComplete = true;
      }

      percentComplete = (int)( ( (float)progressValue / (float)targetValue ) * 100 );
   }
}
