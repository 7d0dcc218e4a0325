/*
 * Component holding battle camera state for other code: a camera type, a target position and a
 * demo camera listener. It contains no logic.
 */
namespace Samurai
{
	namespace ThreeD
	{
		
		using UnityEngine;
		
		/// <summary>
		/// バトルカメラ
		/// </summary>
		[AddComponentMenu("Samurai/UI/Battle Camera")]
		public class cMbBattleCamera : aMb
		{
			/// <summary>
			/// カメラの注視タイプ
			/// </summary>
			private eBattleDemoCamType	m_Type;
			public eBattleDemoCamType type{ get{ return this.m_Type; } set{ this.m_Type = value; } }

			/// <summary>
			/// 注視位置
			/// </summary>
			private Vector3	m_targetPosition = Vector3.zero;
			/// <summary>
			/// Write-only: there is no getter, so the stored position cannot be read from outside.
			/// </summary>
			public Vector3 targetPosition{ set{ this.m_targetPosition = value; } }

			private aMbBattleDemoCameraAnimationListener m_BattleDemo = null;
			public aMbBattleDemoCameraAnimationListener BattleDemo { get { return this.m_BattleDemo; } set { this.m_BattleDemo = value; } }
		}
	}
}
