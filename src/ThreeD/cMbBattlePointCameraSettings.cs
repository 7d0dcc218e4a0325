/*
 * Holds inspector-set tuning for a battle point camera's movement-rate control: a curve, an end
 * rate, and a start time in seconds. moveRateControlEnable is a plain flag that callers toggle at
 * runtime.
 */
using UnityEngine;

namespace Samurai.ThreeD
{
	public class cMbBattlePointCameraSettings : aMb
	{

		// 移動レート制御用
		public bool moveRateControlEnable { get; set; }
		// 移動レート制御用
		[SerializeField]
		private AnimationCurve m_moveRateControlValiation;
		public AnimationCurve moveRateControlVariation { get { return this.m_moveRateControlValiation; } }
		// 移動レート制御 終了レート
		[SerializeField]
		private float m_moveRateControllEndRate;
		/// <summary>
		/// Returns true once the given rate reaches the configured end rate. For example, with an
		/// end rate of 0.8, a rate of 0.8 or more counts as ended.
		/// </summary>
		public bool moveRateControllEnd(float rate) { return rate >= this.m_moveRateControllEndRate; }
		// 移動レート制御開始時間 （秒）
		[SerializeField]
		private float m_moveRateControllSecRate;
		public float moveRateControllSecRate { get { return this.m_moveRateControllSecRate; } }

		// Componentの初期化
		public override void Awake()
		{
			// Base呼び出し
			base.Awake ();
		}
	}
}
