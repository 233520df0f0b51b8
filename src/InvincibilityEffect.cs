/*
 * A timed power-up that makes the player invincible and plays a pulse effect and hover sound whose
 * strength follows the player's height over the terrain. Init runs after Start and after each
 * level load, finding the pulse object by name and hiding it. StartTimer turns on invincibility,
 * the pulse and the sound. Update fades the pulse and volume while the pulse object is active, and
 * stops the sound once it is not. StopTimer clears invincibility and, if the player is boarding,
 * forces a jump.
 */
using UnityEngine;

public class InvincibilityEffect : TimedPowerUp
{
	public override int currentTimerLevel	{ get { return Singleton<StatsManager>.Instance.statsProfile.hoverTimerLevel; } }

	public AudioObject hoverSound;
	public float hoverVolume = 1.5f;
	public string pulseObjectName = "InvincibilityPulse";

	private float targetFade;
	private float currentFade;
	private Player playerScript;
	
	private Rigidbody playerRigid;
	private GameObject pulseObj;
	private Pulse pulse;

	public override void Start ()
	{
		base.Start();
		Init();
	}

	public override void OnLevelWasLoaded ()
	{
		base.OnLevelWasLoaded();
		Init();
	}

	public void Init ()
	{
		playerScript = Player.Instance;
		pulseObj = GameObject.Find(pulseObjectName);
		
		if(pulseObj != null)
		{
			pulse = pulseObj.GetComponent<Pulse>();
			pulseObj.SetActive(false);
		}
	}

	public override void StartTimer ()
	{
		base.StartTimer();

		// Invincibility, the pulse and the sound start only when the pulse object is missing or
		// inactive; base.StartTimer still restarts the countdown either way.
		if(pulseObj == null || !pulseObj.activeSelf)
		{
			playerScript.invincible = true;
			if(pulse != null) pulse.Play();

			hoverSound = AudioManager.Instance.PlaySound("Hover", 1, playerScript.thisTrans, 0, 1);
		}
	}

	public override void Update ()
	{
		base.Update();

		if(pulseObj != null && pulseObj.activeSelf)
		{
			if(isActive && playerScript.currentPlayerState != Player.PlayerState.flipping && playerScript.currentPlayerState != Player.PlayerState.wingsuit)
			{
				// Fade falls linearly with terrainBelow.height: height 0 gives 1, 3.5 gives 0.5,
				// and 7 or more is clamped to 0.01.
				targetFade = Mathf.Clamp(1 - playerScript.terrainBelow.height / 7, 0.01f, 1); 
			}
			else
			{
				targetFade = 0;
			}
			
			// Moves currentFade a frame-rate-scaled step toward the target, so changes in height
			// ease in rather than jump.
			currentFade = Mathf.Lerp(currentFade, targetFade, Time.deltaTime * 4);

			pulse.TrailUpdate(currentFade * 0.2f);
			pulse.ColorUpdate(currentFade);
			pulse.ParticleUpdate(currentFade * 15);

			//currentFade is dependant on player distance from ground
			if(hoverSound != null)
			{
				if(Singleton<AudioManager>.Instance.soundVolume > 0 && !Singleton<AudioManager>.Instance.soundPaused) 			hoverSound.volume = currentFade * hoverVolume;
				else 																									hoverSound.volume = 0;
			}
		}
		else if(hoverSound != null)
		{
			hoverSound.Stop();
			hoverSound = null;
		}
	}

	public override void StopTimer ()
	{
		// Returns early so the invincible flag and the forced jump are applied only when the timer
		// was running.
		if(!isActive) return;

		base.StopTimer();

		playerScript.invincible = false;

		if(playerScript.currentPlayerState == Player.PlayerState.boarding)
		{
			// A boarding player is switched into the jumping state with a zero jump vector.
			playerScript.snowboard.Jump(Vector3.zero, Player.PlayerState.jumping);
		}
		if(pulse != null) pulse.Stop();
	}
}
