using UnityEngine;

/// <summary>
/// A coin, llama or power-up that the player picks up by touching it. Coins register with the
/// coin magnet and fly to the player once magnetised.
/// </summary>
public class Collectable : MonoBehaviour {

	public enum Type {Coin, Llama, PowerUp};

	public Type type;
	// coins given, doubled with the coin doubler
	public int value = 1;
	public string powerUpName;
	public string collectSound;

	public bool isCollected;
	public bool magnetised;

	private CoinMagnetEffect magnet;
	private float magnetSpeed;

	void Start() {
		if (type == Type.Coin) {
			magnet = FindObjectOfType(typeof(CoinMagnetEffect)) as CoinMagnetEffect;
			if (magnet != null)
				magnet.AddCoin(gameObject);
		}
	}

	// Pooled items are reused, so each enable is a fresh pickup.
	void OnEnable() {
		isCollected = false;
		magnetised = false;
	}

	public void Magnetise() {
		magnetised = true;
		magnetSpeed = magnet.magnetSpeed + Random.Range(0f, magnet.magnetSpeedRandomiser);
	}

	void Update() {
		if (!magnetised || isCollected || Time.timeScale <= 0)
			return;
		magnetSpeed = Mathf.Min(magnetSpeed + magnet.magnetAcceleration * Time.deltaTime, magnet.magnetSpeedMax);
		Vector3 toPlayer = Singleton<Player>.Instance.thisTrans.position - transform.position;
		if (toPlayer.magnitude <= magnetSpeed * Time.deltaTime)
			Collect();
		else
			transform.position += toPlayer.normalized * magnetSpeed * Time.deltaTime;
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.CompareTag("Player"))
			Collect();
	}

	void Collect() {
		if (isCollected || GameStateManager.currentGameState != GameState.Gameplay)
			return;
		isCollected = true;
		magnetised = false;
		int amount = value;
		// The run's and the profile's coin, llama or power-up count.
		StatValue stat = new StatValue();
		stat.type = type == Type.Coin ? StatValue.Type.Coins : type == Type.Llama ? StatValue.Type.Llamas : StatValue.Type.Powerups;
		if (type == Type.Coin) {
			if (Singleton<StatsManager>.Instance.statsProfile.coinDoubler == 1) {
				amount *= 2;
				Singleton<CollectableManager>.Instance.CoinDoublerGlow();
			}
			if (Singleton<ParticleManager>.Instance != null)
				Singleton<ParticleManager>.Instance.PlayCoins(transform.position);
			NoodleFlurryManager.Instance.LogCoinsCollected(amount);
		} else if (type == Type.Llama) {
			GetComponent<Llamas>().Collected();
			NoodleFlurryManager.Instance.LogLlammaCollected();
		} else {
			stat.powerupIndex = System.Array.FindIndex(Singleton<CollectableManager>.Instance.timedPowerUps, p => p.effectName == powerUpName);
			Singleton<CollectableManager>.Instance.BeginPowerUp(powerUpName);
		}
		if (stat.powerupIndex >= 0)
			stat.Add(amount);
		if (!string.IsNullOrEmpty(collectSound))
			Singleton<AudioManager>.Instance.PlaySound(collectSound, 1f);
		if (type != Type.Llama)
			gameObject.SetActive(false);
	}
}
