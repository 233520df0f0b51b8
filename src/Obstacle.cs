/*
 * Reacts to the player crashing into, bouncing off or smashing an obstacle. Each path disables the
 * collider so it fires once, adds to a stat, and plays the configured sound, score event,
 * particles and pulses. A smash also hides parts and launches physics debris. Because a pooled
 * obstacle is reactivated with SetActive(true), OnEnable calls ResetObstacle, which undoes
 * everything a previous hit changed.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public bool crashable;
    public bool bounceable;
    public bool smashable;

    public string crashSound;
    public string crashMessageId;
    public StatValue crashStat;
    public ParticleSystem[] crashParticles;
    public Pulse [] crashPulses;

    public string bounceSound;
    public string bounceTrick;
    public StatValue bounceStat;
    public float bounceScale = 1f;
    public ParticleSystem[] bounceParticles;
    public Pulse[] bouncePulses;

    public string smashSound;
    public string smashTrick;
    public StatValue smashStat;
    public bool hasIceSmashStat;
    public StatValue iceSmashStat;
    public ParticleSystem[] smashParticles;
    public Pulse[] smashPulses;
    public Projectile[] smashProjectiles;

    /// <summary>
    /// Parts hidden by Smash and shown again by ResetObstacle.
    /// </summary>
    public MeshRenderer[] disableRenderersOnSmash;
    public GameObject[] disableObjectsOnSmash;
    public ParticleSystem[] stopParticlesOnSmash;

    Transform thisTrans;
    Collider2D thisCollider;

    /// <summary>
    /// A group of debris bodies under one parent that stays hidden until a smash, then is pushed
    /// with random force and spin.
    /// </summary>
    [System.Serializable]
    public class Projectile
    {
        public Transform parent;
        public bool spawnPrefabs;
        public GameObject prefab;
        public int count;
        public MinMaxVector3 strength;
        public MinMaxFloat spin;

        /// <summary>
        /// When spawnPrefabs is off these are assigned in the inspector; otherwise Awake fills
        /// them.
        /// </summary>
        public GameObject[] instances;
        public Rigidbody2D[] instanceRigidbodies;
    }

    void Awake ()
    {
        thisTrans = transform;
        thisCollider = GetComponent<Collider2D>();

        for (int i = 0; i < smashProjectiles.Length; i++)
        {
            //instantiate instances if enabled
            if (smashProjectiles[i].spawnPrefabs)
            {
                smashProjectiles[i].instances = new GameObject[smashProjectiles[i].count];
                // The prefab reference itself fills slot 0 and only count - 1 clones are made, so
                // a count of 4 gives the prefab plus 3 copies at the parent's origin.
                smashProjectiles[i].instances[0] = smashProjectiles[i].prefab;

                smashProjectiles[i].instanceRigidbodies = new Rigidbody2D[smashProjectiles[i].count];
                smashProjectiles[i].instanceRigidbodies[0] = smashProjectiles[i].prefab.GetComponent<Rigidbody2D>();

                for (int a = 1; a < smashProjectiles[i].instances.Length; a++)
                {
                    smashProjectiles[i].instances[a] = Instantiate(smashProjectiles[i].prefab) as GameObject;
                    smashProjectiles[i].instances[a].name = string.Format("{0}_{1}", smashProjectiles[i].prefab.name, a);
                    smashProjectiles[i].instances[a].transform.parent = smashProjectiles[i].parent;
                    smashProjectiles[i].instances[a].transform.localPosition = Vector3.zero;

                    smashProjectiles[i].instanceRigidbodies[a] = smashProjectiles[i].instances[a].GetComponent<Rigidbody2D>();
                }
            }
            else
            {
                // Rigidbodies are looked up once here, so Smash and ResetObstacle can use them
                // without GetComponent calls.
                smashProjectiles[i].instanceRigidbodies = new Rigidbody2D[smashProjectiles[i].instances.Length];
                for (int a = 0; a < smashProjectiles[i].instances.Length; a++)
                {
                    smashProjectiles[i].instanceRigidbodies[a] = smashProjectiles[i].instances[a].GetComponent<Rigidbody2D>();
                }
            }

            // Debris starts hidden and only appears when Smash activates the parent.
            smashProjectiles[i].parent.gameObject.SetActive(false);
        }
    }

    void OnEnable ()
    {
        ResetObstacle();
    }
	
	public void Smash ()
	{
        smashStat.Add(1);
        // The ice variant counts in addition to the normal smash stat, and only while the player's
        // ice boost is active.
        if (hasIceSmashStat && Player.Instance.iceBoostActive)
        {
            iceSmashStat.Add(1);
        }

        thisCollider.enabled = false;

        // An empty name skips the sound; the same check gates the score event.
        if (smashSound.Length > 0)
            AudioManager.Instance.PlaySound(smashSound, 1f, thisTrans, 0f);

		if (smashTrick.Length > 0)
			ScoreManager.Instance.TriggerScoreEvent(smashTrick);

        //turn renderer off
        for (int i = 0; i < disableRenderersOnSmash.Length; i++) {
            disableRenderersOnSmash[i].enabled = false;
        }

        //parent turn off
        for (int i = 0; i < disableObjectsOnSmash.Length; i++) {
            disableObjectsOnSmash[i].SetActive(false);
        }

        //turn particles off
        for (int i = 0; i < stopParticlesOnSmash.Length; i++) {
            stopParticlesOnSmash[i].Stop();
        }

        //particles
        for (int i = 0; i < smashParticles.Length; i++) {
            smashParticles[i].Play();
        }

        //pulse lights
        for (int i = 0; i < smashPulses.Length; i++) {
            smashPulses[i].Play();
        }

        //projectiles
        for (int i = 0; i < smashProjectiles.Length; i++)
        {
            // Showing the parent makes the debris visible and lets its bodies simulate before
            // forces are applied.
            smashProjectiles[i].parent.gameObject.SetActive(true);
            for (int a = 0; a < smashProjectiles[i].instanceRigidbodies.Length; a++)
            {
                // Each body gets its own random draw; only x and y are used, along the parent's
                // right and up axes, so strength (3, 5) pushes 3 along right and 5 along up.
                var strength = smashProjectiles[i].strength.random;

                smashProjectiles[i].instanceRigidbodies[a].AddForce(smashProjectiles[i].parent.right * strength.x + smashProjectiles[i].parent.up * strength.y);
                smashProjectiles[i].instanceRigidbodies[a].AddTorque(smashProjectiles[i].spin.random);
            }
        }
	}
	
	public void Bounce ()
	{
        bounceStat.Add(1);

        // Bounce and Crash leave renderers and debris untouched, so ResetObstacle only needs to
        // stop their effects.
        thisCollider.enabled = false;

        if (bounceSound.Length > 0)
            AudioManager.Instance.PlaySound(bounceSound, 1f, thisTrans, 0f);

		if (bounceTrick.Length > 0)
			ScoreManager.Instance.TriggerScoreEvent(bounceTrick);

        for (int i = 0; i < bounceParticles.Length; i++) {
            bounceParticles[i].Play();
        }

        for (int i = 0; i < bouncePulses.Length; i++) {
            bouncePulses[i].Play();
        }
	}

    public void Crash ()
    {
        crashStat.Add(1);

        thisCollider.enabled = false;

        if (crashSound.Length > 0)
            AudioManager.Instance.PlaySound(crashSound, 1f, thisTrans, 0f);

        for (int i = 0; i < crashParticles.Length; i++) {
            crashParticles[i].Play();
        }

        for (int i = 0; i < crashPulses.Length; i++) {
            crashPulses[i].Play();
        }
    }

    public void ResetObstacle ()
    {
        //collider
        thisCollider.enabled = true;

        // Clear removes particles already emitted, so a reused obstacle shows nothing left over
        // from its last hit.
        for (int i = 0; i < crashParticles.Length; i++) {
            crashParticles[i].Stop();
            crashParticles[i].Clear();
        }

        for (int i = 0; i < crashPulses.Length; i++) {
            crashPulses[i].Stop();
        }

        for (int i = 0; i < smashParticles.Length; i++) {
            smashParticles[i].Stop();
            smashParticles[i].Clear();
        }

        for (int i = 0; i < smashPulses.Length; i++) {
            smashPulses[i].Stop();
        }

        //turn renderer on
        for (int i = 0; i < disableRenderersOnSmash.Length; i++) {
            disableRenderersOnSmash[i].enabled = true;
        }

        //parent turn on
        for (int i = 0; i < disableObjectsOnSmash.Length; i++) {
            disableObjectsOnSmash[i].SetActive(true);
        }

        //turn particles on
        for (int i = 0; i < stopParticlesOnSmash.Length; i++) {
            // Particle systems stopped by Smash start playing again.
            stopParticlesOnSmash[i].Play();
        }

        //projectiles
        for (int i = 0; i < smashProjectiles.Length; i++)
        {
            // Debris is moved back to the parent's origin and its motion zeroed before the parent
            // is hidden, so the next smash starts from rest.
            for (int a = 0; a < smashProjectiles[i].instances.Length; a++)
            {
                smashProjectiles[i].instances[a].transform.localPosition = Vector3.zero;
                smashProjectiles[i].instances[a].transform.localRotation = Quaternion.identity;
                smashProjectiles[i].instanceRigidbodies[a].velocity = Vector2.zero;
                smashProjectiles[i].instanceRigidbodies[a].angularVelocity = 0f;
            }

            smashProjectiles[i].parent.gameObject.SetActive(false);
        }

        for (int i = 0; i < bounceParticles.Length; i++) 
        {
            // Bounce particles are stopped and cleared only when they are playing.
            if (bounceParticles[i].isPlaying)
            {
                bounceParticles[i].Stop();
                bounceParticles[i].Clear();
            }
        }

        //pulse lights
        for (int i = 0; i < bouncePulses.Length; i++)
        {
            bouncePulses[i].Stop();
        }
    }
}
