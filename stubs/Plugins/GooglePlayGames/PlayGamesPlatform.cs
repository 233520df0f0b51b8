// Stand-in for the Google Play Games plug-in (outside library): the platform Social.Active gets, run by the engine's local platform.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly Local local = new Local();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		// The user is signed out; the reported scores and progress stay with the service.
		public void SignOut() { local.SignOut(); }

		public ILocalUser localUser { get { return local.localUser; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { local.ReportProgress(achievementID, progress, callback); }
		public void ReportScore(long score, string board, Action<bool> callback) { local.ReportScore(score, board, callback); }
		// Every achievement of the game (the plug-in's generated GPGSIds) is listed, besides those with progress reported.
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			local.LoadAchievements(reported =>
			{
				var all = new List<IAchievement>(reported);
				foreach (var f in typeof(GPGSIds).GetFields())
					if (f.Name.StartsWith("achievement_") && !all.Exists(a => a.id == (string)f.GetValue(null))) all.Add(new Local.Achievement { id = (string)f.GetValue(null) });
				callback(all.ToArray());
			});
		}
		public ILeaderboard CreateLeaderboard() { return local.CreateLeaderboard(); }
		public void ShowAchievementsUI() { local.ShowAchievementsUI(); }
		public void ShowLeaderboardUI() { local.ShowLeaderboardUI(); }

		// Users come back as Play Games profiles whose (blank) avatar has already loaded.
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			local.LoadUsers(userIDs, users => callback(Array.ConvertAll(users,
				u => (IUserProfile)new PlayGamesUserProfile { userName = u.userName, id = u.id, image = u.image ?? new Texture2D(1, 1) })));
		}
	}

	public class PlayGamesUserProfile : IUserProfile
	{
		public bool ImageLoading;
		public string userName { get; internal set; }
		public string id { get; internal set; }
		public Texture2D image { get; internal set; }
	}

	public class PlayGamesLocalUser : PlayGamesUserProfile
	{
		public class PlayerStats { }
	}

	public class TokenClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace GooglePlayGames.OurUtils { }
