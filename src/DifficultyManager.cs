using UnityEngine;

/// <summary>
/// Works out difficulty values from how far the player has travelled along the x axis.
/// </summary>
public class DifficultyManager : Singleton<DifficultyManager> {

	//Distance based difficulty manager
	
	public MinRangeInt obstacleSpacingStart; //obstacle spacing difficulty at distance 0.0f
	public MinRangeInt obstacleSpacingEnd;  //obstacle spacing difficulty at distance difficultyDistanceEnd
	public float distanceRange;  //Distance along the x axis when difficulty hits maximum

	//ALL DIFFICULTY VARIABLES SHOULD BE ADDED AS PROPERTIES BELOW, NOT VARIABLES!

	public MinRangeInt currentObstacleSpacing {
		get {
			// The fraction is clamped to 0..1, so difficulty stays at the start values at or
			// behind x = 0 and holds at the end values beyond distanceRange.
			float distancePercentage = Mathf.Clamp01(Singleton<Player>.Instance.thisTrans.position.x / distanceRange);
			// Interpolates min and range separately and truncates each to an int. For example a
			// start min of 10, an end min of 4 and half the distance gives 7.
			return new MinRangeInt(true, (int)Mathf.Lerp(obstacleSpacingStart.min, obstacleSpacingEnd.min, distancePercentage), (int)Mathf.Lerp(obstacleSpacingStart.range, obstacleSpacingEnd.range, distancePercentage));
		}
	}
}
