/*
 * Shows the kunoichi detail top screen, with its spa board and a spa timer. Create loads and
 * instantiates the prefab, and Awake looks up the indexer, the spa button and the board sprites.
 * Setup needs those sprites, so it must follow Awake; it picks the board sprite and the stick
 * colour from the kunoichi's spa. After initialisation and outside fades, each Update sets a
 * PressSpa flag that lasts one frame and rewrites the Time label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;


namespace Samurai.App.Home
{
	/// <summary>
	/// 風魔の情報表示トップ画面
	/// </summary>
	public class cPrefabControllerHomeUIKunoichiDetailTop : aPrefabController
	{
		//=====================================================================
		// メンバ変数
		//=====================================================================
		cMbUIControlIndexer								m_Indexer		= null;
		cMbUIControlButton								m_SpaButton		= null;
		/// <summary>
		/// True only on the frame the spa button reports Release, because Update clears it first on
		/// every frame.
		/// </summary>
		bool											m_SpaPress		= false;
		
		UISprite										m_Board			= null;
		UISprite										m_Stick			= null;

		cKunoichi										m_Kunoichi		= null;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Setup(cKunoichi kunoichi)
		{
			m_Kunoichi = kunoichi;

			// Spa No1 gets the board2 sprite and a dark stick colour; every other spa value falls
			// through to board3.
			if ( m_Kunoichi.Spa == eSpa.No1 ) {
				m_Board.spriteName = "kd_spa_board2_l";
				// The components are divided by 256 rather than 255, so for example 165 gives
				// about 0.645.
				m_Stick.color = new Color(33 / 256.0f, 0 / 256.0f, 17 / 256.0f);
			}
			else {
				m_Board.spriteName = "kd_spa_board3_l";
				m_Stick.color = new Color(165 / 256.0f, 117 / 256.0f, 29 / 256.0f);
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerHomeUIKunoichiDetailTop(aSceneController parentScene) : base(parentScene)
		{}


		/// <summary>
		/// 参照：お風呂BT
		/// </summary>
		public bool PressSpa { get { return m_SpaPress; } }


		/// <summary>
		/// スパ時間の更新
		/// </summary>
		private void UpdateSpaTime()
		{
			// Before Setup has supplied a kunoichi, the Time label is left untouched.
			if ( m_Kunoichi == null ) {
				return;
			}

			cTime now = new cTime();


			// A negative compare result selects the difference branch; zero or a positive result
			// shows all zeros.
			if ( m_Kunoichi.SpaTime.compare( now ) < 0 ) {
				// スパタイム経過をしているので、時間表示する
				TimeSpan diff = m_Kunoichi.SpaTime.diff( now );
				
				// The label is looked up through the indexer on every call rather than being
				// cached.
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Time", delegate ( UILabel text ) {
					// TotalHours is cast so that hours keep counting past a day, while Minutes and
					// Seconds are remainders: a difference of 1 day, 2 hours, 5 minutes and 3
					// seconds shows 26, 5 and 3.
					text.text = string.Format(Text.Get("KunoichiDetailSpaTime"), (int)diff.TotalHours, diff.Minutes, diff.Seconds);			
				});
			}
			else {
				// 0表示
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Time", delegate ( UILabel text ) {
					text.text = string.Format(Text.Get("KunoichiDetailSpaTime"), 0, 0, 0);			
				});
			}			
		}

		
		/// <summary>
		/// 生成処理
		/// </summary>
		public IEnumerator Create()
		{
			// リソースマネージャーの取得
			cResourceManager resourceManager = ParentScene.ResourceManager;
			// アセットの取得
			cAssetBundle assetB = resourceManager.Load("UI/Home/UIKunoichiDetailTop", false);
			// 読み込み完了まで待機
			while(assetB.IsLoading) yield return null;
			// プレハブの生成
			resourceManager.InstantiatePrefabUI(assetB.Object, this, eLayer.UI_Over);
			// リソースの解放
			assetB.Unload();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			// インデクサーの取得
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_SpaButton		= m_Indexer.getUIController<cMbUIControlButton>("SpaButton");
			
			m_Board          = m_Indexer.getComponent<UISprite>("Board");
			m_Stick          = m_Indexer.getComponent<UISprite>("Stick");


			// 初期化完了
			ShowInit();
		}
		
		/// <summary>
		/// 初期化後の開始
		/// </summary>
		public override void Start()
		{
			// 表示を待たせていたのに解除する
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

			m_SpaPress = false;
			
			if(m_SpaButton.State == eBtnState.Release) {
				m_SpaPress = true;
			}
			
			// Runs on every frame after the button check, reading the current time and rebuilding
			// the label text each time.
			UpdateSpaTime();
			
			return;
		}
	}
}
