namespace Samurai.App
{
	/// <summary>
	/// Names of the component menu folders the game's components are listed under.
	/// </summary>
	public static class Constant
	{
		public const string cSamuraiRootName = "Samurai";
		public const string cUserInterfaceName = "UI";
	}
}
