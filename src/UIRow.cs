/*
 * Represents one list row with its labels, an optional image, a link and a strikethrough.
 * UpdateLabels fills the texts, styles the row as active or disabled, and stores a link. OpenUrl
 * later opens that link, either as a web address or through the Twitter app with a web fallback.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UIRow : MonoBehaviour
{
	public GameObject obj;
	public Transform trans;
	public UILabel label;
	public UILabel subLabel;
	public string labelText;
	public string subLabelText;
	public UISprite background;
	public UITexture sprite;
	public string identifier;
	public string url;
	public bool isTwitterHandle = false;
	public GameObject linkSprite;
	public UIButton button;
	public GameObject strikethrough;
	[UnityEngine.Serialization.FormerlySerializedAs("animation")]
	public GuiAnimateObject animations;

	public Color activeColor = new Color(0, 0, 0, 0.8f);
	public Color disabledColor = new Color(0, 0, 0, 0.3f);

	private bool leftAppForTwitter = false;

	public Texture image
	{
		get
		{
			if (sprite != null)
				return sprite.mainTexture;
			return null;
		}
		set
		{
			if (sprite != null)
				sprite.mainTexture = value;
		}
	}

	public void UpdateLabels(string labelNew, bool disabled = false, int maxLabelWidth = 0)
	{
		UpdateLabels(labelNew, string.Empty, disabled, maxLabelWidth);
	}
	/// <summary>
	/// Returns the row so that calls can be chained.
	/// </summary>
	public UIRow UpdateLabels(string labelNew, string subLabelNew, bool disabled = false, int maxLabelWidth = 0, string newUrl = null, bool newIsTwitterHandle = false)
	{
		obj.SetActive(true);
		labelText = labelNew;
		subLabelText = subLabelNew;
		if (label != null)
			label.text = labelText;
		if (subLabel != null)
			subLabel.text = subLabelText;

		if (disabled)
		{
			label.color = disabledColor;
			if (strikethrough != null)
				strikethrough.SetActive(true);
		}
		else
		{
			label.color = activeColor;
			if (strikethrough != null)
				strikethrough.SetActive(false);
		}

		// if URL provided, set it
		if (!string.IsNullOrEmpty(newUrl))
		{
			// An empty newUrl keeps the stored url, but the link sprite and button below follow
			// only this call's argument.
			url = newUrl;
			isTwitterHandle = newIsTwitterHandle;
		}

		if (linkSprite != null)
			linkSprite.SetActive(!string.IsNullOrEmpty(newUrl));

		if (button != null)
			button.isEnabled = !string.IsNullOrEmpty(newUrl);

		UpdateWidth(maxLabelWidth);

		return this;
	}

	public void UpdateWidth(int maxLabelWidth = 0)
	{
		// A maxLabelWidth of 0 leaves the overflow mode as it is and only reprocesses the text.
		if (maxLabelWidth > 0)
		{
			// Measures the label's natural width first. If it is wider than maxLabelWidth, the
			// label wraps at that width and grows in height instead; for example, a natural width
			// of 400 with a max of 300 becomes 300 wide.
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
			label.ProcessText();
			if (label.width > maxLabelWidth)
			{
				label.overflowMethod = UILabel.Overflow.ResizeHeight;
				label.width = maxLabelWidth;
			}
		}
		label.ProcessText();
	}

	public void OpenUrl()
	{
		if (string.IsNullOrEmpty(url))
			return;

		if (isTwitterHandle)
		{
			OpenTwitterURLScheme(url);
		}
		else {
			Application.OpenURL(url);
		}

	}


	void OpenTwitterURLScheme(string twitterHandle)
	{
		StartCoroutine(OpenTwitterRoutine(twitterHandle));
	}

	private IEnumerator OpenTwitterRoutine(string twitterHandle)
	{
		leftAppForTwitter = false;
		// Tries the app URL scheme first, then waits one real-time second, which is unaffected by
		// timeScale.
		Application.OpenURL(string.Format("twitter:///user?screen_name={0}", twitterHandle));
		yield return new WaitForSecondsRealtime(1.0f);
		// OnApplicationPause sets the flag if the app went to the background in the meantime,
		// which is taken to mean the app opened. Otherwise the web profile opens instead.
		if (!leftAppForTwitter) Application.OpenURL(string.Format("http://www.twitter.com/{0}", twitterHandle));
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
			leftAppForTwitter = true;
	}


}
