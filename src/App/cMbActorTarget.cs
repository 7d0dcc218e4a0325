/*
 * Spins a target marker around its local Y axis each frame and, while a target is set, snaps its
 * world position to that target.
 */
using UnityEngine;
namespace Samurai.App {

	[AddComponentMenu("Samurai/Actor/ActorTarget")]
	public class cMbActorTarget : aMb {

		GameObject m_ObjComeWithTarget;

		[SerializeField]
		float m_RotateSpeed = 1;

		/// <summary>
		/// ターゲットマーカーGameObject
		/// </summary>
		public GameObject ObjComeWithTarget
		{
			get { return m_ObjComeWithTarget; }
			set { m_ObjComeWithTarget = value; }
		}

		public void Update()
		{
			// 回転
			Vector3 euler = transform.localRotation.eulerAngles;
			// The Y angle advances by Time.deltaFrame times m_RotateSpeed each frame.
			euler.y += Time.deltaFrame * m_RotateSpeed;
			transform.localRotation = Quaternion.Euler(euler);

			// ターゲットと一緒に来る
			if (m_ObjComeWithTarget != null)
			{
				transform.position = m_ObjComeWithTarget.transform.position;
			}
		}
	}
}
