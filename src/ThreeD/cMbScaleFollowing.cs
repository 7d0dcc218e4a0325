/*
 * Each LateUpdate, copies a target transform's local scale onto this object when the scale has
 * changed, optionally inverted, square-rooted, or both.
 */
using UnityEngine;

namespace Samurai.ThreeD
{
	/// <summary>
	/// オブジェクトのスケールに追従する
	/// </summary>
	public class cMbScaleFollowing : MonoBehaviour 
	{
		// FollowingTarget
		[SerializeField] Transform m_Target;

		// Power root\ PowerRootを使用するか
		[SerializeField] bool m_PowerRoot;

		// Reciprocal\ 逆数
		[SerializeField] bool m_Reciprocal;

		// ScaleWork\ スケールの受け取りワーク
		Vector3 m_Scale = new Vector3(float.NaN, float.NaN, float.NaN);

		void Start()
		{
		}

		void Update()
		{
		}

		void LateUpdate()
		{
			if(m_Target != null)
			{
				// ターゲットのスケールが変化しているか
				if(!m_Target.localScale.Equals(m_Scale))
				{
					// 変化しているとき
					m_Scale = m_Target.localScale;

					// 逆数は input = 1/input
					if(m_Reciprocal)
					{
						// The reciprocal is applied before the square root. For example, a target
						// scale of 4 becomes 0.25 and then 0.5.
						var scale = m_Scale;
						m_Scale = new Vector3 (1f / scale.x, 1f / scale.y, 1f / scale.z);
					}
					// PowerRootは input = sqrt(input)
					if(m_PowerRoot)
					{
						var scale = m_Scale;
						m_Scale = new Vector3 (
							Mathf.Sqrt( scale.x ), 
							Mathf.Sqrt( scale.y ), 
							Mathf.Sqrt( scale.z )
						);
					}

					// セット
					gameObject.transform.localScale = m_Scale;
				}
			}
		}
	}
}
