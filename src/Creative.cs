using UnityEngine;

/// <summary>
/// A delegate to invoke when the Ad Creative is dismissed.
/// </summary>
public delegate void DidDismissCreative(bool positiveActionTaken);
/// <summary>
/// A delegate to invoke before the Ad Creative is shown to the user, so proper steps can be taken (ex. muting audio).
/// </summary>
public delegate void WillShowCreative(bool shouldMuteAudio);
