/*
 * Small Vector3 helpers that average the three components or report whether any component is NaN.
 */
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Vector helpers.
	/// </summary>
	public static class CSVector
	{
		public static float arithmeticMean(Vector3 v)
		{
			return (v.x + v.y + v.z) / 3.0f;
		}

		public static bool isNaN(Vector3 v)
		{
			return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
		}
	}
}
