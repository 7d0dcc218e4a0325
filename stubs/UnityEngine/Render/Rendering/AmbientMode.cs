// Stand-in for Unity's engine: UnityEngine.Rendering.AmbientMode.
namespace UnityEngine.Rendering
{
	public enum AmbientMode
	{
		Skybox = 0,
		Trilight = 1,
		Flat = 3,
		Custom = 4
	}
}
