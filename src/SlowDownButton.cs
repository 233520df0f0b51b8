/*
 * Holding this button slows game time: pressing fades the pause panel almost out and has the
 * TimeManager request lerp time from 1 to slowmoSpeed, and releasing reverses both, with the panel
 * fading back in after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class SlowDownButton : MonoBehaviour
{
    public GameObject pausePanel;

    public float slowmoSpeed = 0.05f;
    public float lerpSpeed = 3f;
    private TimeManager.TimeRequest timeRequest;

    void OnPress(bool isDown)
    {
        // The request is made on the first press and reused after that.
        if(timeRequest == null)
        {
            timeRequest = Singleton<TimeManager>.Instance.MakeRequest(gameObject);
        }

        if(isDown)
        {
            FadeOutUI();
            timeRequest.Lerp(1, slowmoSpeed, lerpSpeed);
        }
        else
        {
            StartCoroutine(FadeInUI());
            timeRequest.Lerp(slowmoSpeed, 1, lerpSpeed);
        }
    }

    IEnumerator FadeInUI()
    {
        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(pausePanel, 1, 1);
    }

    void FadeOutUI()
    {
        TweenAlpha.Begin(pausePanel, 0.5f, 0.01f);
    }
}
