/*
 * Keeps this camera's field of view fitted to its aspect ratio, in edit mode too, by having the
 * CameraScript singleton rescale and recompute its title-screen FOV.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UpdateTitleFov : MonoBehaviour
{
    float prevRatio;
    Camera thisCam;

    void OnEnable()
    {
        thisCam = GetComponent<Camera>();
        UpdateFOV(thisCam.aspect);
    }

    void OnPreCull()
    {
        if (thisCam.aspect != prevRatio)
        {
            UpdateFOV(prevRatio);
            // Storing the new aspect makes the recompute run once per change, not every frame.
            prevRatio = thisCam.aspect;
        }
    }

    void UpdateFOV(float previousRatio)
    {
        Singleton<CameraScript>.Instance.ScaleFOV();
        Singleton<CameraScript>.Instance.fieldOfView = Singleton<CameraScript>.Instance.CalculateFOV(Singleton<CameraScript>.Instance.titleScreenFOV);
    }
}
