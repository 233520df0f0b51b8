/*
 * An object that rests on a parent, gets thrown, can stick into surfaces it hits, and is reset.
 * Awake caches its components and its starting parent and local pose. OnEnable calls ResetObject
 * to restore that pose in a kinematic state. StartThrow detaches the object, removes its joint and
 * launches whichever rigidbodies are present. Collisions may stick the object and count a stat
 * when it hits at a steep enough angle and high enough speed. Impact particles and sound play on
 * the first hard hit, or on every hard hit if so set.
 */
using UnityEngine;

public class ThrowObject : MonoBehaviour {

    public StatValue stickStat;

    public ParticleSystem impactParticles;

    public string throwSound;

    public bool animateOnThrow;
    public float animationDuration;
    public AnimationCurve animationScale;

    public SpriteShadowFlat enableShadowOnThrow;

    private GameObject thisObj;
    private Transform thisTrans;

    /// <summary>
    /// Either body may be missing, and each step checks for null on its own.
    /// </summary>
    private Rigidbody thisRigid3D;
    private Rigidbody2D thisRigid2D;

    private Transform particleTrans;

    private Transform startParent;

    private Vector3 startPosition;
    private Quaternion startRotation;

    private HingeParentForce hingeParentForce;
    private Joint joint;

    public bool playSoundEveryHit;
    /// <summary>
    /// Cleared by ResetObject and set on the first hard impact, so impact effects play only once
    /// per throw unless playSoundEveryHit is set.
    /// </summary>
    private bool hitOnce;

    public bool sticksInSnow = true;
    public float stickingRange = 30f;
    public float stickSqrMagnitude = 200f;

    public string landSound = "Land";
    public string stickSound = "Board Thrum";

    public MinMaxFloat pitchRange = new MinMaxFloat(1f, 1f);

    public bool unparentOnThrow = true;

    void Awake() {
        thisObj = gameObject;
        thisTrans = transform;
        thisRigid3D = GetComponent<Rigidbody>();
        thisRigid2D = GetComponent<Rigidbody2D>();

        joint = GetComponent<Joint>();
        hingeParentForce = GetComponent<HingeParentForce>();

        if(impactParticles != null) {
            particleTrans = impactParticles.transform;
        }

        startParent = thisTrans.parent;
        startPosition = thisTrans.localPosition;
        startRotation = thisTrans.localRotation;
    }

    void OnEnable() {
        ResetObject();
    }

    void OnCollisionEnter2D(Collision2D col) {
        // Collisions over a chasm are ignored completely: no sticking, particles or sound.
        if(TerrainManager.InChasm(thisTrans.position.x)) {
            return;
        }

        if(sticksInSnow) {
            // Compares the object's local z angle plus 90 with the angle of the contact normal;
            // with a straight-up normal (90°) and a local z of 0, the difference is 0, inside a
            // stickingRange of 30.
            float objectRot = thisTrans.localEulerAngles.z + 90;
            Vector2 contactNormal = col.contacts[0].normal;
            float targetRot = Mathf.Atan2(contactNormal.y, contactNormal.x) * Mathf.Rad2Deg;

            float deltaAngle = Mathf.Abs(Mathf.DeltaAngle(objectRot, targetRot));

            if(deltaAngle < stickingRange) {
                // A squared relative speed above 200 is a speed above about 14.1; slower hits do
                // not stick.
                if(col.relativeVelocity.sqrMagnitude > stickSqrMagnitude) {
                    if(thisRigid3D != null) {
                        // Making the bodies kinematic freezes the object in place, which is how it
                        // sticks.
                        thisRigid3D.isKinematic = true;
                    }

                    if(thisRigid2D != null) {
                        thisRigid2D.isKinematic = true;
                    }

                    if(!string.IsNullOrEmpty(stickSound)) {
                        AudioObject output = Singleton<AudioManager>.Instance.PlaySound(stickSound, 1f, thisTrans, 0, 1f);
                        if(output != null) {
                            output.pitch = pitchRange.random;
                        }
                    }

                    // The stat goes up by one for each sticking hit.
                    stickStat.Add(1);
                }
            }
        }

        if(playSoundEveryHit || !hitOnce) {
            if(col.relativeVelocity.sqrMagnitude > stickSqrMagnitude) {
                // hitOnce is set only by impacts above the speed threshold, so soft bumps do not
                // use up the single-play allowance.
                hitOnce = true;

                if(impactParticles != null) {
                    particleTrans.position = col.contacts[0].point;
                    impactParticles.Play();
                }

                if(!string.IsNullOrEmpty(landSound)) {
                    // The more force that it strikes something - make the sounds louder.
                    float volume = Mathf.Clamp01(col.relativeVelocity.sqrMagnitude / stickSqrMagnitude);

                    AudioObject output = Singleton<AudioManager>.Instance.PlaySound(landSound, volume, thisTrans, 0, 1f);
                    if(output != null) {
                        output.pitch = pitchRange.random;
                    }
                }
            }
        }
    }

    public void StartThrow(Vector3 strength, float torque, Transform matchTrans = null, Vector3 startOffset = default(Vector3)) {
        // Activating first triggers OnEnable if the object was inactive, so ResetObject restores
        // the start parent and pose before the lines below detach and launch it.
        thisObj.SetActive(true);

        if(unparentOnThrow) {
            thisTrans.parent = null;
        }

        if(joint != null) {
            // The joint is destroyed for good, and ResetObject does not restore it.
            Destroy(joint);
        }

        if(hingeParentForce != null) {
            hingeParentForce.enabled = false;
        }

        if(matchTrans != null) {
            // The object takes matchTrans's x and y plus the offset but keeps its own z.
            thisTrans.position = new Vector3(matchTrans.position.x, matchTrans.position.y, thisTrans.position.z) + startOffset;
            thisTrans.rotation = matchTrans.rotation;
        }

        if(thisRigid3D != null) {
            thisRigid3D.interpolation = RigidbodyInterpolation.Interpolate;
            thisRigid3D.isKinematic = false;
            // Torque is multiplied by 10 and applied on all three axes for the 3D body, and as
            // angular velocity for the 2D body.
            thisRigid3D.AddTorque(torque * 10, torque * 10, torque * 10);
            thisRigid3D.velocity = strength;

        }

        if(thisRigid2D != null) {
            thisRigid2D.interpolation = RigidbodyInterpolation2D.Interpolate;
            thisRigid2D.isKinematic = false;
            thisRigid2D.angularVelocity = torque * 10;
            thisRigid2D.velocity = strength;
        }

        if(!string.IsNullOrEmpty(throwSound)) {
            AudioObject output = Singleton<AudioManager>.Instance.PlaySound(throwSound, 1f, thisTrans, 0, 1f);
            if(output != null) {
                output.pitch = pitchRange.random;
            }
        }

        if(animateOnThrow) {
            // Scale follows animationScale evaluated from 0 to 1 over animationDuration.
            LeanTween.value(thisObj, UpdateAnimation, 0, 1, animationDuration);
        }

        if(enableShadowOnThrow != null) {
            enableShadowOnThrow.enabled = true;
        }
    }

    public void ResetObject() {
        // Without a Rigidbody2D, ResetObject returns at once, so the parent, pose, particles and
        // hitOnce are not reset either.
        if(thisRigid2D == null) {
            return;
        }

        thisRigid2D.interpolation = RigidbodyInterpolation2D.None;
        thisRigid2D.isKinematic = true;

        thisTrans.parent = startParent;
        thisTrans.localPosition = startPosition;
        thisTrans.localRotation = startRotation;

        if(impactParticles != null) {
            impactParticles.Stop();
            impactParticles.Clear();
        }

        hitOnce = false;
    }

    public void Hide() {
        // Deactivating means the next activation, including one by StartThrow, runs ResetObject
        // through OnEnable.
        thisObj.SetActive(false);
    }

    private void UpdateAnimation(float value) {
        thisTrans.localScale = Vector3.one * animationScale.Evaluate(value);
    }

}
