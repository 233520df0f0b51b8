/*
 * A one-shot stampede power-up. StartTimer queues a row of llama items just past the camera's item
 * bounds, with the count scaled by the upgrade level, and moves each llama past any chasm. It then
 * plays a horn, the pulse and the glow, and Invoke clears the glow after glowDuration. It does not
 * call base.StartTimer. Update runs a camera shake and stampede sound: it is primed at start,
 * begins once more than one llama is running, and ends when none remain. shakeActive is static, so
 * it is shared.
 */
using UnityEngine;

public class LlamaStampedeEffect : TimedPowerUp
{
	public override int currentTimerLevel	{ get { return Singleton<StatsManager>.Instance.statsProfile.llamaStampedeLevel; } }

	public MinMaxFloat llamaCountRange = new MinMaxFloat(8, 20);
	public float llamaSpacing = 3;
	public float glowDuration = 3;

	public Item.Selector llamaItem;
	public string pulseObjectName = "LlamaPulse";
	public string[] hornSounds;

	public MinMaxFloat pulseSize;
	public MinMaxFloat pulseTime;

	private GameObject pulseObj;
	private Pulse pulse;

	private bool shakePrimed;
	public static bool shakeActive;
	private Transform camTrans;
	public float shakeScale = 0.01f;
	public int shakeCount = 2;
	public LoopingSound stampedeSound;

	public override void Start ()
	{
		base.Start();
		Init();
	}
	
	public override void OnLevelWasLoaded ()
	{
		// Clears the static visible-llama counter on each level load.
		Llamas.visibleRunningLlamas = 0;

		base.OnLevelWasLoaded();
		Init();
	}

	public void Init ()
	{
		pulseObj = GameObject.Find(pulseObjectName);
		
		if(pulseObj != null)
		{
			pulse = pulseObj.GetComponent<Pulse>();
			pulseObj.SetActive(false);
		}

		camTrans = Singleton<CameraScript>.Instance.transform;
	}

	public override void StartTimer ()
	{
		//spawn llamas
		float level = ((float)currentTimerLevel / timerLevels);
		// level is the ratio currentTimerLevel / timerLevels, for example 2/5 = 0.4. The
		// interpolated count is truncated to an int.
		int llamaCount = (int)llamaCountRange.Lerp(level);
		Vector3 llamaPosition = Vector3.zero;

		for (int i = 0; i < llamaCount; i++)
		{
			// Llamas are spaced along x from the right edge of the item camera bounds; with
			// spacing 3 they sit at offsets 0, 3, 6 and so on.
			llamaPosition = Singleton<CameraScript>.Instance.cameraBoundsItems.max + Vector3.right * i * llamaSpacing;
			
			//check in chasm bounds
			Keypoint chasmKp = TerrainManager.GetKeypoint(llamaPosition.x);
			
			// While the spot lands in a chasm, it is pushed right by that keypoint's width. The
			// push applies only to this llama, because the next position is computed again from
			// the bounds.
			while(chasmKp.isChasm)
			{
				llamaPosition += Vector3.right * chasmKp.width;
				chasmKp = TerrainManager.GetKeypoint(llamaPosition.x);
			}

			ItemManager.Instance.AddToSpawnList(new ItemToSpawn(-1, llamaItem.index, 0, llamaPosition, Quaternion.identity, false));
		}

		ItemManager.Instance.SpawnItemsBehindPoint(MeshGenerator.Instance.lastGeneratedVert.x);

		//play sound
		string hornSound = hornSounds[Mathf.Min(currentTimerLevel, hornSounds.Length-1)];
		AudioManager.Instance.PlaySound(hornSound, 1, null, 0, 1);

		//playEffect
		if(pulse != null)
		{
			pulse.size.max.x = pulseSize.Lerp(level);
			pulse.size.max.y = pulseSize.Lerp(level);
			pulse.speed = pulseTime.Lerp(level);
			pulse.Play();
		}

		//glow visual
		if(colorRequest != null)
		{
			colorRequest.color = playerBaseColor;
			colorRequest.scale = 1;
		}

		// After glowDuration seconds, StopTimer clears the glow and unprimes the shake; the shake
		// itself then runs until no llamas are running.
		Invoke("StopTimer", glowDuration);
		shakePrimed = true;
	}

	public override void StopTimer ()
	{
		if(colorRequest != null)
		{
			colorRequest.color = Color.black;
			colorRequest.scale = 0;
		}

		shakePrimed = false;
	}

	public override void Update ()
	{
		base.Update();

		// Once primed, the shake starts only when more than one llama is running.
		if(shakePrimed && Llamas.runningLlamas > 1) 
		{
			shakePrimed = false;
			shakeActive = true;
		}
		else if (shakeActive)
		{
			if(Llamas.runningLlamas <= 0)
			{
				shakeActive = false;
				camTrans.rotation = Quaternion.identity;
				stampedeSound.speed = 0;
			}
			else if(Llamas.visibleRunningLlamas > shakeCount)
			{
				// Each axis gets a random angle within ±shakeScale × (visible − shakeCount). For
				// example, 5 visible, shakeCount 2 and scale 0.01 gives ±0.03 degrees.
				camTrans.rotation = Quaternion.Euler(Random.Range(-shakeScale * (Llamas.visibleRunningLlamas - shakeCount), shakeScale * (Llamas.visibleRunningLlamas - shakeCount)), Random.Range(-shakeScale * (Llamas.visibleRunningLlamas - shakeCount), shakeScale * (Llamas.visibleRunningLlamas - shakeCount)), Random.Range(-shakeScale * (Llamas.visibleRunningLlamas - shakeCount), shakeScale * (Llamas.visibleRunningLlamas - shakeCount)));

				// Sound speed is visible llamas divided by 10, clamped: 5 gives 0.5, and 10 or
				// more gives 1.
				stampedeSound.speed = Mathf.Clamp01((float)Llamas.visibleRunningLlamas / 10f);
			}
			else
			{
				stampedeSound.speed = 0;
				camTrans.rotation = Quaternion.identity;
			}
		}
	}
}
