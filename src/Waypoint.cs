/*
 * Marks a distance along the course. The constructor spawns a pooled waypoint object at x =
 * gameStart + distance, plus a popup anchored to it that shows the name, the distance and an
 * optional avatar.
 */
using UnityEngine;

[System.Serializable]
public class Waypoint
{
	public string name;
	public int distance;
	private Texture2D avatar;
	public PopupNotification popup;
	public GameObject waypointObject;
	public PlantOnTerrain plantScript;

	public Waypoint(string nameNew, int distanceNew, Texture2D avatarNew = null)
	{
		name = nameNew;
		distance = distanceNew;
		avatar = avatarNew;

		waypointObject = Singleton<ItemPoolManager>.Instance.SpawnItem(
			Singleton<WaypointManager>.Instance.waypointPrefab,
			new Vector3(Singleton<TerrainManager>.Instance.gameStart + distance, 0, 1),
			Quaternion.identity,
			false, false, true);

		plantScript = waypointObject.GetComponent<PlantOnTerrain>();

		popup = Singleton<PopupNotificationManager>.Instance.SpawnPopup(
			name,
			distance.ToString("n0", LocalisationManager.currentCulture) + "m",
			waypointObject.transform, 250, 80, Vector3.zero,
			PopupNotification.AnchorEdge.bottom,
			PopupNotification.AnchorType.AnchorToObject);

		popup.settings.interaction = PopupNotification.InteractionType.None;
		popup.disableIfHidden = false;
		if (avatar != null)
		{
			popup.settings.showImage = true;
			popup.uiTexture.mainTexture = avatar;
		}

		// While the object is not yet planted, the popup is handed to its PlantOnTerrain instead
		// of being shown here; otherwise it shows at once.
		if (plantScript != null && plantScript.planted == false)
		{
			plantScript.popup = popup;
		}
		else
		{
			popup.Show();
		}
	}

	/// <summary>
	/// The object is only deactivated, not destroyed. The popup is hidden only if it still
	/// follows this object, anchored to it.
	/// </summary>
	public void Destroy()
	{
		if (waypointObject != null)
			waypointObject.SetActive(false);
		if (popup != null && popup.settings != null)
		{
			if (popup.settings.followObject == waypointObject.transform && popup.settings.anchorType == PopupNotification.AnchorType.AnchorToObject)
				popup.Hide(false);
		}
	}
}
