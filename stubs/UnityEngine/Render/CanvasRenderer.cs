// Stand-in for Unity's engine: CanvasRenderer (nothing drawn).
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
	}
}
