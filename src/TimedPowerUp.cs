/*
 * Base for timed power-ups. StartTimer sets the length from the upgrade level, turns on the player
 * glow and starts the countdown. Update counts down each frame and calls StopTimer at zero, which
 * clears the glow and timer state. The color request is made in Start and again after every level
 * load.
 */
using UnityEngine;

public class TimedPowerUp : MonoBehaviour
{
	public string effectName = "Effect Name";
	public int timerLevels = 5;
	public float timerBaseLength = 8;
	public float timerLevelIncrease = 4;

	public bool isActive;
	public float timeRemaining;
	public float timerLength = 10;
	public float timerScale;

	//color
	public Color playerBaseColor;
	public int colorRequestPriority = 0;
	[System.NonSerializedAttribute] public PlayerColor.ColorRequest colorRequest;

/// <summary>
/// This is 0 unless a subclass overrides it, as the effects do with their upgrade levels.
/// </summary>
virtual public int currentTimerLevel { get; set; }

	virtual public void Start()
	{
		//subscribe
		colorRequest = Singleton<PlayerColor>.Instance.MakeRequest(gameObject, colorRequestPriority);
	}

	virtual public void OnLevelWasLoaded ()
	{
		//colorlocator doesn't exist between scenes, so we should resubscribe
		colorRequest = Singleton<PlayerColor>.Instance.MakeRequest(gameObject, colorRequestPriority);
		
		isActive = false;
		timeRemaining = 0;

	}

	virtual public void Update ()
	{
		if(isActive && timeRemaining > 0)
		{
			timeRemaining -= Time.deltaTime;
			// timerScale runs from 1 toward 0 and gives the fraction of time left.
			timerScale = timeRemaining / timerLength;
		}
		else if(isActive)
		{
			StopTimer();
		}
	}

	[ExposeMethodInEditor]
	virtual public void StartTimer ()
	{
		//begin power up glow
		timerLength = timerBaseLength + timerLevelIncrease * currentTimerLevel;

		if(colorRequest != null)
		{
			colorRequest.color = playerBaseColor;
			colorRequest.scale = 1;
		}
		else
		{
			Debug.Log("request null");
		}

		isActive = true;
		timeRemaining = timerLength;
	}

	[ExposeMethodInEditor]
	virtual public void StopTimer ()
	{
		//end power up glow
		if(!isActive) return;

		if(colorRequest != null)
		{
			colorRequest.color = Color.black;
			colorRequest.scale = 0;
		}

		isActive = false;
		timeRemaining = 0;
		timerScale = 0;
	}

}
