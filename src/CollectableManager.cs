/*
 * Spins its own transform each frame by speed, given in degrees per second per axis. It drives a
 * timed coin-doubler glow through a PlayerColor request and finds or starts timed power-ups by
 * name during gameplay.
 */
using UnityEngine;

public class CollectableManager : Singleton<CollectableManager>
{
	public TimedPowerUp[] timedPowerUps;
	public bool debugKeys;
	public Vector3 speed = Vector3.zero;

	#region initialization
	private Transform thisTrans;
	public void Awake()
	{
		thisTrans = transform;
	}

	/// <summary>
	/// Created in Start and created again after each level load.
	/// </summary>
	private PlayerColor.ColorRequest coinDoublerColorRequest;
	private void Start()
	{
		// initialize coin doubler color request
		coinDoublerColorRequest = PlayerColor.Instance.MakeRequest(gameObject, 6);
	}

	private void OnLevelWasLoaded()
	{
		// initialize coin doubler color request
		coinDoublerColorRequest = PlayerColor.Instance.MakeRequest(gameObject, 6);
	}

	public Color coinDoublerGlowColor;
	public float coinDoublerGlowDuration;
	private float coinDoublerGlowTimer;
	/// <summary>
	/// Restarts the glow at full length, even if a glow is already running.
	/// </summary>
	public void CoinDoublerGlow()
	{
		coinDoublerGlowTimer = coinDoublerGlowDuration;
	}
	#endregion

	public void Update()
	{
		thisTrans.Rotate(Time.deltaTime * speed.x, Time.deltaTime * speed.y, Time.deltaTime * speed.z);

		// Colour and scale are written only when the glow turns on or off, not on every frame. A
		// duration of 2 lights the glow for about 2 s.
		if (coinDoublerGlowTimer > 0 && coinDoublerColorRequest.scale == 0)
		{
			coinDoublerColorRequest.color = coinDoublerGlowColor;
			coinDoublerColorRequest.scale = 1;
		}
		else if (coinDoublerGlowTimer <= 0 && coinDoublerColorRequest.scale == 1)
		{
			coinDoublerColorRequest.color = Color.black;
			coinDoublerColorRequest.scale = 0;
		}

		if (coinDoublerGlowTimer > 0)
		{
			coinDoublerGlowTimer -= Time.deltaTime;
		}
	}

	#region powerup controls
	/// <summary>
	/// Returns the first power-up whose effectName matches, or null when none does.
	/// </summary>
	public TimedPowerUp GetPowerUp(string name)
	{
		foreach (TimedPowerUp t in timedPowerUps)
		{
			if (t.effectName == name)
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// Requests made outside gameplay, or for an unknown name, are ignored.
	/// </summary>
	public void BeginPowerUp(string name)
	{
		if (GameStateManager.currentGameState != GameState.Gameplay)
			return;

		TimedPowerUp powerUp = GetPowerUp(name);
		if (powerUp != null)
		{
			powerUp.StartTimer();
		}
	}
	#endregion
}
