/*
 * Links scarf length to the snowboard's boost level. When the level changes, the target length
 * becomes level / total. A rise grows the scarf quickly, while at other times the target drains
 * over time, faster for a longer scarf. When the target falls below the previous level's fraction,
 * the boost level drops by one. The result is copied to every scarf each frame, and while the
 * scarf grows it also drives the colour request's scale.
 */
using UnityEngine;

public class PlayerScarfs : Singleton<PlayerScarfs> {

    [HideInInspector]
    public float scarfLengthScale;
    [HideInInspector]
    public float scarfGlowScale;

    public bool autoLength = true;

    public float scarfDepletionSpeed = 0.02f;

    public ScarfCustomLine[] scarfs;

    public GameObject coinDoublerScarf;

    private float scarfLengthTimer = 0f;
    private float scarfTargetLength = 0f;

    private int scarfPrevBoostLevel = 0;
    private float scarfNextDropLength = 0;

    private bool scarfGrowing = false;

    private MovementSnowboard snowboard;

    private PlayerColor.ColorRequest colorRequest;

    // Use this for initialization
    void Start() {
        snowboard = Singleton<Player>.Instance.snowboard;

        colorRequest = Singleton<PlayerColor>.Instance.MakeRequest(gameObject, 3);
        if(colorRequest != null) {
            colorRequest.color = Color.white;
        }
    }

    // Update is called once per frame
    void Update () {
        // When the game is paused, nothing changes, which keeps the scarf from draining.
        if(Time.timeScale <= 0) {
            return;
        }

        if(autoLength) {
            if(snowboard.currentBoostLevel != scarfPrevBoostLevel) {
                if(snowboard.currentBoostLevel > scarfPrevBoostLevel) {
                    scarfGrowing = true;
                }
                // For example, level 3 of 5 gives a target of 0.6 and a next drop length of 0.4.
                scarfTargetLength = (float) snowboard.currentBoostLevel / (float) snowboard.boostLevelsTotal;
                scarfPrevBoostLevel = snowboard.currentBoostLevel;

                scarfNextDropLength = (snowboard.currentBoostLevel - 1f) / (float) snowboard.boostLevelsTotal;
            }

            if(scarfLengthScale != scarfTargetLength && scarfGrowing) {
                // The timer grows by 0.5 per second and is used as the Lerp factor, so it reaches
                // 1, and the scale reaches the target, within two seconds.
                scarfLengthTimer += Time.deltaTime * 0.5f;
                scarfLengthScale = Mathf.Lerp(scarfLengthScale, scarfTargetLength, scarfLengthTimer);
            } else {
                scarfLengthTimer = 0;
                scarfGrowing = false;

                if(scarfTargetLength > 0) {
                    // The drain rate is scarfDepletionSpeed × (1 + 2 × scale), so a full-length
                    // scarf drains three times faster than an empty one.
                    scarfTargetLength -= Time.deltaTime * scarfDepletionSpeed * (1 + scarfLengthScale * 2);

                    if(scarfTargetLength < scarfNextDropLength) {
                        // Lowering the level makes the next frame's level-change branch set the
                        // target and drop length again for the lower level.
                        snowboard.DecreaseBoostLevel(1);
                    }
                }

                scarfLengthScale = Mathf.Lerp(scarfLengthScale, scarfTargetLength, Time.deltaTime * 3);
            }

            if(colorRequest != null) {
                // The colour tint shows only while the scarf is growing and fades to zero during
                // draining.
                colorRequest.scale = scarfGrowing ? scarfLengthScale : 0;
            }
        } else {
            if(colorRequest != null) {
                colorRequest.scale = 0;
            }
        }

        for(int i = 0; i < scarfs.Length; i++) {
            scarfs[i].lengthScale = scarfLengthScale;
        }
    }
}
