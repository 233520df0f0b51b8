// Stand-in for the Game Center achievement reporter plug-in (outside library): writes what it is asked to the log.
namespace UnityEngine.SocialPlatforms
{
	public static class GKAchievementReporter
	{
		public static void ReportAchievement(string identifier, float percent, bool showsCompletionBanner)
		{
			Debug.Log("[GameCenter] achievement " + identifier + " " + percent + "%");
		}
	}
}
