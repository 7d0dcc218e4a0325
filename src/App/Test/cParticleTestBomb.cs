/*
 * Moves an effect back along the rotation captured by SetParentObject for three seconds, then
 * forward along it for three more, with a step that shrinks to zero in each phase. After that it
 * calls StopLoopAll, passes TIME_MAX to its controller's SetDestroyTimeCount and stops moving.
 */
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// テスト用エフェクトクラス.
	/// </summary>
	[AddComponentMenu("Samurai/Actor Controller/Test/ParticleTestBomb")]
	public class cParticleTestBomb : aMb
	{
		/// <summary>
		/// 時間タイマー最大数
		/// </summary>
		private const float TIME_MAX = 3.0f;
		/// <summary>
		/// 対象オブジェクトの向き情報.
		/// </summary>
		private Quaternion m_rot;
		/// <summary>
		/// エフェクトのコントローラー情報.
		/// </summary>
		private cMbParticleController m_controller;
		/// <summary>
		/// タイマー.
		/// </summary>
		private float m_time = 0.0f;
		/// <summary>
		/// エフェクト移動反転フラグ.
		/// </summary>
		private bool m_reverse = false;
		private bool m_destroy = false;

		/// <summary>
		/// アウェイク.
		/// </summary>
		public override void Awake()
		{
			//エフェクトコントローラーを取得
			m_controller = GetComponent<cMbParticleController>();
		}

		/// <summary>
		/// 親オブジェクト情報を登録.
		/// </summary>
		public void SetParentObject(GameObject obj)
		{
			//対象オブジェクトの向きを取得
			m_rot = obj.transform.rotation;
		}

		/// <summary>
		/// アップデート.
		/// </summary>
		public void Update()
		{
			Vector3 pos = Vector3.zero;
			if( m_destroy == true ){ return; }
			if( m_reverse == false )
			{
				//奥に押し出す情報
				pos = Vector3.back;
				// The step is applied per frame and falls linearly from one unit to zero; at
				// m_time 1.5 it is 0.5 units before rotation.
				pos *= ( TIME_MAX - m_time ) / TIME_MAX;

				//移動情報を作成
				Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, m_rot, Vector3.one);
				//位置情報に反映
				pos = matrix * pos;

				m_time += Time.deltaTime;
				if( m_time >= TIME_MAX )
				{
					m_reverse = true;
					// Resetting the timer restarts the step at full length for the pull-back
					// phase.
					m_time = 0.0f;
				}
			}else{
				if( m_destroy == false )
				{
					//手前に引き戻す情報
					pos = Vector3.forward;
					pos *= ( TIME_MAX - m_time ) / TIME_MAX;

					//移動情報を作成
					Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, m_rot, Vector3.one);
					//位置情報に反映
					pos = matrix * pos;

					m_time += Time.deltaTime;
					if( m_time >= TIME_MAX )
					{
						m_destroy = true;
						// m_destroy then makes every later Update return at once, so the effect
						// stays where it is.
						m_controller.StopLoopAll();
						m_controller.SetDestroyTimeCount( TIME_MAX );
						m_time = 0.0f;
					}
				}
			}
			//移動情報を反映
			Vector3 move_pos = this.transform.position;
			move_pos += pos;
			this.transform.position = move_pos;
		}
	}
}
