/*
 * Drives the home-screen point quest panel. Create instantiates the prefab, and Sync takes the
 * quest params for an ID from a local cache or fetches them from the game server and caches them.
 * ApplyParam then writes the period, total and next-point labels. Update records releases of four
 * buttons each frame, callers read the Press properties, and setting Enable clears them.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;
	using Samurai.UI;
	using Samurai.App.Common;

	public class cPrefabControllerHomeUIPointQuest : aPrefabController
	{
		private bool m_Enable;
		private cPointQuestParam m_CurrentParam;
		/// <summary>
		/// Params fetched by Sync are cached here by ID, and this class never removes them.
		/// </summary>
		private List<cPointQuestParam> m_Params = new List<cPointQuestParam>();

		// Export
		private UILabel m_Period;
		private UILabel m_Total;
		private UILabel m_Next;
		private cMbUIControlButton m_HelpButton;
		private cMbUIControlButton m_KunoichiButton;
		private cMbUIControlButton m_RewardButton;
		private cMbUIControlButton m_BonusButton;

		// State
		private bool m_HelpPress;
		private bool m_KunoichiPress;
		private bool m_RewardPress;
		private bool m_BonusPress;

		public cPrefabControllerHomeUIPointQuest(aSceneController parentScene) : base(parentScene)
		{
		}

		public bool Enable
		{
			get { return m_Enable; }
			// Setting the flag clears all press flags, so a press recorded before the change is
			// not read after it.
			set
			{
				m_Enable = value;
				ClearButtons();
			}
		}

		public bool HelpPress
		{
			get { return m_HelpPress; }
		}
		
		public bool KunoichiPress
		{
			get { return m_KunoichiPress; }
		}
		
		public bool RewardPress
		{
			get { return m_RewardPress; }
		}
		
		public bool BonusPress
		{
			get { return m_BonusPress; }
		}

		public int HelpID
		{
			// Returns 0 before any Sync has set a current param.
			get { return (m_CurrentParam != null) ? m_CurrentParam.HelpID : 0; }
		}

		public cPointQuestParam CurrentParam
		{
			get { return m_CurrentParam; }
		}

		public IEnumerator Create()
		{
			// プレハブ作成.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIPointQuest");
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}

		/// <summary>
		/// A cached param is used without contacting the server. Only an unknown ID triggers a
		/// fetch, which is then cached.
		/// </summary>
		public IEnumerator Sync(int id)
		{
			// IDに対応するポイントイベントを探す.
			cPointQuestParam param = getParam(id);

			// なければ、取りに行く.
			if (param == null)
			{
				param = new cPointQuestParam();
				yield return ParamManager.GameServer.getPointQuestParam(id, param);
				m_Params.Add(param);
			}
			
			// 画面に反映させる.
			m_CurrentParam = param;
			ApplyParam();
		}

		public void ApplyParam()
		{
			string format = Text.Get("PointQuest007");
			// Needs a synced m_CurrentParam and the labels assigned by Awake.
			m_Period.text = m_CurrentParam.Period;
			m_Total.text = string.Format(format, m_CurrentParam.TotalPoint);
			int nextPoint = m_CurrentParam.NextPoint;
			// A NextPoint of 0 or less shows the PointQuest022 text instead of a point value.
			m_Next.text = (nextPoint > 0) ? string.Format(format, nextPoint) : Text.Get("PointQuest022");
		}

		private cPointQuestParam getParam(int id)
		{
			foreach (cPointQuestParam param in m_Params)
			{
				// Returns the first cached entry whose ID matches, or null when none matches.
				if (param.ID == id) return param;
			}
			return null;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Period = indexer.getGameObject("Period").GetComponent<UILabel>();
			m_Total = indexer.getGameObject("Total").GetComponent<UILabel>();
			m_Next = indexer.getGameObject("Next").GetComponent<UILabel>();
			m_HelpButton = indexer.getGameObject("Help").GetComponent<cMbUIControlButton>();
			m_KunoichiButton = indexer.getGameObject("Kunoichi").GetComponent<cMbUIControlButton>();
			m_RewardButton = indexer.getGameObject("Reward").GetComponent<cMbUIControlButton>();
			m_BonusButton = indexer.getGameObject("Bonus").GetComponent<cMbUIControlButton>();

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
			m_HelpPress = (m_HelpButton.State == eBtnState.Release);
			// Each flag is true only on a frame in which its button reads Release.
			m_KunoichiPress = (m_KunoichiButton.State == eBtnState.Release);
			m_RewardPress = (m_RewardButton.State == eBtnState.Release);
			m_BonusPress = (m_BonusButton.State == eBtnState.Release);
		}

		public void ClearButtons()
		{
			m_HelpPress = m_KunoichiPress = m_RewardPress = m_BonusPress = false;
		}
	}
}
