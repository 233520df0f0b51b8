using System;

/// <summary>
/// Platform flags represent all the supported platforms by Instinct. 
/// They can be combined to represent multiple platforms at the same time.
/// </summary>
[Flags]
public enum Platform
{
	/// <summary>
	/// The iOS platform.
	/// </summary>
	IOS = 1,

	/// <summary>
	/// The Android platform.
	/// </summary>
	ANDROID = 2,

	/// <summary>
	/// The Standalone platform. This represents Desktop PCs, Linux and Mac OS X environments.
	/// </summary>
	STANDALONE = 4,

	/// <summary>
	/// Apple TV.
	/// </summary>
	TVOS = 8,

	/// <summary>
	/// The Android TV platform. (Android TV and Fire TV)
	/// </summary>
	ANDROID_TV = 16,

    /// <summary>
    /// Represents all the platforms.
    /// </summary>
	ALL = IOS | ANDROID | STANDALONE | TVOS | ANDROID_TV
}
