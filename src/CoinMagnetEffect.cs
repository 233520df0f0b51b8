/*
 * Timed power-up that, while it is active, checks every registered coin each frame and calls
 * Magnetise on any coin that is within attractDistance of the player. A coin counts only if its
 * object is active and its Collectable is neither magnetised nor collected. Coins join the list
 * only through AddCoin. Init clears that list and finds the player and pulse object again on Start
 * and on every level load, so coins must be registered again after each load. StartTimer starts
 * the pulse and the looping hum, and StopTimer stops both.
 */
using UnityEngine;
using System.Collections.Generic;
using ExtensionMethods;

public class CoinMagnetEffect : TimedPowerUp {

    public float attractDistance = 20f;
    public float magnetSpeedRandomiser = 2f;
    public float magnetSpeed = 10f;
    public float magnetSpeedMax = 100f;
    public float magnetAcceleration = 8f;

    public string pulseObjectName = "MagnetPulse";

    private Transform playerTrans;

    private GameObject pulseObj;
    private Pulse pulse;

    private List<Coin> coins = new List<Coin>();

    public class Coin {
        public GameObject coinObj;
        public Transform coinTrans;
        public Collectable coinScript;
    }

    public override int currentTimerLevel {
        get {
            return Singleton<StatsManager>.Instance.statsProfile.magnetTimerLevel;
        }
    }

    public override void Start() {
        base.Start();

        Init();
    }

    public override void OnLevelWasLoaded() {
        base.OnLevelWasLoaded();

        Init();
    }

    /// <summary>
    /// Called both on Start and after each level load, so any state it sets up must be safe to
    /// rebuild from scratch.
    /// </summary>
    private void Init() {
        coins.Clear();

        Singleton<AudioManager>.Instance.StopSound("MagnetHum");

        playerTrans = Singleton<Player>.Instance.gameObject.transform;

        pulseObj = GameObject.Find(pulseObjectName);
        if(pulseObj != null) {
            pulse = pulseObj.GetComponent<Pulse>();
            // The pulse object starts each level deactivated, so the first StartTimer after a load
            // passes its activeSelf check and starts the effect.
            pulseObj.SetActive(false);
        }
    }

    public override void StartTimer() {
        base.StartTimer();

        // The pulse and hum are started only while the pulse object is inactive, which keeps a
        // StartTimer call during a running effect from playing a second hum.
        if(!pulseObj.activeSelf) {
            pulse.Play();
            Singleton<AudioManager>.Instance.PlaySound("MagnetHum", 1f, playerTrans, 0, 1f);
        }
    }

    public override void StopTimer() {
        base.StopTimer();

        Singleton<AudioManager>.Instance.StopSound("MagnetHum");

        pulse.Stop();
    }

    public void AddCoin(GameObject coinObject) {
        Coin coin = new Coin();
        coin.coinObj = coinObject;
        coin.coinTrans = coinObject.transform;
        // The Collectable is looked up once here so that Update can read its magnetised and
        // isCollected flags every frame without a GetComponent call.
        coin.coinScript = coinObject.GetComponent<Collectable>();

        coins.Add(coin);
    }

    public override void Update() {
        base.Update();

        if (isActive)
        {
            int coinCount = coins.Count;
            for (int i = 0; i < coinCount; i++)
            {
                // Coins that are already magnetised or collected are skipped, so this loop calls
                // Magnetise for a given coin only until its Collectable reports magnetised.
                if (coins[i].coinObj.activeSelf && !coins[i].coinScript.magnetised && !coins[i].coinScript.isCollected)
                {
                    Vector3 dist = playerTrans.position - coins[i].coinTrans.position;
                    float distance = Mathf.Abs(dist.magnitude);

                    if (distance <= attractDistance)
                    {
                        coins[i].coinScript.Magnetise();
                    }
                }
            }
        }
    }

}
