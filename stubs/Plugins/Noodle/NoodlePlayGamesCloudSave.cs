// Stand-in for the publisher's Play Games saved-games helper NoodlePlayGamesCloudSave (outside library): the "cloud" is a copy kept for this run.
using System;
using System.Collections;
using System.Reflection;

public class NoodlePlayGamesCloudSave : UnitySingletonPersistent<NoodlePlayGamesCloudSave>
{
	static object saved;

	public event Action<object> SavedObjectLoadedFromCloud;

	public void SaveToCloud(object data, TimeSpan totalPlayTime) { saved = Copy(data); }
	public void DeleteGameData() { saved = null; }

	// Answers on the next frame, and only when something was saved.
	public void LoadFromCloud() { StartCoroutine(Load()); }

	IEnumerator Load()
	{
		yield return null;
		if (saved != null && SavedObjectLoadedFromCloud != null) SavedObjectLoadedFromCloud(Copy(saved));
	}

	static object Copy(object data)
	{
		return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(data, null);
	}
}
