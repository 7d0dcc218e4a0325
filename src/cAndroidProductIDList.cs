public static class cAndroidProductIDList
{
	public const string achievement_  = "YOUR_ACHIEVEMENT_ID";
	public const string achievement_1 = "YOUR_ACHIEVEMENT_ID_1";
	public const string leaderboard_  = "YOUR_LEADERBOARD_ID";
}
