/*
 * Drives the multiplayer field status HUD. Awake uses the object's indexer to find the option and
 * debug buttons, the money label, two reward count labels, four digit sprites for the timer and an
 * attack gauge. Update then turns each button's Release state into a flag that lasts one frame,
 * read through the Item, Option, Debug, Chat and Kunoichi properties. Callers push values in
 * through setRewardCount, setRareRewardCount, setMoneyCount and SetTimeCount, which write straight
 * into the widgets found in Awake, so those calls must come after Awake has run.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// UIステータスプレハブコントローラ
	/// </summary>
	public class cPrefabControllerFieldUIStatusMulti : aPrefabControllerFieldUIStatus
	{
		//=====================================================================
		// 定数
		//=====================================================================
		// チップサイズ
		private const float				ChipSize							= 20;		// チップサイズ
		/// <summary>
		/// Works out to 1/30, about 0.0333.
		/// </summary>
		private const float				LifeParticleAlphaSpeed				= 255 / 30.0f / 255.0f;

		//=====================================================================
		// メンバ変数
		//=====================================================================
		private cMbUIControlButton		m_OptionButton			= null;
		private bool					m_EnableButton			= true;
		private cMbUIControlButton		m_DebugButton			= null;

		private UILabel					m_MoneyCount			= null;
		private UILabel					m_RewardCount			= null;
		private UILabel					m_RareRewardCount		= null;

		private UISprite				m_TimeCountMinutesHigh	= null;
		private UISprite				m_TimeCountMinutesLow	= null;
		private UISprite				m_TimeCountSecondsHigh	= null;
		private UISprite				m_TimeCountSecondsLow	= null;

		private cMbUIParallelogramSprite	m_Gauge					= null;
		/// <summary>
		/// The four Release flags are rebuilt from scratch on each Update, so any one of them is
		/// true for at most one frame after its button reports Release.
		/// </summary>
		private bool					m_ItemRelease			= false;
		private bool					m_OptionRelease			= false;
		private bool					m_ChatRelease			= false;
		private bool					m_DebugRelease			= false;
		/// <summary>
		/// Holds the last value passed to SetTimeCount; it starts at 0, so a first call with 0
		/// leaves the digit sprites as they were authored in the prefab.
		/// </summary>
		private int						m_TimeValue				= 0;

		//=====================================================================
		// メンバ関数
		//=====================================================================
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerFieldUIStatusMulti(aSceneController parentScene) : base(parentScene)
		{}
		
		/// <summary>
		/// 参照：アイテムボタン
		/// </summary>
		public override bool Item{get{return m_ItemRelease;}}

		/// <summary>
		/// 参照：オプションボタン
		/// </summary>
		public override bool Option{get{return m_OptionRelease;}}
		
		/// <summary>
		/// 参照：風魔ボタン
		/// </summary>
		public override bool Kunoichi{get{return false;}}
		
		/// <summary>
		/// 参照：デバッグボタン
		/// </summary>
		public override bool Debug{get{return m_DebugRelease;}}

		/// <summary>
		/// 参照：チャットボタン
		/// </summary>
		public override bool Chat{get{return m_ChatRelease;}}

		/// <summary>
		/// プロパティ：ボタンセンシティブ
		/// </summary>
		public override bool	EnableButton{ get{ return m_EnableButton;} set{ 
				m_EnableButton = value;
				if( m_EnableButton )
				{
				}
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			// インデクサーの取得
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			// オプションボタン
			GameObject buttonO = indexer.getGameObject("Option");
			m_OptionButton = CSTransform.GetSafeComponent<cMbUIControlButton>(buttonO);
			// debugボタン
			GameObject buttonD = indexer.getGameObject("Debug");
			m_DebugButton = CSTransform.GetSafeComponent<cMbUIControlButton>(buttonD);
			// 所持小判数
			GameObject moneyCount = indexer.getGameObject("Money/Count");
			m_MoneyCount = moneyCount.GetComponent<UILabel>();
			// 宝箱カウントの取得
			GameObject rewardCount = indexer.getGameObject("Reward1/Count");
			m_RewardCount = rewardCount.GetComponent<UILabel>();
			// 宝箱カウントの取得
			GameObject rewardRareCount = indexer.getGameObject("Reward2/Count");
			m_RareRewardCount = rewardRareCount.GetComponent<UILabel>();
			// 残り時間表示の取得
			GameObject timeCountMH = indexer.getGameObject("TimeCount/Minutes/High");
			m_TimeCountMinutesHigh = timeCountMH.GetComponent<UISprite>();
			// 残り時間表示の取得
			GameObject timeCountML = indexer.getGameObject("TimeCount/Minutes/Low");
			m_TimeCountMinutesLow = timeCountML.GetComponent<UISprite>();
			// 残り時間表示の取得
			GameObject timeCountSH = indexer.getGameObject("TimeCount/Seconds/High");
			m_TimeCountSecondsHigh = timeCountSH.GetComponent<UISprite>();
			// 残り時間表示の取得
			GameObject timeCountSL = indexer.getGameObject("TimeCount/Seconds/Low");
			m_TimeCountSecondsLow = timeCountSL.GetComponent<UISprite>();
			// ゲージ
			GameObject gauge = indexer.getGameObject("Gauge");
			m_Gauge = gauge.GetComponent<cMbUIParallelogramSprite>();
			// ゲージ表示
			float rong = GameManager.ParamManager.Player.AllAttackCount / 8f;
			m_Gauge.power = rong < 1f ? rong : 1f;

			// 初期化完了
			ShowInit();
		}
		
		/// <summary>
		/// 初期化後の開始
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// 初期化待機
			if(!IsInitialize) return;
			
			// フェード中の場合は更新を行わない
			if(IsPlaying) return;

			// Cleared before the checks so that a flag set on the previous frame does not persist.
			m_ItemRelease = m_OptionRelease = m_ChatRelease = m_DebugRelease = false;

			// 選択項目
			if (m_OptionButton.State == eBtnState.Release) {
				m_OptionRelease = true;
			}
			// 選択項目
			else if (m_DebugButton.State == eBtnState.Release) {
				// Because of the else-if, Option wins when both buttons release on the same frame,
				// and Debug is reported only when Option is not.
				m_DebugRelease = true;
			}
		}

		/// <summary>
		/// 宝箱数の表示
		/// </summary>
		/// <param name="count">宝箱数</param>
		public override void setRewardCount(int count) {
			// The number is written as given, with no clamping or padding.
			m_RewardCount.text = count.ToString();
		}

		/// <summary>
		/// レア宝箱数の表示
		/// </summary>
		/// <param name="count">宝箱数</param>
		public override void setRareRewardCount(int count) {
			m_RareRewardCount.text = count.ToString();
		}
		/// <summary>
		/// 所持小判数の表示
		/// </summary>
		/// <param name="count">所持小判数</param>
		public override void setMoneyCount(int count) {
			m_MoneyCount.text = count.ToString();
		}

		/// <summary>
		/// 残り時間の表示設定
		/// </summary>
		/// <param name="flag">残り時間の表示設定</param>
		public override void DisplayTimeCount(bool flag) {
		}
		
		/// <summary>
		/// 残り時間の設定
		/// </summary>
		/// <param name="sec">残り時間</param>
		public override void SetTimeCount(int sec) {
			// Skips the sprite updates when the value has not changed since the last call.
			if (m_TimeValue != sec) {
				m_TimeValue = sec;
				// Splits the seconds into minutes and the remaining seconds: 754 gives m = 12 and
				// sec = 34, so the sprites become no_mp_1, no_mp_2, no_mp_3 and no_mp_4.
				int m = sec / 60;
				sec %= 60;

				// For 100 minutes or more, h reaches 10 or higher and becomes a multi-digit sprite
				// name.
				int h = m / 10;
				int l = m % 10;
				m_TimeCountMinutesHigh.spriteName = string.Format("no_mp_{0:0}", h);
				m_TimeCountMinutesLow.spriteName = string.Format("no_mp_{0:0}", l);

				h = sec / 10;
				l = sec % 10;
				m_TimeCountSecondsHigh.spriteName = string.Format("no_mp_{0:0}", h);
				m_TimeCountSecondsLow.spriteName = string.Format("no_mp_{0:0}", l);
			}
		}
	}
}
