using UnityEngine;

/// <summary>
/// A GUI screen prefab that GUIManager spawns once, under the UI root.
/// </summary>
[System.Serializable]
public class GuiScreenPrefab : ManagerPrefab
{
	public override Transform parent
	{
		get
		{
			return Singleton<GUIManager>.Instance.uiRoot.transform;
		}
	}
}
