/*
 * Reports when this object's collider enters or leaves one chosen view collider. Contacts with any
 * other collider are ignored, isInCollider tracks the current state, and optional enter and exit
 * callbacks fire on each change.
 */
using UnityEngine;

namespace Samurai.UI {
	/// <summary>
	/// UIのビュー領域とのコリジョン接触のイベントを発生させる
	/// ちょっと汎用的に作っておいたわ
	/// </summary>
	[AddComponentMenu("Samurai/UIControl/ViewColliderEvent")]
	public class cMbUIViewColliderEvent : MonoBehaviour
	{
		public delegate void dHandler();
		public UnityEngine.Collider m_ViewCollider;
		dHandler m_enter;
		dHandler m_exit;
		/// <summary>
		/// Set true on entering and false on leaving the view collider only.
		/// </summary>
		bool	m_hit=false;

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		void OnTriggerEnter(Collider col)
		{
			// With no view collider assigned, trigger events are ignored and the state never
			// changes.
			if(m_ViewCollider==null)
				return;
			if(col!=m_ViewCollider)	// 基本はUIビューの領域と直に接触しているかどうか
				return;
			m_hit=true;
			if(m_enter!=null)
				m_enter();
		}
		void OnTriggerExit(Collider col)
		{
			if(m_ViewCollider==null)
				return;
			if(col!=m_ViewCollider)	// 基本はUIビューの領域と直に接触しているかどうか
				return;
			m_hit=false;
			if(m_exit!=null)
				m_exit();
		}
		
		public UnityEngine.Collider ViewCollider{
			get{ return m_ViewCollider;}
			set{ m_ViewCollider=value;}
		}

		public dHandler onEnter{
			// Assignment replaces any earlier handler rather than adding to it, and null removes
			// it.
			set{ m_enter=value;}
		}
		public dHandler onExit{
			set{ m_exit=value;}
		}

		public bool isInCollider{
			get{ return m_hit;}
		}

	}
}
