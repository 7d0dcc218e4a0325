// Stand-in for Unity's engine: the UnityEngine.Networking namespace, which the game's files name in their using lines; nothing calls its request class.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
