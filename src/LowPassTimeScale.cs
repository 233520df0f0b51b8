/*
 * Turns the low-pass filter on only during Gameplay when timeScale is at most 0.98, setting its
 * cutoff from cutOffRange.
 */
using UnityEngine;

public class LowPassTimeScale : MonoBehaviour
{
	public MinMaxFloat cutOffRange;
	public AudioLowPassFilter filter;
	void Update()
	{
		if(Time.timeScale > 0.98f || GameStateManager.currentGameState != GameState.Gameplay)
		{
			filter.enabled = false;
		}
		else
		{
			filter.enabled = true;
			filter.cutoffFrequency = cutOffRange.Lerp(Time.timeScale);
		}
	}
}
