using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if !UNITY_METRO
using GooglePlayGames;
#endif
using UnityEngine.SocialPlatforms;

[ExecuteInEditMode]
public class LeaderboardManager : Singleton<LeaderboardManager>
{
    public Texture2D            defaultAvatar;
    public static List<IUserProfile>    friends = new List<IUserProfile>();

    public static ILeaderboard    scoreLeaderboard;
    public static ILeaderboard    distanceLeaderboard;

    #region Loading

    public static void LoadLeaderboards()
    {
        if (!Social.Active.localUser.authenticated)
        {
            Singleton<GuiPauseMenu>.Instance.UpdateScoreList();
            return;
        }
        
        scoreLeaderboard = Social.Active.CreateLeaderboard();
        scoreLeaderboard.id = GetGooglePlayLeaderboardIdFromClientId("bestScore");
        scoreLeaderboard.userScope = UserScope.FriendsOnly;
        scoreLeaderboard.timeScope = TimeScope.AllTime;
        scoreLeaderboard.LoadScores(ScoresLoaded);

        distanceLeaderboard = Social.Active.CreateLeaderboard();
        distanceLeaderboard.id = GetGooglePlayLeaderboardIdFromClientId("bestDistance");
        distanceLeaderboard.userScope = UserScope.FriendsOnly;
        distanceLeaderboard.timeScope = TimeScope.AllTime;
        distanceLeaderboard.LoadScores(DistancesLoaded);
    }

    static void ScoresLoaded(bool success)
    {
        if (!success)
        {
            Debug.Log("Failed to load score leaderboard");
            Singleton<GuiPauseMenu>.Instance.UpdateScoreList();
            return;
        }

        if (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.Menu)
        {
            Debug.Log("[LeaderboardManager] UpdateScoreList ScoresLoaded - update score list");
        }
        LoadUsersInScoreList(scoreLeaderboard.scores);
    }

    static void DistancesLoaded(bool success)
    {
        if (!success)
        {
            Debug.Log("Failed to load distance leaderboard");
            return;
        }
        LoadUsersInScoreList(distanceLeaderboard.scores);
    }

    static void LoadUsersInScoreList(IScore[] scoreList)
    {
        if (scoreList.Length == 0)
            return;

        var ids = new List<string>();
        for (var i = 0; i < Mathf.Min(scoreList.Length, 5); i++)
        {
            ids.Add(scoreList[i].userID);
        }

        #if UNITY_ANDROID || UNITY_IPHONE || UNITY_TVOS
            Social.Active.LoadUsers(ids.ToArray(), UsersLoaded);
        #endif
    }

    static void UsersLoaded(IUserProfile[] users)
    {
        foreach (var u in users)
        {
            bool found = false;
            for (int i = 0; i < friends.Count; ++i)
            {
                if (friends[i].id == u.id)
                {
                    friends[i] = u;
                    found = true;
                }
            }

            if (!found)
            {
                Debug.Log("[LeaderboadManager] fetching image: " + u.image);
                friends.Add(u);
            }
        }

        if (GameStateManager.currentGameState == GameState.Pause || GameStateManager.currentGameState == GameState.Menu)
        {
            Singleton<LeaderboardManager>.Instance.StartCoroutine(Singleton<LeaderboardManager>.Instance.WaitForAvatarsToDownloadThenCallCallback());
        }

        if (Singleton<WaypointManager>.Instance != null && Singleton<TutorialManager>.Instance.tutorialComplete && !Singleton<GameStateManager>.Instance.zenModeActive)
        {
            Singleton<WaypointManager>.Instance.CreateFriendWaypoints();
        }
    }

    IEnumerator WaitForAvatarsToDownloadThenCallCallback()
    {
        var loadingAvatars = true;
        float timeStarted = Time.time;

        while (loadingAvatars && Time.time - timeStarted < 5)
        {
            loadingAvatars = false;
            for (var i = 0; i < friends.Count; i++)
            {
        #if UNITY_ANDROID || UNITY_IPHONE            
                var googleUserProfile = friends[i] as PlayGamesUserProfile;
                if (googleUserProfile.ImageLoading || googleUserProfile.image == null)
                {
                    loadingAvatars = true;
                }
        #endif
            }
            yield return 0;
        }

        Debug.Log("[AchievementsManager] WaitForAvatarsToDownloadThenCallCallback updatescorelist");
        Singleton<GuiPauseMenu>.Instance.UpdateScoreList();

        yield break;
    }

    public static IUserProfile GetFriend(string id)
    {
        for (var i = 0; i < friends.Count; i++)
        {
            if (friends[i].id == id)
            {
                return friends[i];
            }
        }
        return null;
    }

    #endregion


    public void ReportScore(string leaderboard, int score)
    {
        if (!Singleton<AchievementManager>.Instance.isAuthenticated)
        {
            return;
        }

        leaderboard = GetGooglePlayLeaderboardIdFromClientId(leaderboard);
#if UNITY_ANDROID || UNITY_IPHONE
        Social.Active.ReportScore(score, leaderboard, ScoreReported);
#endif
    }

    void ScoreReported(bool success)
    {
        Debug.Log(success ? "Reported score successfully" : "Failed to report score");
    }

    public void ShowLeaderboardUI()
    {
        Social.Active.ShowLeaderboardUI();
    }

    static string GetGooglePlayLeaderboardIdFromClientId(string clientId)
    {
        switch (clientId)
        {
            case "bestScore":
                return "LEADERBOARD_ID_BEST_SCORE";
            case "bestDistance":
                return "LEADERBOARD_ID_BEST_DISTANCE";
            case "bestCombo":
                return "LEADERBOARD_ID_BEST_COMBO";
        }

        Debug.Log("[LeaderboardManager] GetGooglePlayLeaderboardIdFromClientId(" + clientId + ") has no google play leaderboard id");
        return clientId;
    }
}
