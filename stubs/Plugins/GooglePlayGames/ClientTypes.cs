// Stand-in for the Google Play Games plug-in: the client's token, status and native configuration types, which nothing here creates.
namespace GooglePlayGames
{
	internal interface TokenClient
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	internal class PlatformConfiguration
	{
	}
}
