// Stand-in for NGUI (outside library), part: Localization (CSV key table) and UILocalize.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public static bool localizationHasBeenSet;

	static string[] mLanguages = new string[0];
	static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static readonly HashSet<string> mWarned = new HashSet<string>();
	static string mLanguage;
	static int mIndex = -1;

	public static string language
	{
		get { return mLanguage ?? PlayerPrefs.GetString("Language", mLanguages.Length > 0 ? mLanguages[0] : ""); }
		set
		{
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			mIndex = System.Array.IndexOf(mLanguages, value);
			Notify();
		}
	}

	public static bool LoadCSV(TextAsset asset, bool merge = false)
	{
		if (asset == null) return false;
		List<List<string>> rows = ParseCSV(asset.text);
		if (rows.Count == 0) return false;
		if (!merge) { mDictionary.Clear(); mLanguages = new string[0]; }

		List<string> langs = new List<string>(mLanguages);
		List<string> header = rows[0];
		int[] column = new int[header.Count];
		for (int c = 1; c < header.Count; ++c)
		{
			column[c] = langs.IndexOf(header[c]);
			if (column[c] < 0) { langs.Add(header[c]); column[c] = langs.Count - 1; }
		}
		mLanguages = langs.ToArray();

		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] values;
			if (!mDictionary.TryGetValue(row[0], out values)) values = new string[0];
			if (values.Length < mLanguages.Length) System.Array.Resize(ref values, mLanguages.Length);
			for (int c = 1; c < row.Count && c < header.Count; ++c)
				if (row[c].Length > 0) values[column[c]] = row[c];
			mDictionary[row[0]] = values;
		}
		mIndex = System.Array.IndexOf(mLanguages, language);
		Notify();
		return true;
	}

	public static string Get(string key, bool warnIfMissing = true)
	{
		if (string.IsNullOrEmpty(key)) return key;
		string[] values;
		if (mIndex >= 0 && mDictionary.TryGetValue(key, out values) && mIndex < values.Length && values[mIndex] != null)
			return values[mIndex];
		if (warnIfMissing && mDictionary.Count > 0 && mWarned.Add(key)) Debug.LogWarning("Localization key not found: '" + key + "' for language " + language);
		return key;
	}

	public static bool Exists(string key) { return key != null && mDictionary.ContainsKey(key); }

	/// <summary>
	/// Sends OnLocalize only to the hierarchies whose root has a UILocalize somewhere below it,
	/// where NGUI broadcasts it through every UIRoot, so receivers under other roots miss a
	/// language change here.
	/// </summary>
	static void Notify()
	{
		List<Transform> roots = new List<Transform>();
		foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>())
			if (!roots.Contains(loc.transform.root)) roots.Add(loc.transform.root);
		foreach (Transform root in roots) root.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	static List<List<string>> ParseCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"') field.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (ch == '"') { quoted = true; any = true; }
			else if (ch == ',') { row.Add(field.ToString()); field.Length = 0; any = true; }
			else if (ch == '\n' || ch == '\r')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
				row = new List<string>(); field.Length = 0; any = false;
			}
			else field.Append(ch);
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { OnLocalize(); }

	void OnLocalize()
	{
		// Only a UILabel on the same object is localized here; NGUI's UILocalize also sets the
		// sprite name of a UISprite, which this stub leaves alone.
		UILabel lbl = GetComponent<UILabel>();
		if (lbl == null) return;
		if (string.IsNullOrEmpty(key)) key = lbl.text;
		if (!string.IsNullOrEmpty(key)) lbl.text = Localization.Get(key);
	}
}
