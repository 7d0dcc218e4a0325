// Stand-in for the Google Play Games plug-in: the local player; sign-in answers that the player is not signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public class PlayerStats
		{
		}

		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}
	}
}
