/*
 * Shows a power-up's remaining time on a slider, fading the widget in over half a second while the
 * named power-up is active and out when it ends. isVisible makes sure each fade starts only once
 * per change.
 */
using UnityEngine;

public class PowerUpSlider : MonoBehaviour {

  public string powerUpName;
  private TimedPowerUp powerUpScript;
  private bool isVisible = true;
  
  public UISlider sliderWidget;
  public GameObject widgetToFade;
  

  void OnEnable()
  {
    powerUpScript = CollectableManager.Instance.GetPowerUp(powerUpName);
    FadeOut(0);
  }

  void Update ()
  {
    if(powerUpScript == null)
      return;

    if (powerUpScript.isActive) {
      if (!isVisible)
        FadeIn(0.5f);

      sliderWidget.value = powerUpScript.timerScale;
    } else {
      if (isVisible) {
        FadeOut(0.5f);
      }
    }
  }
  
  void FadeIn (float speed)
  {
    isVisible = true;
    TweenAlpha.Begin(widgetToFade, speed, 1f);
  }

  void FadeOut (float speed)
  {
    isVisible = false;
    TweenAlpha.Begin(widgetToFade, speed, 0f);
  }
}
