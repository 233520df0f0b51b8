/*
 * On click, fades the screen to black over 0.3 seconds, then either re-detects the language or
 * applies the chosen index, and fades back in more slowly.
 */
using UnityEngine;
using System.Collections;

public class ChangeLanguage : MonoBehaviour
{
    public Collider buttonCollider;
    public UILabel label;
    public GameObject outline;
    public int languageToSet;
    public bool detect;

    void OnClick()
    {
        StartCoroutine(ChangeLanguageWithFade( 0.3f ));
    }

    IEnumerator ChangeLanguageWithFade( float speed )
    {
        Singleton<GUIManager>.Instance.FadeToBlack( true, speed );

        // Waits on unscaled time so the fade still completes even when timeScale is zero.
        float wait = Time.unscaledTime + speed;
        while( Time.unscaledTime < wait )
        {
            yield return 0;
        }

        yield return new WaitForEndOfFrame();

        if (detect)
        {
            Singleton<LocalisationManager>.Instance.ResetLanguage();
        }
        else
        {
            Singleton<LocalisationManager>.Instance.SetLanguage(languageToSet, true);
        }

        // The fade-in takes 1.5 times the fade-out, so 0.45 seconds here.
        Singleton<GUIManager>.Instance.FadeToBlack( false, speed * 1.5f, 0.3f );
    }
}
