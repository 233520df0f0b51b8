/*
 * Reports Android as the current platform and tests whether a Platform bitmask includes every bit
 * of it.
 */
using UnityEngine;


public class PlatformManager
{
    public static Platform currentPlatform
    {
        get
        {
            return Platform.ANDROID;
        }
    }
	
    public static bool IncludesCurrentPlatform(Platform platformMask)
    {
        return (platformMask & currentPlatform) == currentPlatform;
    }
}
