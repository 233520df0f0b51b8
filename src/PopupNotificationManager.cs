/*
 * Keeps a pool of PopupNotification instances under poolParent and hands them out on request.
 * SpawnPopup reuses the first inactive instance or instantiates a new one, which then stays in the
 * pool, so the pool only grows. Awake builds initialPoolSize instances, and Init hides them all
 * again on each level load. Update fades the shared panel in during the title screen and gameplay,
 * and out in any other state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupNotificationManager : Singleton<PopupNotificationManager>
{
	public GameObject popupPrefab;
	public GameObject poolParent;
	public int initialPoolSize;

	private List<PopupNotification> popupInstances = new List<PopupNotification>();

	private UIPanel popupPanel;

	private int currentPoolSize;

	// Is there any active popup which needs to be dismissed?
	public bool popupActive
	{
		get
		{
			// Only popups whose settings ask for dismissal count; active popups of any other
			// interaction type leave this false.
			for (int i = popupInstances.Count, j = 0; j < i; j++)
			{
				if (popupInstances[j].obj.activeSelf &&
					popupInstances[j].settings.interaction == PopupNotification.InteractionType.Dismiss)
				{
					return true;
				}
			}

			return false;
		}
	}

	private void Awake()
	{
		CreatePopupPool();
		Init();

		popupPanel = GetComponent<UIPanel>();
	}

	private void OnLevelWasLoaded(int level)
	{
		Init();
	}

	private void Update()
	{
		bool showUI = GameStateManager.currentGameState == GameState.TitleScreen ||
			GameStateManager.currentGameState == GameState.Gameplay;

		if (showUI && popupPanel.alpha < 1)
		{
			// Unscaled time keeps the fade moving even when Time.timeScale is zero. At this step
			// size, a full 0-to-1 fade takes defaultTransitionSpeed seconds.
			popupPanel.alpha = Mathf.MoveTowards(popupPanel.alpha, 1, Time.unscaledDeltaTime / GUIManager.Instance.defaultTransitionSpeed);
		}
		else if (!showUI && popupPanel.alpha > 0)
		{
			popupPanel.alpha = Mathf.MoveTowards(popupPanel.alpha, 0, Time.unscaledDeltaTime / GUIManager.Instance.defaultTransitionSpeed);
		}
	}

	public void Init()
	{
		for (int i = popupInstances.Count, j = 0; j < i; j++)
		{
			// Deactivating every pooled popup makes each one eligible for reuse, since SpawnPopup
			// picks only inactive instances.
			popupInstances[j].obj.SetActive(false);
			popupInstances[j].Hide(false);
		}
	}

	// Generic popup notification with <message> and <dismissText>, following <followTrans>
	public PopupNotification SpawnPopup(string message, string dismissText, Transform followTrans, int width, int distanceFromObject,
										Vector3 offset, PopupNotification.AnchorEdge anchorEdge = PopupNotification.AnchorEdge.bottom,
										PopupNotification.AnchorType anchorType = PopupNotification.AnchorType.AnchorToObject,
										UIAnchor.Side screenAnchorPosition = UIAnchor.Side.Center, bool spawnHidden = false)
	{
		PopupNotification.Settings settings = new PopupNotification.Settings();

		settings.message = message;
		settings.dismissText = dismissText;
		settings.width = width;
		settings.distanceFromObject = distanceFromObject;
		settings.offset = offset;
		settings.anchorEdge = anchorEdge;
		settings.anchorType = anchorType;
		settings.screenAnchorPosition = screenAnchorPosition;
		settings.followObject = followTrans;
		// This overload always turns the image off; use the Settings overload to show one.
		settings.showImage = false;

		return SpawnPopup(settings, spawnHidden);
	}

	public PopupNotification SpawnPopup(PopupNotification.Settings settings, bool spawnHidden = false)
	{
		PopupNotification popup = null;

		// Try to find an inactive gameobject to reuse
		for (int i = popupInstances.Count, j = 0; j < i; j++)
		{
			if (!popupInstances[j].obj.activeSelf && popup == null)
			{
				popup = popupInstances[j];
				break;
			}
		}

		// If no inactive gameobject was found, instantiate a new one
		if (popup == null)
		{
			popup = InstantiatePopup(false);
		}

		popup.settings = settings;
		// Activation marks the instance as in use. With spawnHidden it stays active and
		// unavailable to other callers, but Show is left to the caller.
		popup.obj.SetActive(true);

		if (!spawnHidden)
		{
			popup.Show();
		}

		return popup;
	}

	private PopupNotification InstantiatePopup(bool makeActive)
	{
		var popupGO = Instantiate(popupPrefab, Vector3.zero, Quaternion.identity) as GameObject;

		popupGO.transform.parent = poolParent.transform;
		popupGO.transform.localRotation = Quaternion.identity;
		popupGO.transform.localScale = Vector3.one;
		// The name comes from a running count that never decreases, giving Popup_0, Popup_1 and so
		// on.
		popupGO.name = "Popup_" + currentPoolSize;

		PopupNotification popup = popupGO.GetComponent<PopupNotification>();
		popupInstances.Add(popup);

		currentPoolSize++;

		// With makeActive false, a new instance stays free until SpawnPopup activates it.
		popupGO.SetActive(makeActive);

		return popup;
	}

	private void CreatePopupPool()
	{
		for (int i = 0; i < initialPoolSize; i++)
		{
			InstantiatePopup(false);
		}
	}
}
