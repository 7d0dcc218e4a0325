/*
 * Component holding one public Vector3 field, targetPosition, and no behavior.
 */
namespace Samurai
{
	namespace ThreeD
	{
		using UnityEngine;

		/// <summary>
		/// カメラの注視位置を保持するコンポーネント
		/// </summary>
		public class cMb3DCameraTargetPosition : aMb
		{
			public Vector3 targetPosition;
		}
	}
}
