// Stand-in for the Google Play Games plug-in: a multiplayer invitation, which never arrives.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
