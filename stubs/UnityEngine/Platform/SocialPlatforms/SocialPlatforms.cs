// Stand-in for Unity's engine: UnityEngine.SocialPlatforms (the platform, local user and achievement interfaces, and the default platform).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportScore(long score, string board, Action<bool> callback);

		void ShowAchievementsUI();

		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
	}

	// The platform Social uses until another is made active: no service behind it, so nothing authenticates or is reported.
	internal sealed class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser
		{
			get { return this; }
		}

		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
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
	}
}
