/*
 * Controls one kunoichi skill entry that can sit in a scroll view and switches between a collapsed
 * frame and an expanded frame. Set() fills the icon, name and flavor text, and Expand() or
 * Change() picks the visible frame. Height reports the visible frame's sprite height for layout.
 * Update() raises Press on the frame in which either the Open or Close button is released.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiSkill : aPrefabController
	{
        GameObject m_Frame1;
        GameObject m_Frame2;
        GameObject m_Icon;
        GameObject m_Name;
        GameObject m_Text;
        Samurai.UI.cMbUIControlButton m_OpenButton;
        Samurai.UI.cMbUIControlButton m_CloseButton;
		bool m_Press;		//!< 押下フラグ
		bool m_Expand;

        public cPrefabControllerCommonUIKunoichiSkill(aSceneController parentScene) : base( parentScene)	
		{
		}

		/// <summary>
		/// 押下フラグ参照.
		/// </summary>
		public bool Press
		{
			get
			{
				return m_Press;
			}
		}

		/// <summary>
		/// このクラスの初期化(aPrefabControllerから継承).
		/// </summary>
		public override void Awake()
		{
            m_Frame1 = SearchObjectFromName("Frame1");
            m_Frame2 = SearchObjectFromName("Frame2");
            m_Icon = SearchObjectFromName("Icon");
            m_Name = SearchObjectFromName("Name");
            m_Text = SearchObjectFromName("Text");
            m_OpenButton = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>(SearchObjectFromName("Open"));
            m_CloseButton = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>(SearchObjectFromName("Close"));
            Expand(false);

			this.ShowInit();
		}

		/// <summary>
		/// このクラスの初期化完了を呼び出すメソッド(Blockerから毎フレーム呼ばれる).
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム処理(Blockerから毎フレーム呼ばれる).
		/// </summary>
		public override void Update()
		{
			//初期化が終わってなかったら何もしない
			if( !IsInitialize ){ return; }

			//演出再生中は何もしない
			if( IsPlaying )
			{
				return;
			}

			// Cleared at the start of every processed frame, so Press is true for one frame per
			// release. While an effect plays the reset is skipped and the last value stays.
			m_Press = false;
			if (m_OpenButton.State == Samurai.eBtnState.Release
				|| m_CloseButton.State == Samurai.eBtnState.Release)
			{
				m_Press = true;
			}
		}

		public void Change()
		{
			Expand(!m_Expand);
		}

		public void Expand(bool flag)
		{
			// Exactly one frame is active: Frame1 when collapsed, Frame2 when expanded.
			m_Expand = flag;
			CSTransform.SetSafeActive(m_Frame1, !m_Expand);
			CSTransform.SetSafeActive(m_Frame2, m_Expand);
		}

		public int Height
		{
			get
			{
				return (m_Expand) ? m_Frame2.GetComponent<UISprite>().height : m_Frame1.GetComponent<UISprite>().height;
			}
		}

		public void Set(cKunoichiSkillData data)
		{
			string sprite;
			// Quest and Support skills get their own icons; every other type falls back to
			// SkillIcon01.
			switch( data.Type )
			{
			case eSkillType.Quest:
				sprite = "SkillIcon02";
				break;
			case eSkillType.Support:
				sprite = "SkillIcon03";
				break;
			default:
				sprite = "SkillIcon01";
				break;
			}
            m_Icon.GetComponent<UISprite>().spriteName = sprite;
			m_Name.GetComponent<UILabel>().text = data.Name;
			m_Text.GetComponent<UILabel>().text = data.Flavor;
		}

        public void SetScrollView(GameObject parent)
        {
            // Both frames get the scroll view so dragging works whichever frame is active; the
            // entry is then reparented under the scroll view object.
            UIScrollView scroll = parent.GetComponent<UIScrollView>();
            m_Frame1.GetComponent<UIDragScrollView>().scrollView = scroll;
            m_Frame2.GetComponent<UIDragScrollView>().scrollView = scroll;
            this.Object.transform.parent = parent.transform;
        }
	}
}
