// Stand-in for Unity's engine: RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
	}
}
