namespace Samurai.App.Common
{
	/// <summary>
	/// The condition an event mission checks; each NoXXX equals XXX.
	/// </summary>
	public enum eEventMissionType
	{
		No001 = 1,
		No002 = 2,
		No003 = 3
	}
}
