/*
 * Checks whether the local clock falls in a fixed promotion window. During that window it shows a
 * one-time info dialog, remembered in PlayerPrefs.
 */
using UnityEngine;
using System;

public class NoodleDoubleCoinsPromo {

    const string DOUBLE_COINS_POPUP_SEEN = "DOUBLE_COINS_POPUP_SEEN";

    static DateTime promoStart = new DateTime(2016, 6, 9);
    static DateTime promoEnd = new DateTime(2016, 6, 16);

    public static bool DoubleCoinsPromoIsActive()
    {
        DateTime now = DateTime.Now;
        // Both bounds are inclusive. promoEnd is midnight at the start of its day, so later times
        // that day fall outside.
        return (now.CompareTo(promoStart) >= 0) && (now.CompareTo(promoEnd) <= 0);
    }

    public static void ShowDoubleCoinsPromoPopup()
    {
        
       
        // The flag is saved before the dialog shows, so it shows at most once per PlayerPrefs
        // store.
        if (PlayerPrefs.GetInt(DOUBLE_COINS_POPUP_SEEN, 0) == 0 && DoubleCoinsPromoIsActive())
        {
            PlayerPrefs.SetInt(DOUBLE_COINS_POPUP_SEEN, 1);
            Singleton<DialogBox>.Instance.ShowDialog(DialogBox.Type.Dismiss, Localization.Get("double_coins_info_title"), Localization.Get("double_coins_info_text"), "OK", "Cancel");
        }
    }
}
