/*
 * Shows one mission as a row of a virtual grid: its reward thumbnails laid out left to right, its
 * progress count, and either a challenge button or a reward button. Awake calls Initialize, which
 * hooks the base class's change, clear and refresh callbacks. A refresh with a valid index runs
 * SetUp, which binds the mission and queues each used thumbnail in m_RqThumbUpdateItems; an
 * invalid index runs OnSelfClear, which queues every thumbnail in m_RqThumbClearItems. Update then
 * works through both queues each frame, asking thumbnails to release or load their atlases.
 * SetThumb must hand over the thumbnail controllers before SetUp can fill them.
 */
using Samurai.App.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Samurai.App.Home
{
	public class cMbHomeMainUIGenericMissionGridItem : cMbUIVirtualGridItem
	{
		/// <summary>アイテム一覧サムネイル</summary>
		[SerializeField] private List<cMbHomeMainUIGenericMissionItemThumb> m_ThumbItems;
		/// <summary>達成の情報表示</summary>
		[SerializeField] private GameObject m_Complete;
		/// <summary>報酬表示テキスト</summary>
		[SerializeField] private UILabel m_Title;
		/// <summary>達成数</summary>
		[SerializeField] private UILabel m_MissionCount;
		/// <summary>達成数最大</summary>
		[SerializeField] private UILabel m_MissionCountMax;
		/// <summary>挑戦ボタン</summary>
		[SerializeField] private UI.cMbUIControlButton m_ChallengeButton;
		/// <summary>報酬受取ボタン</summary>
		[SerializeField] private UI.cMbUIControlButton m_GetRewardButton;
		/// <summary>アイテム報酬バルーンボタン</summary>
		[SerializeField] private UI.cMbUIControlButton m_ShowDetailButton;
		/// <summary>「…」</summary>
		[SerializeField] private GameObject m_Apostrophe;

		/// <summary>
		/// The row's thumbnails stop once their scaled right edge passes this limit; the test
		/// multiplies the unscaled layout position by real_scale.
		/// </summary>
		private Int32 max_width = 650;
		private Int32 one_mergin = 8;
		private Single real_scale = 0.8f;

		private cGenericMissionGridItemParam m_Param;
		private List<cItem> m_Rewards;

		/// <summary>
		/// Public so the owner can poll it each frame; it reports whether the challenge button was
		/// tapped.
		/// </summary>
		public cMbHomeMainUIGenericMissionGridItem()
		{
		}

		public void Awake()
		{
			this.Initialize();
		}

		public Boolean PressChallenge
		{
			get { return this.m_ChallengeButton.SafeCheckTap(); }
		}

		public Boolean PressDetail
		{
			get { return this.m_ShowDetailButton.SafeCheckTap(); }
		}

		public Boolean PressAcceptance
		{
			get { return this.m_GetRewardButton.SafeCheckTap(); }
		}

		public UInt32 ID
		{
			// ID, GroupID and MissionType read the param bound by the last SetUp; before any SetUp
			// m_Param is null and reading them throws.
			get { return this.m_Param.id; }
		}

		public Int32 GroupID
		{
			get { return this.m_Param.group; }
		}

		public eMissionType MissionType
		{
			get { return this.m_Param.type; }
		}

        public void SetThumb( cPrefabControllerCommonItemThumb[] prefab )
        {
            // Slot i gets prefab[i]; a prefab array longer than m_ThumbItems makes the indexer
            // throw.
            for ( int i=0; i<prefab.Length; i++ )
            {
                m_ThumbItems[i].SetThumb( prefab[i] );
            }
        }

		//============================================================
		// 管理用
		//============================================================
        /// <summary>パネルのアイテム一覧と共通アイテムエリアを切り替える管理用</summary>
        private List<cPrefabControllerCommonItemThumb> m_RqThumbUpdateItems = new List<cPrefabControllerCommonItemThumb>();
        /// <summary>
        /// Thumbnails waiting for release, filled by OnSelfClear and emptied by Update.
        /// </summary>
        private List<cPrefabControllerCommonItemThumb> m_RqThumbClearItems = new List<cPrefabControllerCommonItemThumb>();
        
		/// <summary>
		/// Binds one mission to the row; runs on every refresh, so the queues and slot states it
		/// touches may hold values from an earlier mission.
		/// </summary>
		private void SetUp(cGenericMissionGridItemParam param)
		{
            // 報酬の設定
			m_Rewards = param.items;
			Int32 index = 0;
			for ( index = 0; index < m_Rewards.Count() && index < m_ThumbItems.Count() ; index++)
			{
                cPrefabControllerCommonItemThumb thumb = m_ThumbItems[index].Thumb;
                // A slot whose thumbnail is null is skipped, so it keeps its previous item and
                // count text.
                if ( m_ThumbItems[index].Thumb == null ) continue; // 戻ったときに稀にnullになることがある

                // The Contains check keeps a thumbnail from being queued twice when SetUp runs
                // again before Update has loaded it.
                if (!m_RqThumbUpdateItems.Contains(thumb))
                {
                    m_RqThumbUpdateItems.Add(thumb);
                }

				// SetItem only stores the item if the thumbnail already shows a different one;
				// Update's ApplyThumb binds it later.
				m_ThumbItems[index].SetItem(m_Rewards[index]);
				m_ThumbItems[index].SetCount(m_Rewards[index].Count, m_Rewards[index].Category);
			}
			
            // 文字の長さに応じてサイズ調整
			m_ThumbItems.ForEach( x =>
			{
				// Runs on every slot after SetCount so each background width follows its new count
				// text, and before the layout loop, which reads ItemWidth.
				x.AdjustItemSize();
			});

			// Layout trace with every slot 150 wide: slots go at x = 0, 158, 316, 474 and 632; the
			// sixth reaches 940, and 940 × 0.8 = 752 > 650, so the loop breaks with count 5.
			Int32 position_x = 0;
			Int32 count = 0;
			for ( count = 0; count < m_Rewards.Count() && count < m_ThumbItems.Count(); count++)
			{
				cMbHomeMainUIGenericMissionItemThumb item = m_ThumbItems[count];
				Vector3 temp = item.transform.localPosition;
				temp.x = position_x;
				item.transform.localPosition = temp;
				position_x += item.ItemWidth;
				// The slot that crosses the limit has already been moved but is not activated
				// here; the hide loop below turns it off.
				if ( position_x * real_scale > this.max_width )
				{
					break;
				}
				position_x += one_mergin;
				CSTransform.SetSafeActive( item.gameObject, true );
			}

			// True only when the loop ended by break, meaning rewards were left over. Running out
			// of rewards or of slots leaves it false.
			Boolean is_apostrophe_dsp = count < m_Rewards.Count() && count < m_ThumbItems.Count();
			CSTransform.SetSafeActive( m_Apostrophe, is_apostrophe_dsp );
			if ( is_apostrophe_dsp )
			{
				Vector3 temp = m_Apostrophe.transform.localPosition;
				// The ellipsis goes at (width of the first hidden slot + margin) × count, e.g.
				// (150 + 8) × 5 = 790, the hidden slot's position when every slot has the same
				// width.
				temp.x = ( m_ThumbItems[count].ItemWidth + this.one_mergin ) * count;
				m_Apostrophe.transform.localPosition = temp;
			}
           
			// 使わないものは非表示
			for ( ; count < m_ThumbItems.Count(); count++)
			{
			    // Every slot from count onward is hidden. Its thumbnail is also dropped from the
			    // load queue, so Update loads no image for a slot that isn't shown.
			    var item = m_ThumbItems[ count];
				CSTransform.SetSafeActive( item.gameObject, false );
                m_RqThumbUpdateItems.Remove(item.Thumb);
            }
            
			// ミッション消化状態
			m_Title.text = param.title;
			// count and count_max are already strings; the text entries only wrap them.
			m_MissionCount.text = string.Format(Text.Get( "CommonNumerator" ), param.count);
			m_MissionCountMax.text = string.Format( Text.Get( "CommonDenominator" ), param.count_max );
			// The progress numbers are hidden once the mission is complete.
			CSTransform.SetSafeActive( m_MissionCount.gameObject, !param.is_complete );
			CSTransform.SetSafeActive( m_MissionCountMax.gameObject, !param.is_complete );

			// 受取完了か否かの表示設定
			CSTransform.SetSafeActive( m_Complete, param.is_complete );

			// 受取完了時ボタン無効化
			CSTransform.SetSafeActive( m_ChallengeButton.gameObject.GetParent(), !param.is_complete );
			// Exactly one of the two button parents is active: challenge while incomplete, reward
			// while complete.
			CSTransform.SetSafeActive( m_GetRewardButton.gameObject.GetParent(), param.is_complete );

			// 表示バインド
			m_Param = param;
		}

		/// <summary>
		/// A change of param is handled as a full refresh.
		/// </summary>
		public void OnSelfChangeParam(ArrayList param, Int32 index)
		{
			OnSelfRefresh(param, index);
		}

		/// <summary>
		/// Queues every slot's thumbnail for release, drops all pending loads, hides each figure
		/// and deactivates the row.
		/// </summary>
		public void OnSelfClear()
		{
			if (m_ThumbItems != null && m_ThumbItems.Count > 0)
			{
				m_ThumbItems.ForEach(x =>
				{
                    if (!m_RqThumbClearItems.Contains(x.Thumb))
                    {
                        m_RqThumbClearItems.Add(x.Thumb);
                    }
				});
				
                // 読み込み予約リセット
                m_RqThumbUpdateItems.Clear();

                // Hides figures right away; the atlas release itself waits for Update.
                m_ThumbItems.ForEach(x =>
                {
                    if (x.Thumb != null)
                    {
                        x.Thumb.hideFigure();
                    }
                });
			}
			// The row is deactivated even when there are no thumbnail slots.
			CSTransform.SetSafeActive(this.gameObject, false);
		}

		public void OnSelfRefresh( ArrayList param, Int32 index )
		{
			// The virtual grid passes an index outside the list for a cell that has no data; such
			// a cell is cleared instead of bound.
			if ( 0 <= index && index < param.Count )
			{
				CSTransform.SetSafeActive( this.gameObject, true );
				this.m_ThumbItems.ForEach( x =>
				{
					if ( x.Thumb != null )
					{
						// Each thumbnail is shown with zero delay before SetUp rebinds the slots.
						x.Thumb.Show( 0.0f );
					}
				});

				SetUp((cGenericMissionGridItemParam)param[index]);

			}
			else
			{
				OnSelfClear();
			}
		}

		public void Initialize()
		{
			// Runs from Awake, so the three callbacks are set before the grid first calls them.
			this.OnChangeParam	= new CallBackOnChange(this.OnSelfChangeParam);
			this.OnClear		= new CallBackOnClear(this.OnSelfClear);
			this.OnRefresh		= new CallBackOnRefresh(this.OnSelfRefresh);
		}


        /// <summary>
        /// Works through the queued releases and loads once per frame for each thumbnail. A
        /// thumbnail whose atlas load or release is still in progress waits until it ends.
        /// </summary>
        public void Update()
        {
            if (m_ThumbItems != null )
            {
                foreach (var item in m_ThumbItems)
                {
                    cPrefabControllerCommonItemThumb thumb = item.Thumb;
                    if (thumb == null) continue;
                    Boolean check_atlas = thumb.Atlas != null;
                    Boolean check_locked = thumb.checkState(iPrefabControllerCommonThumb.State_Lock);
                    Boolean check_change = thumb.checkState(iPrefabControllerCommonThumb.State_RequestLoad);
                    Boolean check_block = thumb.checkState(iPrefabControllerCommonThumb.State_RequestRelease | iPrefabControllerCommonThumb.State_RequestForceRelease);

                    // A locked thumbnail is skipped this frame with both queues untouched, so its
                    // pending work is retried on a later frame.
                    if (check_locked) continue;

                    // A pending release is handled before a pending load for the same thumbnail.
                    if (m_RqThumbClearItems.Contains(thumb))
                    {
                        // 削除予定であるが、変更中フラグが立っている場合下ろす
                        if (check_change)
                        {
                            thumb.offState(iPrefabControllerCommonThumb.State_RequestLoad);
                        }
                        // アトラスが存在するならば解放リクエスト
                        if (check_atlas)
                        {
                            // After a forced release the thumbnail stays in the load queue; on a
                            // later frame the load branch below picks it up once the release flags
                            // are clear.
                            thumb.requestForceRelease();
                        }
                        // アトラスが存在しないならば、読み込みリクエストがあれば読み込み開始リクエスト
                        else if (m_RqThumbUpdateItems.Contains(thumb))
                        {
                            item.ApplyThumb();
                            // When requestLoad returns false the thumbnail stays queued, and the
                            // load is tried again next frame.
                            if (thumb.requestLoad(true))
                            {
                                m_RqThumbUpdateItems.Remove(thumb);
                            }
                        }
                        // 削除リクエストを処理済みとしてリストから外す
                        m_RqThumbClearItems.Remove(thumb);
                    }
                    else if (m_RqThumbUpdateItems.Contains(thumb) && !check_block) //ロードエラーの場合は再度読み込まない
                    {
                        // 読み込みリクエストがあれば読み込み開始リクエスト
                        item.ApplyThumb();
                        // Same retry rule as above: the thumbnail leaves the queue only when
                        // requestLoad accepts the request.
                        if (thumb.requestLoad(true))
                        {
                            m_RqThumbUpdateItems.Remove(thumb);
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// Data for one row: the mission's ids, its reward items, and display strings for title and
	/// progress, plus whether it is complete.
	/// </summary>
	public class cGenericMissionGridItemParam
	{
		public UInt32 id;
		public Int32 group;
		public eMissionType type;
		public List<cItem> items;
		public string title = String.Empty;
		public string count = String.Empty;
		public string count_max = String.Empty;
		public Boolean is_complete;

		public cGenericMissionGridItemParam(UInt32 id, Int32 group, eMissionType type, List<cItem> items, String title, String count, String count_max, Boolean is_complete)
		{
			this.id = id;
			this.group = group;
			this.type = type;
			this.items = items;
			this.title = title;
			this.count = count;
			this.count_max = count_max;
			this.is_complete = is_complete;
		}
	}

}
