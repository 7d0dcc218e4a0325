/*
 * Shows a floating tag with a friend's name and the spa experience a tap gives, and keeps it next
 * to a character's head. SetUp fills in the labels, with the experience looked up from the level.
 * Once SceneSpa and Target are set, Update finds the target's "Bip001 HeadNub" bone each frame. It
 * converts the bone's world position to screen space through the spa scene and moves the tag there
 * with a fixed offset. isPress latches the button release.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaFriendName : aPrefabController
	{
		/// <summary>
		/// The tag is shifted 30 units right and 30 units down from the head point.
		/// </summary>
		private const int OFFSET = 30;
		
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private Samurai.UI.cMbUIControlButton m_Button;
		private bool m_press;
		private Samurai.UI.cMbUIInOutAnimationTween m_Anim;

		private cSceneControllerHomeSpa m_SceneSpa;
		private GameObject m_Target;

		public cPrefabControllerHomeUISpaFriendName(aSceneController parentScene) : base(parentScene)
		{
		}
		public IEnumerator create()
		{
			cAssetBundle ab = ParentScene.ResourceManager.Load("UI/Home/UISpaFriendName", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
		}
		public cSceneControllerHomeSpa SceneSpa
		{
			get
			{
				return m_SceneSpa;
			}
			set
			{
				m_SceneSpa = value;
			}
		}
		public GameObject Target
		{
			get
			{
				return m_Target;
			}
			set
			{
				m_Target = value;
			}
		}
		public void SetUp(string friend_name, int level)
		{
			int exp = GameManager.ParamManager.ExpTable.getPlayerSpaExp(level);
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name", (text) =>
			{
				text.text = friend_name;
			});
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Exp", (text) =>
			{
				text.text = string.Format(Text.Get("HomeSpaFriendTapEffect"), exp);
			});
		}
		public void PlayAnim()
		{
			m_Anim.Play(10);
		}
		public bool isPress
		{
			get
			{
				return m_press;
			}
		}
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Button = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("Back");
			m_Anim = this.Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();
			ShowInit();
		}
		public override void Start()
		{
			this.InitializeEnd();
		}
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}


			// m_press is set on release and cleared only in Idle, so it stays true through any
			// state in between.
			if (m_Button.State == eBtnState.Release)
			{
				m_press = true;
			}
			if (m_Button.State == eBtnState.Idle)
			{
				m_press = false;
			}
			if (m_SceneSpa != null && m_Target != null)
			{
				//	山賊の頭の位置をworldposからscreenposに変換して山賊の頭狙い打ちして押してくれるようにするよ
				GameObject targethead = CSTransform.SearchObjectChildFromName(m_Target, "Bip001 HeadNub");
				Vector3 targetPosition = this.m_SceneSpa.WorldToScreen(targethead.transform.position);
				// A NaN result is skipped, which leaves the tag where it last was.
				if (!CSVector.isNaN(targetPosition))
				{
					// For example, a head at screen (200, 500) places the tag at local (230, 470).
					targetPosition.y -= OFFSET;
					targetPosition.x += OFFSET;
					Object.transform.localPosition = targetPosition;
				}
			}
		}
	}
}
