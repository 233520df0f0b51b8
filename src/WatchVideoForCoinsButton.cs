/*
 * On click, runs the shop's user-initiated watch-video-for-coins prompt coroutine, hosted on the
 * shop manager.
 */
using UnityEngine;

public class WatchVideoForCoinsButton : MonoBehaviour
{
    void OnClick()
    {
        Singleton<ShopManager>.Instance.StartCoroutine(Singleton<ShopManager>.Instance.WatchVideoForCoinsPrompt( ShopManager.PromptContext.UserInitiated, -1, null ) );
    }
}
