/*
 * In-quest menu that shows the quest title, reward thumbnails, sound settings, and close and
 * retire buttons, with a retire confirmation dialog. Create instantiates the prefab, loads the
 * settings, and runs sound loading together with reward prefab creation (skipped in tower mode) as
 * pooled coroutines. Execute is the modal loop: it shows the menu and reacts each frame to the
 * button flags that Update sampled. It ends on close, back filter, back button, an encounter or a
 * confirmed retire, then saves settings, releases sounds, hides and finishes the thumbnails.
 * Retire then reports whether the player confirmed.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using Samurai.UI;
using Samurai.Sound;
using Samurai.App.UICommon;
using Samurai.App.Field;

//========================================
// カスタム
//----------------------------------------
// UI： クエストメニュー
//========================================
namespace Samurai.App.Common
{
	/// <summary>
	/// クエストメニュー
	/// </summary>
	public class cPrefabControllerCommonUIQuestMenu : aPrefabController
	{
		//------------------------------
		// 固定
		//------------------------------
		private const int RESOLUTION = 10;
		private const float PLAY_SE_WAIT_SEC = 0.5f;

		//----------------------------------
		// private変数
		//----------------------------------
		bool m_PressRetire;
		bool m_PressClose;
		bool m_PressBackFilter;
		/// <summary>
		/// Set inside Execute: true only after Yes in the retire dialog, and cleared when an
		/// encounter interrupts the dialog.
		/// </summary>
		bool m_Retire = false;  // リタイアか？
		
		bool m_SaveFlag = false; // Samuraiステ情報を保存するか

		cMbUIControlIndexer			m_Indexer;
		cMbUIControlButton			m_ButtonRetire;
		cMbUIControlButton			m_ButtonClose;
		cMbUIControlButton 			m_ButtonBackFilter;
		UIScrollView				m_ScrollView;
		cMbUICommonSettings			m_mbSettings;
		cMbUICommonQuestMenuReward	m_mbReward;
		/// <summary>
		/// Created the first time retire is pressed, reused for later presses, and destroyed in
		/// OnDestroy.
		/// </summary>
		cPrefabControllerFieldUIRetreat	m_Dialog;			// リタイヤ確認ダイアログ

		private float m_SeWaitSec;
		private bool m_VoicePlayFlag;

		private bool m_isTower;
		private string m_StringQuestIndex = string.Empty;
		private string m_StringQuestName = string.Empty;
		private UILabel	m_LabelQuestIndex;
		private UILabel	m_LabelQuestName;

		//----------------------------------
		// コンストラクタ
		//----------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerCommonUIQuestMenu( aSceneController parentScene ) : base( parentScene )
		{
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerCommonUIQuestMenu( aSceneController parentScene, bool isTower ) : base( parentScene )
		{
			// Tower mode takes its title from the floor, leaves the quest index blank and skips
			// creating the reward prefabs.
			m_isTower = isTower;
		}

		//--------------------------------
		// 色
		//--------------------------------
		private Color MuteColor
		{
			get{ return Color.red; }
		}

		private Color NoMuteColor
		{
			get{ return Color.white; }
		}

		//----------------------------------
		// 設定
		//----------------------------------
		/// <summary>
		/// リタイヤしたか？
		/// </summary>
		public bool Retire
		{
			get{ return m_Retire; }
		}

		/// <summary>
		/// 初期処理
		/// </summary>
		public override void Awake()
		{
			m_childHideOff = true;

			// サムネイルを表示するために必要な情報の一部を取得
			m_Indexer =  Object.GetComponent<cMbUIControlIndexer>();
			m_mbReward = m_Indexer.getComponent<cMbUICommonQuestMenuReward>( "mbReward" );
			m_mbSettings = m_Indexer.getComponent<cMbUICommonSettings>( "mbSettings" );

			//----------------------------------
			// ボタン
			//----------------------------------
			m_ButtonRetire		= m_Indexer.getComponent<cMbUIControlButton>( "button_retire" );
			m_ButtonClose		= m_Indexer.getComponent<cMbUIControlButton>( "button_close" );
			m_ButtonBackFilter	= m_Indexer.getComponent<cMbUIControlButton>( "BackFilter" );
			m_ScrollView		= m_Indexer.getComponent<UIScrollView>( "ScrollView" );

			if(m_isTower){
				m_StringQuestIndex = "";
				// The title is formatted from the floor the player can enter in the tower.
				m_StringQuestName = string.Format( Text.Get("TowerMainFloorDetail"),ParamManager.Tower.EnterableFloor );
			}else{
				cFieldData fieldData = ParamManager.FieldData;
				// Without field data or a quest table entry, both labels stay empty strings.
				if( fieldData != null )
				{
					int qid = fieldData.ID;
					cQuestInfomation info = ParamManager.QuestTable.get( qid );

					if( info != null ){
						m_StringQuestIndex = info.PartTitle;
						m_StringQuestName = string.Format( Text.Get("FieldMenuStageNameFormat"),info.Title );
					}
				}
			}
			m_LabelQuestIndex = m_Indexer.getComponent<UILabel>( "text_quest_index" );
			m_LabelQuestName = m_Indexer.getComponent<UILabel>( "text_quest_name" );
			m_LabelQuestIndex.text = m_StringQuestIndex;
			m_LabelQuestName.text = m_StringQuestName;

			// チュートリアルではクエスト放棄ボタンは押せなくする
			if( ParamManager.TutorialTable.IsPlayingFirstTutorial ) {
				m_ButtonRetire.Mode = eBtnInputMode.Disable;
			}

			// Returns the list to its start position and clamps it to its bounds each time the
			// menu is built.
			m_ScrollView.ResetPosition();
			m_ScrollView.UpdateScrollbars(true);
			m_ScrollView.RestrictWithinBounds(true,false);

			ShowInit();
		}

		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator Create()
		{
			// プレハブを生成してシーンにアタッチ
			cResourceManager resMan = ParentScene.ResourceManager;
			cAssetBundle ab = resMan.Load( "UI/Common/UIQuestMenu", false );
			while( ab.IsLoading ) { yield return null; }
			resMan.InstantiatePrefabUI( ab.Object, this , eLayer.UI, string.Empty );
			ab.Unload( false );


			// パラメータロード
			m_mbSettings.LoadParam();

			//共通部品コルーチン初期化
			System.Collections.ArrayList coroutineList = new System.Collections.ArrayList();
			// The coroutines are pooled in a list and advanced together by cCoroutine.Run until it
			// returns false.
			cCoroutine.Pool(m_mbSettings.LoadSound(),coroutineList,false);
			if(!m_isTower){
				cCoroutine.Pool(m_mbReward.CreatePrefabs( this, eLayer.UI ),coroutineList,false);
			}
			while(cCoroutine.Run(coroutineList,50)){
				yield return null;
			}

			// Waits for the reward component to finish initializing before Create ends.
			while(m_mbReward != null && !m_mbReward.IsInitialize){ yield return null; }
		}
		
		/// <summary>
		/// 描画前処理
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
			if( !IsInitialize ){ return; }
			if( IsPlaying ){ return; }

			// Release means a completed tap; the flags are resampled on every frame once the menu
			// is idle.
			m_PressClose		= (m_ButtonClose.State == eBtnState.Release);
			m_PressRetire		= (m_ButtonRetire.State == eBtnState.Release);
			m_PressBackFilter	= (m_ButtonBackFilter.State == eBtnState.Release);
		}

		/// <summary>
		/// クエストメニューを開く
		/// </summary>
		/// <param name="FieldController">フィールドコントローラ</param>
		/// <returns></returns>
		public IEnumerator Execute( aFieldController FieldController=null )
		{
			// チュートリアル中はクエスト放棄押せなくする
			if( GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial )
			{
				m_ButtonRetire.button.isEnabled = false;
			}

			// Thumb初期化
			cGameManager.StartCoroutine( m_mbReward.StartThumbManager() );

			this.Show(0.0f);
			SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );
			
			while(true) {
				// 毎フレーム停止
				yield return null;

				// If the menu object is destroyed, the coroutine ends at once without saving
				// settings or releasing sounds.
				if(!Object){ yield break; }

				// エンカウントが起きたら次に行く
				if( FieldController!=null && FieldController.checkEncount() )
				{
					break;
				}

				// 詳細を表示する持ち物が押されているか？
				// 同時にメニューのボタンも押されていたらダメですよー
				// 所持アイテムのダイアログやｈサムネイルタップと同時押しの際にダイアログが重なって表示される問題を回避するための対策
				if( m_mbReward.PressThumb >= 0 )
				{
					cPrefabControllerCommonItemThumb thumb = m_mbReward.Thumb[m_mbReward.PressThumb];
					// The popup is awaited to the end, and the loop then restarts without checking
					// buttons on that frame.
					yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup( thumb, eLayer.UI_Over, false );
					continue;
				}

				// サウンドのチェック
				if( m_mbSettings.CheckInputAndUpdate() ){ continue; }

				// Close, back filter and the back button all leave the menu the same way, with
				// m_Retire still false.
				if(m_PressClose || m_PressBackFilter || this.BackButton ) {
					break;
				} else if( m_PressRetire ) {
					// リタイヤボタンが押されたんだったら

					if(m_Dialog == null){
						m_Dialog = new cPrefabControllerFieldUIRetreat(ParentScene);
						yield return m_Dialog.Create(eLayer.UI,m_isTower);
						m_Dialog.setRootObject(Object);
						while(!m_Dialog.IsInitialize){ yield return null; }
					}

					m_Dialog.Show(0.0f);
					cGameManager.StartCoroutine( m_Dialog.StartThumbManager() );
					SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );
					// Dialog loop: No or an encounter returns to the menu loop with m_Retire
					// false, while Yes also breaks the outer loop below.
					while(true){
						yield return null;

						// On destruction the dialog's thumbnails are still finished before the
						// coroutine ends.
						if(!Object){ yield return m_Dialog.FinishThumbManager(); yield break; }

						// 詳細を表示する持ち物が押されているか？
						// 同時にメニューのボタンも押されていたらダメですよー
						// 所持アイテムのダイアログやｈサムネイルタップと同時押しの際にダイアログが重なって表示される問題を回避するための対策
						if( m_Dialog.Reward.PressThumb >= 0 )
						{
							cPrefabControllerCommonItemThumb thumb = m_Dialog.Reward.Thumb[m_Dialog.Reward.PressThumb];
							yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup( thumb, eLayer.UI_Over, false );
							continue;
						}

						// エンカウントが起きたら抜ける
						if( FieldController!=null && FieldController.checkEncount() )
						{
							m_Retire = false;
							break;
						}

						//ダイアログ内ボタンチェック
						if( m_Dialog.YesPress ) {
							m_Retire = true;
							break;
						}
						if( m_Dialog.NoPress ) {
							SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
							break;
						}
					}

					// Every way out of the dialog loop hides the dialog and finishes its
					// thumbnails.
					m_Dialog.Hide(0.0f);

					yield return m_Dialog.FinishThumbManager();

					if( m_Retire )
					{
						break;
					}
				}
			
			}


			// パラメータ保存
			m_mbSettings.SaveParam();

			// 音源解放(これが無いと、ボイス番号ごとにロードしてメモリが無くなる)
			m_mbSettings.ReleaseSound();
			
			this.Hide(0.0f);
			// The cancel sound plays unless the menu closed through the dialog's Yes.
			if( m_Dialog==null || !m_Dialog.YesPress )
			{
				SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
			}


			// Waits for the hide animation before the reward thumbnails are released.
			while(this.IsPlaying){
				yield return null;
				
				if(!Object){ yield break; }
			}

			// サムネイル解放
			yield return m_mbReward.FinishThumbManager();
		}

		/// <summary>
		/// 破壊
		/// </summary>
		public override void OnDestroy()
		{
			if( m_Dialog != null ){
				// Destroys the lazily created dialog together with the menu.
				m_Dialog.Destroy(true);
			}
		}
	}	
}
