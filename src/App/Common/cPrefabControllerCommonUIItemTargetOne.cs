/*
 * Shows one party slot: a thumbnail, a guest, friend or leader badge, an element icon and HP/MP
 * labels. Each frame it copies its button's Hold and Release states into Hold and Press.
 * SetSamurai binds a samurai, or null for an empty slot, and takes a reference on the samurai's
 * thumbnail atlas. ResetSamurai drops that reference again when the slot is rebound or destroyed.
 * The Sub flag chooses between the normal and gray base sprites, and SetSelectable and SetCursor
 * set the input modes of the button and the cursor.
 */
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIItemTargetOne : aPrefabController
	{
		private const string BaseMain = "base_samurai";

		private const string BaseSub = "base_samurai_gray";

		private cMbUIControlButton m_Button;

		private cMbUIControlButton m_Cursor;

		private GameObject m_Thumbnail;

		private GameObject m_Blank;

		private GameObject m_HPMP;

		private GameObject m_Effect;

		private UISprite m_Figure;

		private UISprite m_Leader;

		private UISprite m_Base;

		private UISprite m_Element;

		private UILabel m_HPNow;

		private UILabel m_HPMax;

		private UILabel m_MPNow;

		private UILabel m_MPMax;

		private cSamurai m_Samurai;

		private cUIAtlas m_Atlas;

		/// <summary>
		/// Marks a slot outside the regular positions; it decides whether the base uses the gray
		/// sprite.
		/// </summary>
		private bool m_Sub;

		private bool m_Press;

		private bool m_Hold;

		private int m_CommandIndex;

		public bool Press
		{
			get
			{
				return m_Press;
			}
		}

		public bool Hold
		{
			get
			{
				return m_Hold;
			}
		}

		public cSamurai Samurai
		{
			get
			{
				return m_Samurai;
			}
		}

		public bool Sub
		{
			get
			{
				return m_Sub;
			}
			set
			{
				// The base is repainted only when the value changes and a samurai is bound, so an
				// empty slot keeps its gray tint.
				if (m_Sub != value)
				{
					m_Sub = value;
					if (m_Samurai != null)
					{
						m_Base.spriteName = ((!m_Sub) ? "base_samurai" : "base_samurai_gray");
						m_Base.color = Color.white;
					}
				}
			}
		}

		public cPrefabControllerCommonUIItemTargetOne(aSceneController parentScene)
			: base(parentScene)
		{
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
			m_Cursor = indexer.getGameObject("Cursor").GetComponent<cMbUIControlButton>();
			m_Figure = indexer.getGameObject("Figure").GetComponent<UISprite>();
			m_Leader = indexer.getGameObject("Leader").GetComponent<UISprite>();
			m_Element = indexer.getGameObject("Element").GetComponent<UISprite>();
			m_Base = indexer.getGameObject("Base").GetComponent<UISprite>();
			m_Thumbnail = indexer.getGameObject("Thumbnail");
			m_Blank = indexer.getGameObject("Blank");
			m_HPMP = indexer.getGameObject("HPMP");
			m_Effect = indexer.getGameObject("Effect");
			m_HPNow = indexer.getGameObject("HPNow").GetComponent<UILabel>();
			m_MPNow = indexer.getGameObject("MPNow").GetComponent<UILabel>();
			m_HPMax = indexer.getGameObject("HPMax").GetComponent<UILabel>();
			m_MPMax = indexer.getGameObject("MPMax").GetComponent<UILabel>();
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize && !IsPlaying)
			{
				// Both flags hold for a single state each frame, and they keep their old values
				// while the slot is animating.
				m_Hold = m_Button.State == eBtnState.Hold;
				m_Press = m_Button.State == eBtnState.Release;
			}
		}

		public override void OnDestroy()
		{
			ResetSamurai();
			base.OnDestroy();
		}

		/// <summary>
		/// Adds ofs to the panel depth; for example, depth 10 with ofs 5 gives 15, and a negative
		/// ofs lowers it.
		/// </summary>
		public void MoveDepth(int ofs)
		{
			int depth = base.Object.GetComponent<UIPanel>().depth;
			base.Object.GetComponent<UIPanel>().depth = ofs + depth;
		}

		public void SetSamurai(cSamurai sam, bool sub = false)
		{
			// Resetting first releases the previous samurai's atlas and disables the button;
			// callers must call SetSelectable again to re-enable it.
			ResetSamurai();
			bool show = sam != null;
			CSTransform.SetSafeActive(m_Thumbnail, show);
			CSTransform.SetSafeActive(m_Blank, !show);
			CSTransform.SetSafeActive(m_HPMP, show);
			m_Sub = sub;
			// An empty slot shows the blank object, hides the badge and uses the gray sprite with
			// a gray tint.
			if (!show)
			{
				CSTransform.SetSafeActive(m_Leader.gameObject, false);
				m_Base.spriteName = "base_samurai_gray";
				m_Base.color = Color.gray;
				return;
			}
			m_Samurai = sam;
			m_Samurai.AddReferenceThumbAtlas();
			m_Figure.atlas = m_Samurai.getThumbAtlas();
			m_Figure.spriteName = "thumbnail";
			UpdateParam();
			show = true;
			// Badge priority is guest, then friend, then the deck leader; if none applies, the
			// badge is hidden.
			if (sam.Guest)
			{
				m_Leader.spriteName = "wi_i_pticon_guest";
			}
			else if (sam.Friend)
			{
				m_Leader.spriteName = "wi_i_pticon_friend";
			}
			else if (ParamManager.Player.Deck.getLeaderSamurai() == sam)
			{
				m_Leader.spriteName = "wi_i_pticon_leader";
			}
			else
			{
				show = false;
			}
			CSTransform.SetSafeActive(m_Leader.gameObject, show);
			m_Base.spriteName = ((!m_Sub) ? "base_samurai" : "base_samurai_gray");
			m_Base.color = Color.white;
		}

		public void UpdateParam()
		{
			if (m_Samurai != null)
			{
				// Max values carry a leading slash, so HP 120 of 300 shows as "120" and "/300".
				m_HPNow.text = m_Samurai.HP.ToString();
				m_MPNow.text = m_Samurai.MP.ToString();
				m_HPMax.text = "/" + m_Samurai.HPMax.ToString();
				m_MPMax.text = "/" + m_Samurai.MPMax.ToString();
				m_Element.spriteName = Utility.getElementIconName(m_Samurai.Element);
				// A current HP or MP of zero or below is drawn in red.
				m_HPNow.color = ((m_Samurai.HP > 0) ? Color.white : Color.red);
				m_MPNow.color = ((m_Samurai.MP > 0) ? Color.white : Color.red);
				m_Figure.color = ((!m_Samurai.IsDead) ? Color.white : Utility.DeadFigureColor);
			}
		}

		public void SetSelectable(bool flag)
		{
			// With no samurai bound, the button is disabled whatever flag says; a dead samurai
			// that is not selectable gets DisableDead instead of Disable.
			if (m_Samurai == null)
			{
				m_Button.Mode = eBtnInputMode.Disable;
			}
			else if (m_Samurai.IsDead)
			{
				m_Button.Mode = ((!flag) ? eBtnInputMode.DisableDead : eBtnInputMode.Normal);
			}
			else
			{
				m_Button.Mode = ((!flag) ? eBtnInputMode.Disable : eBtnInputMode.Normal);
			}
		}

		public void SetCursor(bool flag)
		{
			m_Cursor.Mode = ((!flag) ? eBtnInputMode.Disable : eBtnInputMode.Cursor);
		}

		/// <summary>
		/// The figure's atlas is cleared before the samurai's atlas reference is released.
		/// </summary>
		private void ResetSamurai()
		{
			if (m_Samurai != null)
			{
				m_Figure.atlas = null;
				m_Samurai.releaseThumbAtlas();
				m_Samurai = null;
			}
			m_Button.Mode = eBtnInputMode.Disable;
		}

		public void DisplayEffect(bool flag)
		{
			// When flag is true, the effect object is first deactivated, so its components go
			// through disable and enable again even if it was already active.
			if (flag)
			{
				CSTransform.SetSafeActive(m_Effect, false);
			}
			CSTransform.SetSafeActive(m_Effect, flag);
		}
	}
}
