using System.Collections.Generic;
using UnityEngine;

public class WaypointManager : Singleton<WaypointManager>
{
	// Prefab
	public GameObject waypointPrefab;

	[System.NonSerialized]
	public Waypoint bestDistanceWaypoint;

	[System.NonSerialized]
	public List<Waypoint> friendWaypoints = new List<Waypoint>();

	public void CreateBestDistanceWaypoint()
	{
		// Only created during gameplay after the tutorial is complete.
		if (!TutorialManager.Instance.tutorialComplete || GameStateManager.currentGameState != GameState.Gameplay)
		{
			return;
		}

		if (bestDistanceWaypoint != null)
		{
			// The old marker is destroyed before the check below, so a zero best distance leaves
			// no marker.
			bestDistanceWaypoint.Destroy();
		}

		// A best distance of zero or less means there is nothing to mark.
		if (StatsManager.Instance.statsProfile.bestDistance <= 0)
		{
			return;
		}

		bestDistanceWaypoint = new Waypoint(Localization.Get("stat_bestDistance", true), StatsManager.Instance.statsProfile.bestDistance, null);
	}

	public void CreateFriendWaypoints()
	{
		// If the editor script uses this function while the game isn't being played, return
		if (!Application.isPlaying)
		{
			return;
		}

		// Delete existing Friend waypoints
		for (int i = 0; i < friendWaypoints.Count; i++)
		{
			friendWaypoints[i].Destroy();
		}

		friendWaypoints.Clear();

		if (LeaderboardManager.distanceLeaderboard != null)
		{
			// Create Friend waypoints
			for (int i = 0; i < Mathf.Min(LeaderboardManager.distanceLeaderboard.scores.Length, 5); i++)
			{
				// Check if the score belongs to user. If it does, skip
				if (LeaderboardManager.distanceLeaderboard.scores[i].userID == Social.Active.localUser.id)
				{
					continue;
				}

				var score = LeaderboardManager.distanceLeaderboard.scores[i];

				//Get IUserProfile from ID
				var profile = LeaderboardManager.GetFriend(score.userID);
				// Falls back to the raw user ID when the friend profile cannot be found.
				string userName = profile != null ? profile.userName : score.userID;

				Texture2D tex = null;
				if (profile != null && profile.image != null)
				{
					tex = profile.image;
				}
				else
				{
					//Use default image
					tex = LeaderboardManager.Instance.defaultAvatar;
				}

				// Score
				var waypoint = new Waypoint(userName, (int)score.value, tex);
				friendWaypoints.Add(waypoint);
			}
		}
	}

	public void ClearAllWaypoints()
	{
		// The reference stays non-null after Destroy, so later calls destroy the same waypoint
		// again.
		if (bestDistanceWaypoint != null)
		{
			bestDistanceWaypoint.Destroy();
		}

		for (int i = 0; i < friendWaypoints.Count; i++)
		{
			friendWaypoints[i].Destroy();
		}

		friendWaypoints.Clear();
	}

	[ExposeMethodInEditor]
	public void CreateDummyFriendWaypoints()
	{
		// If the editor script uses this function while the game isn't being played, return
		if (!Application.isPlaying)
		{
			return;
		}

		// Delete existing Friend waypoints
		for (int i = 0; i < friendWaypoints.Count; i++)
		{
			friendWaypoints[i].Destroy();
		}

		friendWaypoints.Clear();

		// Create Friend waypoints
		for (int i = 0; i < 5; i++)
		{
			// Score
			var waypoint = new Waypoint("User " + i, 200 * (i + 1), LeaderboardManager.Instance.defaultAvatar);
			friendWaypoints.Add(waypoint);
		}
	}
}
