// Stand-in for Unity's engine: the host's folder under which Application's paths lie (set by the start or a test).
using System.IO;

namespace UnityEngine
{
	public static partial class Player
	{
		public static string dataFolder = Path.Combine(Path.GetTempPath(), "UnityPlayer");
	}
}
