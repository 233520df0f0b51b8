/*
 * Scales this object uniformly by the overscan factor of the first platform entry that matches the
 * current platform, or by 1.0 when none matches. Update reapplies the scale only when the factor
 * changes, and in edit mode it also recalculates the camera's title-screen field of view.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OverscanManager : Singleton<OverscanManager>
{
  [System.Serializable]
  public class PlatformOverscan
  {
    [Mask]
    public Platform platform;
    [Range(0.8f, 1.0f)]
    public float overscan;
  }

  public PlatformOverscan[] platformOverscans;

  public float overscan
  {
    get
    {
      for(int i = 0; i < platformOverscans.Length; ++i)
      {
        if(PlatformManager.IncludesCurrentPlatform(platformOverscans[i].platform))
          return platformOverscans[i].overscan;
      }
      return 1.0f;
    }
  }

  private float prevOverscan;

  void Update()
  {
    if (overscan != prevOverscan)
    {
      if (!Application.isPlaying)
        CameraScript.Instance.fieldOfView = CameraScript.Instance.CalculateFOV(CameraScript.Instance.titleScreenFOV);
      transform.localScale = Vector3.one * overscan;
      prevOverscan = overscan;
    }
  }
}
