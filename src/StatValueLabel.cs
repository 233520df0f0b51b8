/*
 * Writes a stat's formatted value into every label, either on enable or at a fixed interval, but
 * only when the stat reports a change.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StatValueLabel : MonoBehaviour
{
  public enum Frequency
  {
    OnEnable,
    OnUpdate
  }

  public StatValue stat;
  public UILabel[] labels;
  [Localize]
  public string prefix;
  [Localize]
  public string suffix;
  public bool isTime;
  public bool useThousandSeperator = true;
  [Range(0.0f, 1.0f)]
  public float scale = 1.0f;
  public Frequency frequency;
  public float updateInterval;
  
  float updateTimer;

  public string formattedValue
  {
    get
    {
      int val = (int)(stat.currentValue * scale);

      // The value is scaled and then truncated. As a time it shows minutes and seconds with whole
      // hours dropped, so 3725 becomes "02:05".
      if (isTime)
        return string.Format("{0:00}:{1:00}", (val / 60) % 60, val % 60);

      return string.Format("{0}{1}{2}",
          Localization.Exists(prefix) ? Localization.Get(prefix,true) : prefix,
          useThousandSeperator ? val.ToString("n0", LocalisationManager.currentCulture) : val.ToString(),
          Localization.Exists(suffix) ? Localization.Get(suffix,true) : suffix);
    }
  }

  void OnEnable ()
  {
    if (frequency == Frequency.OnEnable && stat.hasChanged)
      UpdateLabels();
  }

  public void Update ()
  {
    if (frequency == Frequency.OnUpdate) {
      // Unscaled time keeps updates running while the time scale is zero. The timer starts at
      // zero, so the first Update checks at once.
      updateTimer -= Time.unscaledDeltaTime;
      if (updateTimer <= 0) {
        updateTimer = updateInterval;
        if (stat.hasChanged)
          UpdateLabels();
      }
    }
  }

  public void UpdateLabels()
  {
    for (int i = 0; i < labels.Length; ++i) {
      labels[i].text = formattedValue;
    }
  }
}
