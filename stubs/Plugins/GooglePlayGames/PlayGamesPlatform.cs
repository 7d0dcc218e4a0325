// Stand-in for the Google Play Games plug-in: the social platform it makes active; no one is signed in, so nothing is reported.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform g_instance;

		PlayGamesLocalUser m_localUser = new PlayGamesLocalUser();

		public static PlayGamesPlatform Activate()
		{
			if (g_instance == null)
				g_instance = new PlayGamesPlatform();
			Social.Active = g_instance;
			return g_instance;
		}

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}

		public void SignOut()
		{
		}
	}
}
