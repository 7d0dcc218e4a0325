// Stand-in for Unity's engine: Gizmos (editor drawing; nothing is drawn).
namespace UnityEngine
{
	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
