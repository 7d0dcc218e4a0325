// Stand-in for Unity's engine: RuntimePlatform.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		tvOS = 31
	}
}
