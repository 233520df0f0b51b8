/*
 * On click, opens a dismiss dialog. Message and button text are localised when they are
 * localisation keys and used as written otherwise; the title is passed as is.
 */
using UnityEngine;

public class ShowDialog : MonoBehaviour
{
    public string title;

    [Localize]
    public string message;

    [Localize]
    public string button = "OK";

    void OnClick()
    {
        Singleton<DialogBox>.Instance.ShowDialog( DialogBox.Type.Dismiss, title, Localization.Exists( message ) ? Localization.Get( message ) : message, Localization.Exists( button ) ? Localization.Get( button ) : button, "Cancel", false );
    }
}
