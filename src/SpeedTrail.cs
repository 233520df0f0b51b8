/*
 * Fades a TrailRenderer's width in and out based on the player's state. The fade eases toward 1
 * while flipping above startHeight, toward speedScale while in wingsuit, and toward 0 at the
 * faster fadeOutSpeed otherwise. The renderer is switched off while its end width is at or below
 * 0.05 and switched back on above that.
 */
using UnityEngine;

public class SpeedTrail : MonoBehaviour {

    public float startWidth;
    public float endWidth;

    public float startHeight = 5f;

    public float fadeInSpeed = 0.5f;
    public float fadeOutSpeed = 5f;

    public float currentFade;

    private TrailRenderer trail;
    private Player playerScript;

    void Start() {
        playerScript = Singleton<Player>.Instance;

        trail = gameObject.GetComponent<TrailRenderer>();
    }

    // Update is called once per frame
    void Update() {
        if(playerScript.terrainBelow.height > startHeight && playerScript.currentPlayerState == Player.PlayerState.flipping) {
            // Lerp with deltaTime × speed approaches the target gradually, never in one step;
            // fadeInSpeed 0.5 at 60 fps closes about 0.8% of the gap each frame.
            currentFade = Mathf.Lerp(currentFade, 1, Time.deltaTime * fadeInSpeed);
            TrailUpdate(currentFade);
        } else if(playerScript.currentPlayerState == Player.PlayerState.wingsuit) {
            currentFade = Mathf.Lerp(currentFade, playerScript.speedScale, Time.deltaTime * fadeInSpeed);
            TrailUpdate(currentFade);
        } else{
            // The larger fadeOutSpeed makes the trail shrink much faster than it grows.
            currentFade = Mathf.Lerp(currentFade, 0, Time.deltaTime * fadeOutSpeed);
            TrailUpdate(currentFade);
        }

        // Both branches test the same 0.05 threshold, so the enabled state only changes when the
        // end width crosses it.
        if(trail.endWidth <= 0.05f && trail.enabled) {
            trail.enabled = false;
        } else if(trail.endWidth > 0.05f && !trail.enabled) {
            trail.enabled = true;
        }
    }

    public void TrailUpdate(float value) {
        if(trail != null) {
            trail.endWidth = endWidth * value;
            trail.startWidth = startWidth * value;
        }
    }

}
