/*
 * Drives the player's surface particle trails and their sounds. Each frame it chooses the first
 * trail, in array order, whose material matches the player's current surface and whose conditions
 * are all met. It drives that trail's emission and start values from the player's speed and height
 * above the ground, and it mutes every other trail. The jump and landing events, subscribed only
 * while this component is enabled, pick a sound with the same first-match rule. A failed landing
 * check fires the crash particles unless the player is invincible.
 */
using UnityEngine;
using ExtensionMethods;
using SS.Common;

public class PlayerParticles : MonoBehaviour {

    [System.Serializable]
    public class ParticleTrail {
        public string name;
        public SurfaceMaterial material;
        public Condition[] conditions;
        public ParticleSystem particleSystem;
        public float emissionRate;
        public MinRangeFloat startSize;
        public MinRangeFloat startLifetime;
        public MinRangeFloat startSpeed;
        public MinRangeFloat gravityModifier;

        public LoopingSound loopingSound;

        public string jumpSound;
        public string landSound;

        /// <summary>
        /// Countdown in seconds. While it is positive, a matched trail stays at zero emission, so a
        /// trail that was just switched off does not restart at once.
        /// </summary>
        [HideInInspector]
        public float wait;
    }

    /// <summary>
    /// Each time a trail is silenced, its wait is set to this 0.05 s delay.
    /// </summary>
    private const float waitTime = 0.05f;

    [Range(0f, 1f)]
    public float emissionRateScale;

    public ParticleTrail[] trails;
    public ParticleSystem crashParticles;
    public float crashEmissionRate;

    public Transform snowTrailTrans;

    private Player player;
    private Transform playerTrans;

    private bool followingGround;

    // Use this for initialization
    void Start() {
        player = Singleton<Player>.Instance;

        playerTrans = player.transform;

        // Every system is started here at zero emission, so Update only has to change emission
        // rate and start values, never start or stop playback.
        for(int i = 0; i < trails.Length; i++) {
            if(trails[i].particleSystem != null) {
                trails[i].particleSystem.SetEmissionRate(0);
                if(!trails[i].particleSystem.isPlaying) {
                    trails[i].particleSystem.Play();
                }
            }
        }
    }

    void OnEnable() {
        Player.landingCheckEvent += LandingCheck;
        Player.landingEvent += Landing;
        Player.jumpEvent += Jump;
    }

    void OnDisable() {
        Player.landingCheckEvent -= LandingCheck;
        Player.landingEvent -= Landing;
        Player.jumpEvent -= Jump;
    }

    void Update() {
        // Ranges from 0 at or above wingsuit.proximityHeight up to 1 at ground level; with
        // proximityHeight 10 and height 4 it is (10 − 4) / 10 = 0.6.
        float snowTrailScale = 0;
        if(player.terrainBelow.height < player.wingsuit.proximityHeight) {
            snowTrailScale = (player.wingsuit.proximityHeight - player.terrainBelow.height) / player.wingsuit.proximityHeight;
        }

        if(player.currentPlayerState == Player.PlayerState.wingsuit && !player.inChasm) {
            // While in wingsuit outside a chasm, the trail emitter is moved onto the terrain
            // surface, 0.1 below the ground point under the player, so snow sprays from the ground
            // rather than from the player.
            snowTrailTrans.position = player.thisTrans.position - Vector3.up * (player.terrainBelow.height + 0.1f);
            followingGround = true;
        } else if(followingGround) {
            snowTrailTrans.localPosition = Vector3.zero;
            followingGround = false;

            for(int i = 0; i < trails.Length; i++) {
                if(trails[i].particleSystem != null) {
                    trails[i].particleSystem.SetEmissionRate(0);
                    trails[i].wait = waitTime;
                }
            }
        }

        bool found = false;

        for(int i = 0; i < trails.Length; i++) {
            // Once found is set, any later trail that also matches falls to the else branch and is
            // muted, so at most one trail emits at a time.
            if(!found && player.currentMaterial == trails[i].material && Condition.ConditionsMet(trails[i].conditions)) {
                found = true;
                if(trails[i].particleSystem != null) {
                    if(trails[i].wait > 0) {
                        trails[i].wait -= Time.deltaTime;
                        // The continue skips both the particle settings and the looping sound for
                        // this trail until the wait runs out.
                        continue;
                    }

                    trails[i].particleSystem.SetEmissionRate(trails[i].emissionRate * emissionRateScale);
                    // Every start value is interpolated by the same factor; speedScale 0.5 with
                    // snowTrailScale 0.6 gives 0.3 for each MinRangeFloat.
                    trails[i].particleSystem.startSize = trails[i].startSize.Lerp(player.speedScale * snowTrailScale);
                    trails[i].particleSystem.startLifetime = trails[i].startLifetime.Lerp(player.speedScale * snowTrailScale);
                    trails[i].particleSystem.startSpeed = trails[i].startSpeed.Lerp(player.speedScale * snowTrailScale);
                    trails[i].particleSystem.gravityModifier = trails[i].gravityModifier.Lerp(player.speedScale * snowTrailScale);
                }
                if(trails[i].loopingSound != null) {
                    trails[i].loopingSound.playing = true;
                    // The sound is driven by vertical acceleration offset by 0.5 and by
                    // speedScale, and it is updated in both branches so a muted loop still
                    // receives current values.
                    trails[i].loopingSound.UpdateSounds(player.currentAccelY + 0.5f, player.speedScale);
                }
            } else {
                if(trails[i].particleSystem != null) {
                    trails[i].particleSystem.SetEmissionRate(0);
                    trails[i].wait = waitTime;
                }
                if(trails[i].loopingSound != null) {
                    trails[i].loopingSound.playing = false;
                    trails[i].loopingSound.UpdateSounds(player.currentAccelY + 0.5f, player.speedScale);
                }
            }
        }
    }

    void LandingCheck(bool success) {
        // Only a failed check on a player who is not invincible produces crash particles; emission
        // is scaled by the same emissionRateScale as the trails.
        if(!success && !player.invincible) {
            crashParticles.SetEmissionRate(crashEmissionRate * emissionRateScale);
            crashParticles.Play();
        }
    }

    void Landing() {
        bool found = false;
        for(int i = 0; i < trails.Length; i++) {
            if(!found && player.currentMaterial == trails[i].material && Condition.ConditionsMet(trails[i].conditions)) {
                found = true;

                // An empty landSound string means this surface plays nothing on landing; the match
                // is still consumed, so later trails are not tried.
                if(trails[i].landSound.Length > 0) {
                    Singleton<AudioManager>.Instance.PlaySound(trails[i].landSound, 1f, playerTrans, 0f, 1f);
                }
            }
        }
    }

    void Jump() {
        bool found = false;
        for(int i = 0; i < trails.Length; i++) {
            if(!found && player.currentMaterial == trails[i].material && Condition.ConditionsMet(trails[i].conditions)) {
                found = true;

                // Same first-match rule as Landing, with jumpSound in place of landSound.
                if(trails[i].jumpSound.Length > 0) {
                    Singleton<AudioManager>.Instance.PlaySound(trails[i].jumpSound, 1f, playerTrans, 0f, 1f);
                }
            }
        }
    }

}
