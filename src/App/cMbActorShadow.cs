/*
 * Moves a shadow object each frame to the actor's pelvis bone position, expressed in the actor's
 * local space and flattened to height zero. Setting Actor looks the bone up once. In NoAction mode
 * the shadow is reset to its local origin and left alone.
 */
using UnityEngine;
namespace Samurai.App {

	[AddComponentMenu("Samurai/Actor/ActorShadow")]
	public class cMbActorShadow : aMb {

		/// <summary>
		/// 影Mesh動作タイプ
		/// </summary>
		public enum eMode
		{
			NoAction,		// 何もしない
			ComeWith,		// ボーン位置に一緒に来る
		}

		GameObject m_NodeComeWith;
		GameObject m_Actor;
		eMode m_Mode;

		public cMbActorShadow()
		{
			// ComeWith touches no transform in the setter, so this assignment is harmless in a
			// constructor.
			Mode = eMode.ComeWith;
		}

		public GameObject Actor
		{
			get { return m_Actor; }
			set
			{
				m_Actor = value;
				m_NodeComeWith = null;
				if(value != null)
				{
					// 親GameObjectからボーン探し
					m_NodeComeWith = CSTransform.SearchObjectChildFromName(m_Actor, "Bip001 Pelvis");
				}
			}
		}

		public eMode Mode
		{
			get { return m_Mode; }
			set
			{
				m_Mode = value;
				switch(m_Mode)
				{
				case eMode.NoAction: { transform.localPosition = Vector3.zero; break; }
				}
			}
		}

		public void Update()
		{
			switch(m_Mode)
			{
			case eMode.ComeWith: { UpdateMode_ComeWith(); break; }
			case eMode.NoAction: { break; }
			}
		}
		private void UpdateMode_ComeWith()
		{
			// ボーンのローカル位置取得
			if (m_NodeComeWith == null) { return; }
			// The result is written as this object's local position, so it lines up only when its
			// parent shares the actor's space.
			Vector3 localPos = m_Actor.transform.InverseTransformPoint(m_NodeComeWith.transform.position);
			localPos.y = 0;		// Y座標の高さはつねにゼロに
			// 座標設定
			this.transform.localPosition = localPos;
		}
		
	}
}
