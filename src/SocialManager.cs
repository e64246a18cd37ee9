/*
 * Sets up Google Play Games as the active social platform and wraps sign-in, leaderboard,
 * achievement and score calls in static helpers. Awake builds a default client configuration and
 * activates the platform, so Social.Active is already a PlayGamesPlatform when Start casts it and
 * begins authentication. A failed sign-in is logged and attempted once more through
 * Social.localUser, with that result ignored. Showing the leaderboard signs in first when needed,
 * and scores go to one fixed leaderboard id with their outcome only logged.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialManager : MonoBehaviour
{
	private void Awake()
	{
		// Configuration GPG
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
			.Build ();
		// The instance must be initialized with the configuration before Activate makes it the
		// Social.Active platform.
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate ();
	}
	
	// Use this for initialization
	void Start ()
	{
		((PlayGamesPlatform)Social.Active).Authenticate(ProcessAuthentication);
	}

	static Action<bool> SignInCallback;
	static Action<bool> UnlockCallback;
	static Action<bool> IncrementCallback;
	static Action<bool> HighScoreCallback;
	static Action<bool> AchievementsCallback;

	public static string GetSocialID()
	{
		return string.Empty;
	}
	
	public static string GetSocialUserName()
	{
		return string.Empty;
	}
	
	public static void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log("Successed to authenticate");
		} else {
			Debug.Log("Failed to authenticate");
			// no need to show error message !
			Social.localUser.Authenticate ((bool success2) => {});
		}
	}
	
	public static void ShowLeaderboard()
	{	
		// Sign-in is requested only when needed, and the leaderboard UI opens once it succeeds.
		if(!Social.Active.localUser.authenticated)
		{
			Social.Active.localUser.Authenticate((bool success) => {
				ProcessAuthentication(success);
				if (success) PlayGamesPlatform.Instance.ShowLeaderboardUI();
			});
			return;
		}
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}
	
	public static void ShowAchievements()
	{
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	
	public static void UnlockAchievement(string id)
	{
		// Reporting 100 percent progress unlocks the achievement outright; the outcome is
		// discarded.
		Social.ReportProgress(id, 100.0f, (bool success) => {});
	}
	
	public static void IncrementAchievement(string id, int inc)
	{
	}
	
	public static void ReportScore(long scoreLong)
	{
		Social.Active.ReportScore(scoreLong, "YOUR_LEADERBOARD_ID", HighScoreCheck);
	}
	
	private static void HighScoreCheck(bool result)
	{
		
		if(result)
		{
			Debug.Log("score submission successful");
		}
		else
		{
			Debug.Log("score submission failed");
		}

		
	}
}
