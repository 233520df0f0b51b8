/*
 * Open passes the configured url to Application.OpenURL.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

  public string url;

  public void Open()
  {
    Application.OpenURL(url);
  }

}
