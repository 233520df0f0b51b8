/*
 * Shows floating score text from a pool of ScoreMessage labels. SpawnMessage takes the first
 * inactive label and sets it up as one of three kinds. An event message is centered and rises. A
 * single message rises and fades from below everything on the right. A chain entry is stacked one
 * line lower than the previous one, with a running total beneath it. activeMessageCount holds the
 * chain length and sets both the stack position and the total's position. CollapseList ends the
 * chain, sliding entries out to the right on success or dropping and spinning them on failure.
 * Finished tweens call MessageComplete, which deactivates the message for reuse. This pool never
 * grows, so with every message active SpawnMessage shows nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreMessageManager : Singleton<ScoreMessageManager>
{
	public AnimationCurve singleMessageAnimationCurve;

	// Number of items
	public int initialPoolSize = 20;
	public GameObject ScoreMessagePrefab;
	public Transform poolParentRight;
	public Transform poolParentCenter;

	public UIElement chainTotal;
	public GameObject chainTotalLine;
	public GameObject chainTotalText;

	public Transform lastGeneratedMessageTrans;

	private int poolSize;
	private List<ScoreMessage> messageInstances = new List<ScoreMessage>();
	private int activeMessageCount;

	// Font Sizes
	public int fontSmall = 30;
	public int fontBig = 40;
	public int lineSpacing = 27;

	// TWEEN SPEEDS
	public float messageAlpha = 0.5f;
	public float totalAlpha = 0.8f;

	public float chainTotalHideSpeed = 3f;
	public float listCollapseSpeed = 1;
	public float messageInSpeed = 0.4f;
	public float messageInSpeedSingle = 1.5f;
	public float messageInSpeedEvent = 5f;

	void Start()
	{
		CreateMessagePool();
		Reset();
	}

	public void Reset()
	{
		for (int i = messageInstances.Count, j = 0; j < i; j++)
		{
			messageInstances[j].gameObject.SetActive(false);
		}

		activeMessageCount = 0;
		// A near-zero duration hides the total text and its line almost instantly.
		TweenAlphaScore(chainTotalText, 0.01f, 0);
		TweenAlphaScore(chainTotalLine, 0.01f, 0);
	}

	private void CreateMessagePool()
	{
		for (int i = 0; i < initialPoolSize; i++)
		{
			InstantiateMessage();
		}
	}

	public void SpawnMessage(string text, int score, bool isSingle = false, bool isEvent = false)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		int poolCount = messageInstances.Count;
		bool hasSpawned = false;

		// Go through pool looking for an inactive message
		for (int i = 0; i < poolCount; i++)
		{
			// The hasSpawned check means only the first inactive message is used; the rest of the
			// loop does nothing.
			if (!messageInstances[i].gameObject.activeSelf && !hasSpawned)
			{
				hasSpawned = true;
				messageInstances[i].thisTrans.localRotation = Quaternion.identity;
				messageInstances[i].thisObj.SetActive(true);

				if (isEvent)
				{
					messageInstances[i].type = ScoreMessage.Type.Single;
					messageInstances[i].label.fontSize = fontBig;
					messageInstances[i].label.alignment = NGUIText.Alignment.Center;
					messageInstances[i].label.text = string.Format("{0}", text, score.ToString("n0", LocalisationManager.currentCulture));
					AnimateMessageInCenter(messageInstances[i]);
				}
				else if (isSingle)
				{
					messageInstances[i].type = ScoreMessage.Type.Single;
					messageInstances[i].label.fontSize = fontSmall;
					messageInstances[i].label.alignment = NGUIText.Alignment.Right;
					messageInstances[i].label.text = string.Format("{0} +{1}", text, score.ToString("n0", LocalisationManager.currentCulture));
					AnimateMessageInSingle(messageInstances[i]);
				}
				else
				{
					messageInstances[i].type = ScoreMessage.Type.Chain;
					messageInstances[i].label.fontSize = fontSmall;
					messageInstances[i].label.alignment = NGUIText.Alignment.Right;
					// Every chain entry after the first gets a "+ " prefix, so a chain reads "A",
					// "+ B", "+ C".
					messageInstances[i].label.text = string.Format("{0}{1}", activeMessageCount > 0 ? "+ " : string.Empty, text);
					
					AnimateMessageIn(messageInstances[i]);
					// The count is incremented after AnimateMessageIn, which places the entry at
					// the old count's slot. It is incremented before UpdateChainTotal so the total
					// sits below the new entry.
					activeMessageCount++;
					UpdateChainTotal();
				}
			}
		}
	}

	private GameObject InstantiateMessage()
	{
		var messageGO = Instantiate(ScoreMessagePrefab, Vector3.zero, Quaternion.identity) as GameObject;

		// Every message starts under the right-hand parent; AnimateMessageInCenter reparents event
		// messages.
		messageGO.transform.parent = poolParentRight.transform;
		messageGO.transform.localRotation = Quaternion.identity;
		messageGO.transform.localScale = Vector3.one;
		messageGO.name = "Message_" + poolSize;

		messageInstances.Add(messageGO.GetComponent<ScoreMessage>());

		poolSize++;
		messageGO.SetActive(false);
		messageGO.transform.localPosition = Vector3.zero;

		return messageGO;
	}




	private void AnimateMessageIn(ScoreMessage newMessage)
	{
		newMessage.thisTrans.parent = poolParentRight;
		newMessage.label.pivot = UIWidget.Pivot.BottomRight;

		TweenAlphaScore(newMessage.thisObj, 0, 0);
		// The first call snaps alpha to 0, and the second fades it to messageAlpha over half of
		// messageInSpeed.
		TweenAlphaScore(newMessage.thisObj, messageInSpeed / 2, messageAlpha);

		// Positions
		newMessage.thisTrans.localPosition = Vector3.up * -lineSpacing * activeMessageCount - Vector3.right * 40;
		LeanTween.moveLocal(newMessage.thisObj, newMessage.thisTrans.localPosition + Vector3.right * 40, messageInSpeed).setEase(LeanTweenType.easeOutElastic);

		if (activeMessageCount == 0)
		{
			// The first entry of a chain resets the total's sprite width to 0, so it grows from
			// nothing to the newest label's width.
			chainTotal.sprite.width = 0;
		}
		var width = TweenWidth.Begin(chainTotal.sprite, messageInSpeed / 2, newMessage.label.width);
		width.method = UITweener.Method.EaseInOut;
	}

	private void AnimateMessageInSingle(ScoreMessage newMessage)
	{
		newMessage.thisTrans.parent = poolParentRight;
		newMessage.label.pivot = UIWidget.Pivot.BottomRight;
		float minY = 0;

		// Finds the lowest y among active messages, treating chain entries as 100 lower, and also
		// considers the total minus 100. One more line is then subtracted. Example: chain entries
		// at 0 and −27 with the total at −39 give min(−100, −127, −139) = −139, so the message
		// starts at −166 and rises to −66.
		for (int i = 0; i < messageInstances.Count; i++)
		{
			if (messageInstances[i].thisObj.activeSelf)
			{
				float offset = messageInstances[i].type == ScoreMessage.Type.Chain ? 100 : 0;
				minY = Mathf.Min(minY, messageInstances[i].thisTrans.localPosition.y - offset);
			}
		}

		minY = Mathf.Min(minY, chainTotal.trans.localPosition.y - 100);

		minY -= lineSpacing;
		newMessage.thisTrans.localPosition = Vector3.up * minY + Vector3.right * 40;

		lastGeneratedMessageTrans = newMessage.thisTrans;

		// The x tween takes half the time, bringing the message from x 40 to 0 elastically. Only
		// the linear y tween's completion deactivates the message.
		LeanTween.moveLocalX(newMessage.thisObj, 0, messageInSpeedSingle / 2).setEase(LeanTweenType.easeOutElastic);
		LTDescr descr = LeanTween.moveLocalY(newMessage.thisObj, minY + 100, messageInSpeedSingle).setEase(LeanTweenType.linear);
		descr.setOnComplete(MessageComplete).setOnCompleteParam(newMessage.thisObj);

		TweenAlpha.Begin(newMessage.thisObj, 0, 0);
		TweenAlpha tween = TweenAlpha.Begin(newMessage.thisObj, messageInSpeedSingle, messageAlpha);
		// ignoreTimeScale false makes these fades follow Time.timeScale, unlike the popup panel's
		// unscaled fade.
		tween.ignoreTimeScale = false;
		tween.animationCurve = singleMessageAnimationCurve;
	}

	private void AnimateMessageInCenter(ScoreMessage newMessage)
	{
		newMessage.thisTrans.parent = poolParentCenter;
		newMessage.label.pivot = UIWidget.Pivot.Center;

		newMessage.thisTrans.localPosition = Vector3.up * 100;

		// Event messages start at y 100, rise to 200 over messageInSpeedEvent, and are then hidden
		// by MessageComplete.
		LTDescr descr = LeanTween.moveLocalY(newMessage.thisObj, 200, messageInSpeedEvent).setEase(LeanTweenType.linear);
		descr.setOnComplete(MessageComplete).setOnCompleteParam(newMessage.thisObj);

		TweenAlpha.Begin(newMessage.thisObj, 0, 0);
		TweenAlpha tween = TweenAlpha.Begin(newMessage.thisObj, messageInSpeedEvent, messageAlpha);
		tween.ignoreTimeScale = false;
		tween.animationCurve = singleMessageAnimationCurve;
	}

	public void CollapseList(bool success = true)
	{
		HideTotal(success);
		AnimateListCollapse(success);
		// The count is cleared only after AnimateListCollapse, which reads it to size the stagger.
		activeMessageCount = 0;
	}

	private void AnimateListCollapse(bool chainWasSuccessful = true)
	{
		// The stagger step shrinks as chains grow. With listCollapseSpeed 1 and 4 entries, the
		// step is 1/12 ≈ 0.083 s, and each fade and move lasts four steps.
		float offset = listCollapseSpeed / (activeMessageCount + 8);

		int count = messageInstances.Count;
		int collapsedCount = 0;

		// Only active chain entries are collapsed, with collapsedCount giving each one's place in
		// the stagger; single and event messages carry on untouched.
		for (int i = count - 1; i >= 0; i--)
		{
			if (messageInstances[i].thisObj.activeSelf && messageInstances[i].type == ScoreMessage.Type.Chain)
			{
				GameObject obj = messageInstances[i].thisObj;
				Transform trans = messageInstances[i].thisTrans;

				// Stops any LeanTween still moving the entry in, so the collapse tween alone
				// controls its position.
				LeanTween.cancel(obj);

				if (chainWasSuccessful)
				{
					float delay = offset * collapsedCount;
					TweenAlphaScore(obj, offset * 4, 0, delay);

					LeanTween.moveLocal(obj, trans.localPosition + Vector3.right * 100, offset * 4).
						setOnComplete(MessageComplete).
						setOnCompleteParam(obj).
						setEase(LeanTweenType.easeInQuad).
						setDelay(delay);
				}
				else
				{
					float delay = 0.04f * collapsedCount;
					TweenAlphaScore(obj, 0.5f, 0, delay);
					// A centered pivot makes the random spin turn around the label's middle.
					messageInstances[i].label.pivot = UIWidget.Pivot.Center;

					LeanTween.moveLocal(obj, trans.localPosition - Vector3.up * 150, 0.5f).
						setOnComplete(MessageComplete).
						setOnCompleteParam(obj).
						setEase(LeanTweenType.easeInQuad).setDelay(delay);
					LeanTween.rotateZ(obj, Random.Range(-40f, 40f), 0.5f).setEase(LeanTweenType.easeInQuad).setDelay(delay);
				}

				collapsedCount++;
			}
		}
	}

	/// <summary>
	/// Serves as a LeanTween onComplete with the message GameObject as its parameter. It clears
	/// lastGeneratedMessageTrans when that message finishes.
	/// </summary>
	private void MessageComplete(object msgObj)
	{
		GameObject msgGO = msgObj as GameObject;
		msgGO.SetActive(false);

		if (msgGO.transform == lastGeneratedMessageTrans)
		{
			lastGeneratedMessageTrans = null;
		}
	}

	public void HideTotal(bool withSlide = false)
	{
		TweenAlphaScore(chainTotalLine, chainTotalHideSpeed / 5, 0);

		if (withSlide)
		{
			LeanTween.cancel(chainTotal.obj);
			// The label shows points × max(multiplier, 1). For example, 1,250 points at ×3 shows
			// 3,750, which then floats to y 80 and fades over chainTotalHideSpeed. Without the
			// slide, the text fades in a fifth of that time.
			chainTotal.label.text = string.Format("{0}", (ScoreManager.Instance.currentTrickPoints * Mathf.Max(ScoreManager.Instance.currentChainMultiplier, 1)).ToString("n0", LocalisationManager.currentCulture));
			LeanTween.moveLocal(chainTotal.obj, Vector3.up * 80, chainTotalHideSpeed);
			TweenAlphaScore(chainTotalText, chainTotalHideSpeed, 0);
		}
		else
		{
			TweenAlphaScore(chainTotalText, chainTotalHideSpeed / 5, 0);
		}
	}

	public void UpdateChainTotal(bool withMove = true)
	{
		// A zero duration sets alpha immediately, with the total at full totalAlpha and the line
		// at half.
		TweenAlphaScore(chainTotalText, 0, totalAlpha);
		TweenAlphaScore(chainTotalLine, 0, totalAlpha / 2);
		// The multiplier appears only above 1, so the total reads "1,250 × 3", or just "1,250" at
		// ×1.
		chainTotal.label.text = string.Format("{0}{1}{2}", 
			ScoreManager.Instance.currentTrickPoints.ToString("n0", LocalisationManager.currentCulture),
			ScoreManager.Instance.currentChainMultiplier > 1 ? " × " : string.Empty,
			ScoreManager.Instance.currentChainMultiplier > 1 ? ScoreManager.Instance.currentChainMultiplier.ToString() : string.Empty);

		if (withMove)
		{
			LeanTween.cancel(chainTotal.obj);
			// The total jumps to one line above its target and eases down. With 2 entries it moves
			// from −12 to −39, which is 12 units below the second entry at −27.
			chainTotal.trans.localPosition = Vector3.up * (-lineSpacing * (activeMessageCount - 1) + 15);
			LeanTween.moveLocal(chainTotal.obj, Vector3.up * (-lineSpacing * activeMessageCount + 15), messageInSpeed / 2).setEase(LeanTweenType.easeOutQuad);
		}

		bool isZenMode = GameStateManager.Instance.zenModeActive;
		// Zen mode hides the total and both message parents. This check runs only when a chain
		// entry updates the total.
		chainTotal.obj.SetActive(!isZenMode);
		poolParentCenter.gameObject.SetActive(!isZenMode);
		poolParentRight.gameObject.SetActive(!isZenMode);
	}

	/// <summary>
	/// Every tween made here follows Time.timeScale, and delay postpones its start.
	/// </summary>
	private void TweenAlphaScore(GameObject obj, float duration, float alpha, float delay = 0)
	{
		var tween = TweenAlpha.Begin(obj, duration, alpha);
		tween.ignoreTimeScale = false;
		tween.delay = delay;
	}
}
