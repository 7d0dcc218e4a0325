/*
 * Shows one scenario entry in a scrolling list and switches it between an open and a closed look,
 * depending on how close the entry sits to the vertical centre of its scroll view. Awake finds the
 * parts and starts the entry closed. set fills in the title, the story label and the chapter
 * sprite from a scenario number. addTo puts the entry in a grid and records the scroll view, which
 * Update reads every frame. Press reports whether the button was released on the last Update.
 */
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIScenarioSelectItem : aPrefabController
	{
		private const float Grad = 0.73568f;

		private GameObject m_Open;
		private GameObject m_Close;
		private GameObject m_Center;
		private Samurai.UI.cMbUIControlButton m_Button;
		private UISprite m_Image;
		private UILabel m_Title;
		private UILabel m_Number1;
		private UILabel m_Number2;
		private GameObject m_ParentView;
		private bool m_OpenFlag;
		private bool m_ButtonPress;
		private float m_Y;

		public cPrefabControllerHomeUIScenarioSelectItem(aSceneController parentScene)
			: base(parentScene)
		{
		}
		public bool Press
		{
			get
			{
				return m_ButtonPress;
			}
		}
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer cMono = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			m_Center = cMono.getGameObject("Center");
			m_Open = cMono.getGameObject("Open");
			m_Close = cMono.getGameObject("Close");
			m_Button = cMono.getUIController<Samurai.UI.cMbUIControlButton>("Button");

			m_Image = cMono.getGameObject("Image").GetComponent<UISprite>();
			m_Title = cMono.getGameObject("Title").GetComponent<UILabel>();
			m_Number1 = cMono.getGameObject("Open/Number").GetComponent<UILabel>();
			m_Number2 = cMono.getGameObject("Close/Number").GetComponent<UILabel>();

			CSTransform.SetSafeActive(m_Open, false);
			m_OpenFlag = false;
			this.ShowInit();
		}
		public void set(int no)
		{
			m_Title.text = Text.Get("QuestScenario" + no);

			string story = string.Format(Text.Get("QuestTheStory"), no);
			m_Number2.text = story;
			m_Number1.text = story;

			// Numbers below 10 get a leading zero, so 3 gives "mnq_bg_chap_s03" and 12 gives
			// "mnq_bg_chap_s12".
			m_Image.spriteName = "mnq_bg_chap_s" + (no >= 10 ? no.ToString() : "0" + no.ToString());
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
			m_ButtonPress = (m_Button.State == Samurai.eBtnState.Release);

			float top;
			{
				// The position is the entry's local y plus the scroll view's local y. m_ParentView
				// is set only in addTo, so addTo must run before Update gets here.
				top = this.Object.transform.localPosition.y + m_ParentView.gameObject.transform.localPosition.y;
				if (top != m_Y)
				{
					this.m_Y = top;
					// The entry opens when top is in (-35, 35]: a top of 35 opens it, and a top of
					// -35 leaves it closed.
					change(top > -35f && top <= 35f);
					float centerY = 0;
					if (!m_OpenFlag)
					{
						// When closed, Center moves 40 units toward the entry's side of the
						// centre. For example, top -120 places Center at y -40; when open it stays
						// at 0.
						centerY = top < 0 ? -40f : 40f;
					}
					m_Center.transform.localPosition = new Vector3(0, centerY, 0);
				}
			}
		}
		public void addTo(UIScrollView view, UIGrid grid)
		{
			grid.AddChild(this.Object.transform);

			m_Button.gameObject.GetComponent<UIDragScrollView>().scrollView = view;

			//親情報
			m_ParentView = view.gameObject;
			this.Object.transform.localRotation = Quaternion.identity;
		}
		public void change(bool flag)
		{
			if (m_OpenFlag == flag)
			{
				return;
			}

			m_OpenFlag = flag;
			CSTransform.SetSafeActive(m_Open, flag);
			CSTransform.SetSafeActive(m_Close, !flag);
			// Clearing m_Y makes the next Update see a changed position, so the centre offset is
			// worked out again unless top is exactly 0.
			m_Y = 0;

			// The open sound plays only when the entry opens and no fade is showing.
			if (flag && !ParentScene.GenericUI.IsFadeShow())
			{
				SoundManager.PlaySE("se031");
			}
		}
		public void enable(bool flag)
		{
			m_Button.button.isEnabled = flag;
		}
	}
}
