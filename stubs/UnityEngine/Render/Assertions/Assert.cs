// Stand-in for Unity's engine: UnityEngine.Assertions.Assert.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
