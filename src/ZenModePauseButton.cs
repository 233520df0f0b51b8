/*
 * In zen mode gameplay, keeps the pause button fully visible for fadeWait seconds, then fades it
 * almost to invisible over fadeTime. Leaving gameplay resets the timer and restores full alpha.
 */
using UnityEngine;

public class ZenModePauseButton : MonoBehaviour
{
    public float fadeWait = 10f;
    public float fadeTime = 5f;

    private UISprite uiSprite;
    private float fadeTimer;

    void Start()
    {
        uiSprite = GetComponent<UISprite>();
    }

    void Update()
    {
        if (GameStateManager.currentGameState != GameState.Gameplay && fadeTimer != 0)
        {
            fadeTimer = 0;
            uiSprite.alpha = 1;
        }

        if (GameStateManager.currentGameState == GameState.Gameplay && Singleton<GameStateManager>.Instance.zenModeActive)
        {
            fadeTimer += Time.deltaTime;

            if (fadeTimer > fadeWait)
            {
                float fadeLerp = Mathf.Clamp01( (fadeTimer - fadeWait) / fadeTime );
                // With the defaults 10 and 5, at 12.5 seconds fadeLerp is 0.5 and the quadratic
                // ease gives an alpha of about 0.75; it ends at 1/255, not zero.
                uiSprite.alpha = LeanTween.easeInQuad(1f, 1f / 255f, fadeLerp);
            }
        }
    }
}
