using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class AppleTVIcons : ScriptableObject {
	#if UNITY_EDITOR
	[MenuItem ("Assets/Create/AppleTVIcons")]
	public static void  CreateAsset () {
		AssetDatabase.CreateAsset( ScriptableObject.CreateInstance<AppleTVIcons>(), "Assets/icons.asset" );
	}
	#endif

	public Texture2D[] _SmallIcons;
	public Texture2D[] _LargeIcons;
	public Texture2D _TopShelfIcon;
	public Texture2D _GameCenterDashboard;
	public LeaderboardIcon[] _LeaderboardIcons;

	[System.Serializable]
	public class LeaderboardIcon{
		public string _Name;
		public string _LeaderboardId;
		public Texture2D[] _ImageStack;
	}
}
