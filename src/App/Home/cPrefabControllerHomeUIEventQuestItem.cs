/*
 * Drives one entry in a scrolling event-quest list. An entry can stand for a single quest, a quest
 * folder or a key item. Each setter (setInfomation, setFolder, setKeyItem) resets the shared
 * display state: badge, countdown, key counts and which banner is visible. Setters that show a web
 * banner also queue its download. Downloads go into m_coroutineList, and WaitDownload works
 * through that list. Update polls the button and refreshes the countdown; once the end time
 * passes, the countdown disables the entry. Awake must run before any setter, because the setters
 * use the widgets it finds.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIEventQuestItem : aPrefabController
	{
		/// <summary>
		/// Indices into m_Notice. MAX is the array length and also means "no badge", since
		/// ShowBadge(MAX) matches no slot and so hides both badges.
		/// </summary>
		private enum Badge
		{
			CLEAR,
			NEW,
			MAX,
		}
		
		private eEventFolder		m_Folder		= eEventFolder.None;
		private eKeyItem			m_KeyItem		= eKeyItem.None;
		private cMbUIControlButton  m_Button		= null;
		private bool				m_Press			= false;
		private bool				m_Hold			= false;
		private UI2DSprite			m_WebImage		= null;
		private UISprite			m_FolderImage	= null;
		private GameObject[]		m_Notice		= new GameObject[(int)Badge.MAX]; 
		private GameObject			m_Root			= null;
		private GameObject			m_LastTimeRoot	= null;
		private GameObject			m_LastKeyRoot	= null;
		private GameObject			m_NeedKeyRoot	= null;
		private UILabel				m_LastTimeTitle	= null;
		private UILabel				m_LastTimeNumber= null;
		private UILabel				m_LastTimeUnit	= null;
		private UILabel				m_LastKeyNumber	= null;
		private UILabel				m_NeedKeyNumber	= null;
		private string				m_Detail		= string.Empty;
		/// <summary>
		/// A snapshot of server time that countTime advances with update(). It is null when no
		/// countdown is running or after the end time passes.
		/// </summary>
		private cTime				m_CurrentTime	= null;
		private cTime				m_EndTime		= null;
		/// <summary>
		/// The last minute value countTime rendered. Setting it to -1 forces the next countTime to
		/// recompute.
		/// </summary>
		private int					m_CurrentMinute	= 0;
		private cQuestInfomation	m_Info			= null;
		private float				m_Y				= 0.0f;
		// ダウンロード中のフラグ。非ゼロだと中。
		private int					m_DownLoading	= 0;
        
		private cEventQuest			m_EventQuest	= null; // イベントクエストの固有データ
        /// <summary>
        /// Pending download routines that WaitDownload runs.
        /// </summary>
        private ArrayList m_coroutineList = new ArrayList();
        
		public cPrefabControllerHomeUIEventQuestItem(aSceneController parentScene) : base(parentScene)
		{
		}
		
		/// <summary>
		/// Turns on only the slot equal to index. Example: ShowBadge(1) turns NEW on and CLEAR off.
		/// </summary>
		private void ShowBadge(int index)
		{
			for (int i = 0; i < m_Notice.Length; i++)
			{
				if (i == index)
				{
					CSTransform.SetSafeActive(m_Notice[i], true); 
				}
				else
				{
					CSTransform.SetSafeActive(m_Notice[i], false);
				}
			}
		}
		
		public bool Hold					{ get { return m_Hold; } }
		public bool Press					{ get { return m_Press; } }
		public bool DownLoading				{ get { return (m_DownLoading != 0); } }
		public eEventFolder Folder			{ get { return m_Folder; } }
		public eKeyItem KeyItem				{ get { return m_KeyItem; } }
		public string Detail				{ get { return m_Detail; } }
		public cEventQuest EventQuest		{ get { return m_EventQuest; } set { m_EventQuest = value; } }
        
        /// <summary>
        /// A new WaitDownload pump starts only when the pool is empty. WaitDownload first yields a
        /// frame, so the routine pooled just after it starts is already in the list when it first
        /// runs the list.
        /// </summary>
        private void CoroutinePool(IEnumerator routine)
        {
            if (m_coroutineList.Count == 0)
		    {
			    cGameManager.StartCoroutine(WaitDownload());
		    }
        
            cCoroutine.Pool(routine, m_coroutineList, true);
        }
		
		/// <summary>
		/// クエストの情報をセットする
		/// </summary>
		/// <param name="info"></param>
		public void setInfomation(cQuestInfomation info)
		{
			// Badge priority: a Normal-difficulty full clear shows CLEAR ahead of NEW, and neither
			// shows no badge. Both key counts are hidden with -1.
			m_Info = info;
			m_Detail = m_Info.Comment;

			m_Folder = eEventFolder.None;
			EndTime = null;
			
			if (info.checkQuestClearAll(eQuestDifficulty.Normal))
			{
				ShowBadge((int)Badge.CLEAR);
			}
			else if(info.checkNewSeries())
			{
				ShowBadge((int)Badge.NEW);
			}
			else
			{
				ShowBadge((int)Badge.MAX);
			}
			
			enable(true);
			changeBanner(true);
			setKeyCount(-1);
			setNeedKeyCount(-1);
			CoroutinePool(DownLoadWebImage(m_WebImage, getBannerFilename(m_Info.ID, m_Info.BannerQuery, m_Info.UseCampaignBanner)));
		}
		
		/// <summary>
		/// Same as the single-argument overload, but it shows the required key count and can
		/// suppress badges with show_badge set to false.
		/// </summary>
		public void setInfomation(cQuestInfomation info, int keys, bool show_badge)
		{
			m_Info = info;
			m_Detail = m_Info.Comment;

			m_Folder = eEventFolder.None;
			EndTime = null;

			if (show_badge)
			{
				if (info.checkQuestClearAll(eQuestDifficulty.Normal))
				{
					ShowBadge((int)Badge.CLEAR);
				}
				else if(info.checkNewSeries())
				{
					ShowBadge((int)Badge.NEW);
				}
				else
				{
					ShowBadge((int)Badge.MAX);
				}
			}
			else
			{
                ShowBadge((int)Badge.MAX);
			}
			
			enable(true);
			changeBanner(true);
			setKeyCount(-1);
			setNeedKeyCount(keys);
			CoroutinePool(DownLoadWebImage(m_WebImage, getBannerFilename(m_Info.ID, m_Info.BannerQuery, m_Info.UseCampaignBanner)));
		}
		
		/// <summary>
		/// イベントクエストの情報をセットする
		/// </summary>
		/// <param name="folder"></param>
		public void setFolder(eEventFolder folder, int folderID = 0, bool newbadge = false)
		{
			// Kunoichi and Key folders show a local folder sprite. Event folders download a web
			// banner chosen by folderID. Any other folder value leaves the banner and m_Detail as
			// they were. Example: folderID 5 reads text key QuestFolderCommentEvent0005.
			m_Folder = folder;
			EndTime = null;
			if (newbadge)
			{
				ShowBadge((int)Badge.NEW);
			}
			else
			{
                ShowBadge((int)Badge.MAX);
			}
			
			setKeyCount(-1);
			setNeedKeyCount(-1);
			
			enable(true);
			
			if (folder == eEventFolder.Kunoichi)
			{
				changeBanner(false);
				m_FolderImage.spriteName = "QuestFolder001";
				m_Detail = Text.Get("QuestFolderCommentKunoichi");
			}
			else if (folder == eEventFolder.Key)
			{
				changeBanner(false);
				m_FolderImage.spriteName = "QuestFolder002";
				m_Detail = Text.Get("QuestFolderCommentKey");
			}
			else if (folder == eEventFolder.Event)
			{
				m_Detail = Text.Get(string.Format("QuestFolderCommentEvent{0:0000}", folderID));
				changeBanner(true);
				CoroutinePool(DownLoadWebImage(m_WebImage, getEventFolderBannerFilename(folderID)));
			}
		}
		
		public void setKeyItem(eKeyItem key, bool newbadge=false)
		{
			// Clearing m_Info makes Quest return null for key-item entries. Example: key value 7
			// reads text key QuestFolderCommentKeyItem007, and a key the player does not hold
			// shows 0.
			m_Info = null;
			m_Folder = eEventFolder.KeyItem;
			m_KeyItem = key;
			m_Detail = Text.Get(string.Format("QuestFolderCommentKeyItem{0:D3}", (int)key));
			
			EndTime = null;
			
			cItem item = ParamManager.Player.ItemList.find(key);
			setKeyCount((item != null)? item.Count : 0);
			setNeedKeyCount(-1);
			
			if (newbadge)
			{
				ShowBadge((int)Badge.NEW);
			}
			else
			{
                ShowBadge((int)Badge.MAX);
			}
			
			enable(true);
			changeBanner(true);
			
			CoroutinePool(DownLoadWebImage(m_WebImage, getKeyQuestBannerFilename(key)));
		}

		/// <summary>
		/// Every setter assigns null here, so a countdown must be set after the setter. A non-null
		/// value takes a server-time snapshot and sets the minute cache to -1, so countTime renders
		/// at once.
		/// </summary>
		public cTime EndTime
		{
			get
			{
				return m_EndTime;
			}
			set
			{
				m_EndTime = value;
				if (m_EndTime == null)
				{
					CSTransform.SetSafeActive(m_LastTimeRoot, false);
					m_CurrentTime = null;
				}
				else
				{
					m_CurrentTime = new cTime(GameManager.ParamManager.GameServer.Time);
					CSTransform.SetSafeActive(m_LastTimeRoot, true);
					m_LastTimeTitle.text = Text.Get("CommonTimeLeftTitle");
					m_CurrentMinute = -1;
					countTime();
				}
			}
		}
		
		/// <summary>
		/// A negative count hides the key display. Otherwise the display shows and the countdown is
		/// forced to refresh.
		/// </summary>
		private void setKeyCount(int count)
		{
			if (count < 0)
			{
				CSTransform.SetSafeActive(m_LastKeyRoot, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_LastKeyRoot, true);
				m_LastKeyNumber.text = string.Format(Text.Get("QuestKeyUnit"), count);

				m_CurrentMinute = -1;
				countTime();
			}
		}
		
		private void setNeedKeyCount(int count)
		{
			if (count < 0)
			{
				CSTransform.SetSafeActive(m_NeedKeyRoot, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_NeedKeyRoot, true);
				m_NeedKeyNumber.text = count.ToString();
				
				m_CurrentMinute = -1;
				countTime();
			}
		}
		
		/// <summary>
		/// Exactly one of the web banner and the folder sprite is active afterwards.
		/// </summary>
		private void changeBanner(bool web)
		{
			CSTransform.SetSafeActive(m_WebImage.gameObject, web);
			CSTransform.SetSafeActive(m_FolderImage.gameObject, !web);
		}
		
		/// <summary>
		/// Picks the largest unit that applies to the time left. Example: 2 days 3 hours shows 2
		/// days; 5 hours 20 minutes shows 5 hours; 30 seconds gives 0 minutes, which is raised to
		/// 1. At 100 days or more the countdown is hidden.
		/// </summary>
		private void countTime()
		{
			if (m_CurrentTime == null || m_EndTime == null) { return; }
			
			m_CurrentTime.update();
			// With the cache, the text is recomputed only when the minute value changes, not every
			// frame.
			if (m_CurrentTime.Minute == m_CurrentMinute) { return; }
			m_CurrentMinute = m_CurrentTime.Minute;
			
			TimeSpan s = m_EndTime.Time - m_CurrentTime.Time;
			// Once time has run out, the entry shows the "none" title, hides its badges and
			// disables its button. It also clears m_CurrentTime, so later calls return early.
			if (s.Ticks <= 0)
			{
				m_LastTimeTitle.text = Text.Get("CommonTimeLeftNone");
				m_LastTimeNumber.text = m_LastTimeUnit.text = string.Empty;
				m_CurrentTime = null;
				m_Notice.ForEach(x => CSTransform.SetSafeActive(x, false));
				enable(false);
			}
			else if (s.Days >= 100)
			{
				if (m_LastTimeRoot.activeSelf)
				{
					CSTransform.SetSafeActive(m_LastTimeRoot, false);
				}
			}
			else if (s.Days > 0)
			{
				if (!m_LastTimeRoot.activeSelf)
				{
					CSTransform.SetSafeActive(m_LastTimeRoot, true);
				}
				m_LastTimeNumber.text = s.Days.ToString();
				m_LastTimeUnit.text = Text.Get("CommonTimeLeftDays");
			}
			else if (s.Hours > 0)
			{
				m_LastTimeNumber.text = s.Hours.ToString();
				m_LastTimeUnit.text = Text.Get("CommonTimeLeftHours");
			}
			else
			{
				int minute = s.Minutes;
				if (minute <= 0) { minute = 1; }
				m_LastTimeNumber.text = minute.ToString();
				m_LastTimeUnit.text = Text.Get("CommonTimeLeftMinutes");
			}
		}
		
		/// <summary>
		/// ボタンを押せる状態にする/しない
		/// </summary>
		/// <param name="flag"></param>
		public void enable(bool flag)
		{
			// A disabled entry uses FlagOff rather than Disable.
			m_Button.Mode = flag ? eBtnInputMode.Enable : eBtnInputMode.FlagOff;
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer control = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Root = control.getGameObject("Root");
			m_Button = m_Root.GetComponent<cMbUIControlButton>();
			m_WebImage = control.getGameObject("WebImage").GetComponent<UI2DSprite>();
			m_FolderImage = control.getGameObject("FolderImage").GetComponent<UISprite>();
			// Only the CLEAR and NEW slots are filled; the MAX index is outside the array.
			m_Notice[(int)Badge.NEW] = control.getGameObject("BadgeNew");
			m_Notice[(int)Badge.CLEAR] = control.getGameObject("BadgeClear");
			m_LastTimeRoot = control.getGameObject("LastTime");
			m_LastTimeTitle = control.getGameObject("LastTitle").GetComponent<UILabel>();
			m_LastTimeNumber = control.getGameObject("LastNumber").GetComponent<UILabel>();
			m_LastTimeUnit = control.getGameObject("LastUnit").GetComponent<UILabel>();
			m_LastKeyRoot = control.getGameObject("LastKey");
			m_LastKeyNumber = control.getGameObject("LastKeyNumber").GetComponent<UILabel>();
			m_NeedKeyRoot = control.getGameObject("NeedKey");
			m_NeedKeyNumber = control.getGameObject("NeedKeyNumber").GetComponent<UILabel>();
			
			this.ShowInit();
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			if(!this.IsInitialize) { return; }
			if(this.IsPlaying) { return; }
			m_Press = (m_Button.State == eBtnState.Release);
			m_Hold = (m_Button.State == eBtnState.HoldOn);

			// Called every frame, but it does real work only when the minute changes.
			countTime();
		}
		
		/// <summary>
		/// Adds this entry to the grid, hooks its drag to the scroll view and resets the scale to
		/// one after reparenting.
		/// </summary>
		public void addTo(UIScrollView view, UIGrid grid)
		{
			grid.AddChild(this.Object.transform);
			m_Root.GetComponent<UIDragScrollView>().scrollView = view;
			this.Object.transform.localScale = Vector3.one;
		}
		
		public void buttonReset()
		{
			m_Button.Reset();
		}
		
		/// <summary>
		/// Yields one frame, then calls cCoroutine.Run on the list each frame for as long as it
		/// returns true.
		/// </summary>
		private IEnumerator WaitDownload()
		{
			yield return null;
			while (cCoroutine.Run(m_coroutineList, 3))
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// Fades in only the first image given to an empty sprite; later images replace it without
		/// a fade. If the load fails, the sprite keeps its previous image. The loader is released
		/// and the counter lowered on both paths.
		/// </summary>
		private IEnumerator DownLoadWebImage(UI2DSprite sprite, string name)
		{
			m_DownLoading++;
			cWebImage webimg = ParentScene.ResourceManager.LoadWebImage(name);
			while (webimg.IsLoading)
			{
				yield return null;
			}
			if (webimg.Success)
			{
				bool isFade = (sprite.sprite2D == null);
				sprite.sprite2D = webimg.sprite;
				CSTransform.SetSafeActive(m_WebImage.gameObject, true);
				if (isFade)
				{
					GameManager.UIWidgetFadeInManager.AddSprite(sprite);
				}
			}
			webimg.Release();
			m_DownLoading--;
		}
		
		/// <summary>
		/// A campaign banner uses the query as the whole name. Otherwise the name is "eq" plus a
		/// four-digit id, swapped for its text value if such a key exists. Example: id 12 with
		/// query "abc" and no text key gives "eq0012.png?abc".
		/// </summary>
		private string getBannerFilename(int id, string query, bool useCampaignBanner)
		{
			string bannerFilename = string.Empty;
			if (useCampaignBanner)
			{
				bannerFilename = query;
			}
			else
			{
				bannerFilename = string.Format("eq{0:0000}", id);
				if (Text.Exists(bannerFilename))
				{
					bannerFilename = Text.Get(bannerFilename);
				}

				if (string.IsNullOrEmpty(query))
				{
					bannerFilename += ".png";
				}
				else
				{
					bannerFilename = bannerFilename + ".png?" + query;
				}
			}
			return bannerFilename;
		}

		/// <summary>
		/// Example: id 3 with no matching text key gives "QuestFolderBanner0003.png".
		/// </summary>
		private string getEventFolderBannerFilename(int id)
		{
			string idstr = string.Format("QuestFolderBanner{0:0000}", id);
			
			if (Text.Exists(idstr))
			{
				idstr = Text.Get(idstr);
			}
			
			return idstr + ".png";
		}
		
		/// <summary>
		/// Unlike the folder version, this always goes through Text.Get without an Exists check.
		/// </summary>
		private string getKeyQuestBannerFilename(eKeyItem id)
		{
			string idstr = string.Format("QuestKeyBanner{0:0000}", (int)id);
			
			idstr = Text.Get(idstr);
			
			return idstr + ".png";
		}
		
		public cQuestInfomation Quest { get { return m_Info; } }

		/// <summary>
		/// スクロールビューに対する表示の優先度を指定する
		/// </summary>
		public void setPanelDepth(int d)
		{
			// Sets the depth of this entry's own UIPanel, which decides its draw order within the
			// scroll view.
			Object.GetComponent<UIPanel>().depth = d;
		}
	}
}
