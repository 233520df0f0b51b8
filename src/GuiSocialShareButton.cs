using UnityEngine;

/// <summary>
/// Starts a share or save coroutine on the social manager for the configured context. Sharing also
/// passes a point on the button as a fraction of the screen size.
/// </summary>
public class GuiSocialShareButton : MonoBehaviour
{
	public enum Action
	{
		Share,
		Save
	}

	public Action action;
	public SocialManager.Context context;

	void OnClick()
	{
		switch (action) {
		case Action.Share:
			UIWidget widget = GetComponent<UIWidget>();
			// Adds half the widget height, divided by the GUI scale factor, to lift the point from
			// the widget's centre toward its top edge. The next two lines then divide by the
			// screen size to get 0–1 coordinates.
			Vector2 pos = UICamera.mainCamera.WorldToScreenPoint(transform.position) + Vector3.up * (widget.height / 2 / Singleton<GUIManager>.Instance.screenScaleFactor);
			pos.x /= Screen.width;
			pos.y /= Screen.height;
			Singleton<SocialManager>.Instance.StartCoroutine( Singleton<SocialManager>.Instance.WriteAndShare( context, pos) );
			break;
		case Action.Save:
			Singleton<SocialManager>.Instance.StartCoroutine( Singleton<SocialManager>.Instance.WriteAndSave( context ) );
			break;
		}
	}
}
