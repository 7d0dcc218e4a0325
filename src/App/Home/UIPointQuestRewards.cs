/*
 * Builds and runs the point-quest rewards popup. Create first loads a pool of item thumbnails,
 * then the detail panel, one row per reward tier and the popup prefab itself. It then hands
 * consecutive slices of the thumbnail pool to the rows and the slice after them to the detail
 * panel. Execute shows the popup and polls every frame for a close or a row press, running the
 * detail panel for a pressed tier. Each row fits as many reward cells as its fixed-width button
 * allows and shows a dots marker when items are cut. Destroy releases the thumbnail atlases before
 * destroying the popup.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;
	using Samurai.UI;
	using Samurai.App.Common;

	public class cPrefabControllerHomeUIPointQuestRewards : aPrefabController
	{
		public cPrefabControllerHomeUIPointQuestRewards(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// Recomputed by Update on every frame once initialization has ended and no show or hide
		/// animation is playing.
		/// </summary>
		public bool ClosePress
		{
			get { return m_ClosePress; }
		}

		public IEnumerator Create(cPointQuestParam Param)
		{
			m_Param = Param;

			cResourceManager rm = ParentScene.ResourceManager;

			// アイコンを用意しておく.
			int _max = m_Param.MaxRewardsCount;
			// The pool holds AllRewardsCount thumbnails for the rows plus MaxRewardsCount for the
			// detail panel. For example, 12 and 5 give 17 thumbnails.
			int count = m_Param.AllRewardsCount + _max;
			m_Thumb = new cPrefabControllerCommonItemThumb[count];
			yield return cPrefabControllerCommonItemThumb.createArray(ParentScene, m_Thumb, eLayer.UI_Over, 1.0f, 0, true);

			// 報酬一覧.
			cAssetBundleBinder binder = rm.LoadBinder("UI/Home", "UIPointQuestRewards", "UIPointQuestRewardItem", "UIPointQuestRewardDetail");
			while (binder.IsLoading)
			{
				yield return null;
			}

			// 報酬詳細.
			m_Detail = new cPrefabControllerHomeUIPointQuestRewardDetail(ParentScene);
			cAssetBundle ab = rm.Load("UI/Home/UIPointQuestRewardDetail");
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, m_Detail, eLayer.UI_Over, string.Empty);
			ab.Unload(false);

			// 報酬の数だけ生成.
			m_Item = new cPrefabControllerHomeUIPointQuestRewardItem[m_Param.Rewards.Length];
			ab = rm.Load("UI/Home/UIPointQuestRewardItem");
			while (ab.IsLoading)
			{
				yield return null;
			}
			for (int i = 0; i < m_Item.Length; i++)
			{
				m_Item[i] = new cPrefabControllerHomeUIPointQuestRewardItem(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_Item[i], eLayer.UI_Over, string.Empty);
			}
			ab.Unload(false);
			
			// メニュー.
			ab = rm.Load("UI/Home/UIPointQuestRewards");
			while (ab.IsLoading)
			{
				yield return null;
			}
			// The popup prefab is instantiated last. The data setup below uses m_ScrollView and
			// m_Grid, which Awake assigns, so it must come after this call.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);

			binder.Release();

			// データ設定.
			int item_index = 0;
			for (int i = 0; i < m_Item.Length; i++)
			{
				AddChildPrefabController(m_Item[i]);
				m_Item[i].Entry(m_ScrollView, m_Grid);
				// A tier counts as cleared when its threshold is at or below the total. For
				// example, Point 500 with TotalPoint 500 is cleared.
				bool cleared = (m_Param.Rewards[i].Point <= m_Param.TotalPoint);
				m_Item[i].SetReward(m_Param.Rewards[i], cleared, m_Thumb, item_index);
				// The running index advances by the tier's full item count, even when the row
				// shows fewer cells. The thumbnails for items that were cut stay unassigned.
				item_index += m_Param.Rewards[i].Items.Length;
			}
			// The detail panel receives the thumbnails that start where the rows' running index
			// ends, up to _max of them.
			m_Detail.SetThumbs(m_Thumb, item_index, _max);

			// Atlases are loaded only after every thumbnail has been given its item.
			yield return LoadAtlas();
		}

		/// <summary>
		/// Waits for Start to call InitializeEnd. Grid and scroll positions are then reset after
		/// Show so the rows are laid out from the top.
		/// </summary>
		public IEnumerator Execute()
		{
			while (IsInitialize == false) yield return null;

			// 効果音.
			SoundManager.PlaySE("se009",false,string.Empty,string.Empty);

			// 表示.
			Show(0.0f);
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			
			while (true)
			{
				yield return null;

				// The close check runs before the row scan, so closing takes priority over a row
				// pressed in the same frame.
				if (ClosePress) break;

				// サムネイル押下チェック.
				for (int i = 0; i < m_Item.Length; i++)
				{
					if (m_Item[i].Press)
					{
						// Runs the detail panel to completion for the pressed tier. The break
						// stops scanning further rows in this frame.
						yield return m_Detail.Execute(m_Param.Rewards[i]);
						break;
					}
				}
			}

			Hide(0.0f);
			while (IsPlaying) yield return null;
		}

		/// <summary>
		/// Atlases must be released before the object is destroyed, because the release coroutines
		/// go through m_Thumb.
		/// </summary>
		public IEnumerator Destroy()
		{
			yield return ReleaseAtlas();
			Destroy(true);
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_BackgroundButton = indexer.getGameObject("Background").GetComponent<cMbUIControlButton>();
			m_CloseButton = indexer.getGameObject("Close").GetComponent<cMbUIControlButton>();
			m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
			m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();

			// 最初は表示しない.
			ShowInit();
		}

		/// <summary>
		///	初期化.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		///	更新.
		/// </summary>
		public override void Update()
		{
			// 初期化が終わるまで操作を受け付けない.
			if (this.IsInitialize == false)
			{
				return;
			}

			// 再生中ならなにもしない.
			if (this.IsPlaying)
			{
				return;
			}

			// The non-short-circuit | evaluates all three conditions. Any one of them closes the
			// popup.
			m_ClosePress = ((m_BackgroundButton.State == eBtnState.Release) |
				(m_CloseButton.State == eBtnState.Release) |
				(BackButton == true));
		}

		/// <summary>
		/// Pools one atlas-load coroutine per thumbnail and yields each frame until cCoroutine.Run
		/// reports that work remains no longer.
		/// </summary>
		public IEnumerator LoadAtlas()
		{
			// 並列ロード待ちリストを用意.
			ArrayList corList = new ArrayList();
			for (int i = 0; i < m_Thumb.Length; i++)
			{
				cCoroutine.Pool(m_Thumb[i].loadAtlas(), corList);
			}
			while (cCoroutine.Run(corList, 50))
			{
				yield return null;
			}
		}

		public IEnumerator ReleaseAtlas()
		{
			// 並列ロード待ちリストを用意.
			ArrayList corList = new ArrayList();
			for (int i = 0; i < m_Thumb.Length; i++)
			{
				cCoroutine.Pool(m_Thumb[i].releaseAtlas(), corList);
			}
			while (cCoroutine.Run(corList, 50))
			{
				yield return null;
			}
		}

		// Export
		private cMbUIControlButton m_BackgroundButton;
		private cMbUIControlButton m_CloseButton;
		private UIScrollView m_ScrollView;
		private UIGrid m_Grid;

		// State
		private bool m_ClosePress;

		// Mem
		private cPointQuestParam m_Param;
		private cPrefabControllerHomeUIPointQuestRewardItem[] m_Item;
		private cPrefabControllerCommonItemThumb[] m_Thumb;
		private cPrefabControllerHomeUIPointQuestRewardDetail m_Detail;
	}

	/// <summary>
	/// One reward-tier row. SetReward fills it, and Entry places it in the popup's grid.
	/// </summary>
	public class cPrefabControllerHomeUIPointQuestRewardItem : aPrefabController
	{
		public cPrefabControllerHomeUIPointQuestRewardItem(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// True only on a frame in which the row button reads Release.
		/// </summary>
		public bool Press
		{
			get { return m_Press; }
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
			m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
			m_Reward = indexer.getGameObject("Reward");
			m_RewardSprite = m_Reward.GetComponent<UISprite>();
			m_RewardCount = indexer.getGameObject("Count").GetComponent<UILabel>();
			m_Dots = indexer.getGameObject("Dots");
			m_Badge = indexer.getGameObject("Badge");

			// 最初は表示しない.
			ShowInit();
		}

		/// <summary>
		///	初期化.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		///	更新.
		/// </summary>
		public override void Update()
		{
			// 初期化が終わるまで操作を受け付けない.
			if (this.IsInitialize == false)
			{
				return;
			}

			// 再生中ならなにもしない.
			if (this.IsPlaying)
			{
				return;
			}

			// ボタン押下記録.
			m_Press = (m_Button.State == eBtnState.Release);
		}

		/// <summary>
		/// The title is formatted from the tier's point threshold. The button input mode depends on
		/// whether the tier is cleared.
		/// </summary>
		public void SetReward(cPointQuestReward reward, bool cleared, cPrefabControllerCommonItemThumb[] thumbs, int thumb_index)
		{
			// ポイントで見出しを作る
			string key;
			key = "PointQuest009";
			string title = Text.Get(key);
			m_Title.text = string.Format(title, reward.Point);

			// 到達済みならバッヂ.
			CSTransform.SetSafeActive(m_Badge, cleared);
			m_Button.Mode = cleared ? eBtnInputMode.PressRelease : eBtnInputMode.PressReleaseExclusive;

			// 報酬はボタンの領域に収まる分に絞る.
			int NUMERICAL_WIDTH = 120;
			int OTHERS_WIDTH = 100;
			int actualRewards = 0;	// 実際に収まる数.
			int width = 650;		// ボタンの横幅.

			// 実際に入る分の配列数を計算.
			foreach (cItem item in reward.Items)
			{
				int spaceWidth = cItem.checkNumerical(item.Category) ? NUMERICAL_WIDTH : OTHERS_WIDTH;
				width -= spaceWidth;
				if (width <= 0) break;
				actualRewards++;
			}

			// ＋マークの分だけ減らす.
			if (actualRewards != reward.Items.Length && width < 42)
			{
				actualRewards--;
			}

			// メモリ確保.
			m_Items = new cItem[actualRewards];
			m_RewardItems = new GameObject[actualRewards];

			key = "PointQuest020";
			string format = Text.Get(key);

			float left = 0;
			
			// アイテム.
			for (int i = 0; i < actualRewards; i++)
			{
				m_Items[i] = reward.Items[i];
				bool numeric = cItem.checkNumerical(m_Items[i].Category);
				int itemWidth = numeric ? NUMERICAL_WIDTH : OTHERS_WIDTH;
				// The template cell's sprite width and count label are set before each
				// Instantiate, so every clone copies that item's values.
				m_RewardSprite.width = itemWidth;
				// Items that are not countable show a count of 1.
				int count = (m_Items[i].IsCountable) ? m_Items[i].Count : 1;
				m_RewardCount.text = (numeric) ? count.ToString() : string.Format(format, count);

				m_RewardItems[i] = UnityEngine.Object.Instantiate(m_Reward) as GameObject;
				m_RewardItems[i].transform.parent = m_Reward.transform.parent;
				m_RewardItems[i].transform.localPosition = new Vector3(left, 0, 0);
				m_RewardItems[i].transform.localScale = Vector3.one;
				// Cells are spaced by their width plus a 10 gap. For example, a numerical item
				// then another item sit at x 0 and 130, and the next x is 240.
				left += itemWidth + 10;
			}
			
			// ドット.
			if (actualRewards != reward.Items.Length)
			{
				m_Dots.transform.localPosition = new Vector3(left, 0, 0);
				CSTransform.SetSafeActive(m_Reward, true);
			}
			else
			{
				CSTransform.SetSafeActive(m_Dots, false);
			}

			// アイコン.
			for (int i = 0; i < actualRewards; i++)
			{
				// This row uses the thumbnails thumb_index to thumb_index + actualRewards - 1 from
				// the shared pool.
				cPrefabControllerCommonItemThumb thumb = thumbs[thumb_index + i];
				thumb.setItem(m_Items[i], eItemThumbType.Simple);
				thumb.setButtonMode(eBtnInputMode.NoInput);

				Transform trans = thumb.Object.transform;
				// Each thumbnail is reparented under its clone's IconBase/IconAttach child and
				// registered as a child controller of the row.
				trans.parent = m_RewardItems[i].transform.Find("IconBase/IconAttach");
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one;
				AddChildPrefabController(thumb);
			}
		}

		/// <summary>
		/// Adds the row to the grid and points the button's drag handler at the scroll view, so
		/// dragging on a row scrolls the list.
		/// </summary>
		public void Entry(UIScrollView view, UIGrid grid)
		{
			grid.AddChild(Object.transform);
			m_Button.gameObject.GetComponent<UIDragScrollView>().scrollView = view;
			Object.transform.localPosition = Vector3.zero;
			Object.transform.localScale = Vector3.one;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		// Export
		private UILabel m_Title;
		private cMbUIControlButton m_Button;
		private GameObject m_Reward;
		private UISprite m_RewardSprite;
		private GameObject m_IconAttach;
		private UISprite m_IconImage;
		private UILabel m_RewardCount;
		private GameObject m_Dots;
		private GameObject m_Badge;

		// Mem
		private cItem[] m_Items;
		private GameObject[] m_RewardItems;

		// State
		private bool m_Press;
	}
}
