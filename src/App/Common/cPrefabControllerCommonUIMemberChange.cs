/*
 * Provides deck member swapping: a button controller that opens a dialog, and the dialog itself,
 * which shows one icon per deck slot. In the dialog the player swaps two slots by tapping them,
 * holds an icon to open a samurai detail popup, or taps a command to show a skill tooltip.
 * Change() creates the dialog, then each frame asks it, in a fixed priority, whether a swap,
 * detail, tooltip, cancel or OK happened, and runs the matching coroutine; the dialog's Update()
 * sets the OK and cancel flags that Change() reads. On OK with a changed order, the new slot array
 * is kept in SamuraiResult, the dialog is destroyed, and an optional notice plays before the
 * callback gets the result.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Battle;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIMemberChange : aPrefabController
	{
		//--------------------------------------------------------------
		//メンバー
		//--------------------------------------------------------------
		private cPrefabControllerCommonUIMemberChangeDialog m_Dialog;
		private cMbUIControlButton m_Button;
		private cMbUIControlButton m_SkipButton;
		private UIPlayTween m_PlayTween;
		private GameObject m_Notice;

		//--------------------------------------------------------------
		//プロパティ
		//--------------------------------------------------------------
		bool m_Press;
		public bool Press { get { return m_Press; } }

		/// <summary>
		/// Seconds left before the change notice hides itself; zero means no notice is counting
		/// down.
		/// </summary>
		float m_PlayTweenTime;

		//--------------------------------------------------------------
		//入替えた後のデッキ
		//--------------------------------------------------------------
		private cSamurai[] m_SamuraiResult = null;
		/// <summary>
		/// Stays null unless the last Change() ended with OK and a changed order; Change() clears
		/// it at its start.
		/// </summary>
		public cSamurai[] SamuraiResult { get{ return m_SamuraiResult; } }

		//--------------------------------------------------------------
		//メソッド
		//--------------------------------------------------------------
		public cPrefabControllerCommonUIMemberChange( aSceneController parentScene ) : base( parentScene )
		{
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent< cMbUIControlIndexer >();
			m_Button = indexer.getGameObject( "Button" ).GetComponent< cMbUIControlButton >();
			m_SkipButton = indexer.getGameObject( "NoticeSkip" ).GetComponent< cMbUIControlButton >();
			m_Notice = indexer.getGameObject( "Notice" );
			m_PlayTween = m_Notice.GetComponent< UIPlayTween >();
			CSTransform.SetSafeActive( m_Notice, false );

			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			//初期化が終わってなかったら何もしない
			if( !IsInitialize ){ return; }

			//演出再生中は何もしない
			if( IsPlaying )
			{
				return;
			}
			
			// Recomputed every processed frame, so Press holds only for the frame the button is
			// released.
			m_Press = ( m_Button.State == eBtnState.Release );

			//通知が表示されているならスキップチェック
			if ( m_PlayTweenTime > 0 )
			{
                // The skip button or the two-second timer set by PlayNotice() hides the notice;
                // Change() can wait on the notice's active state.
                bool skip = ( m_SkipButton.State == eBtnState.Release );

				m_PlayTweenTime -= Time.deltaTime;
                if (skip || m_PlayTweenTime <= 0)
				{
					CSTransform.SetSafeActive( m_Notice, false );
					m_PlayTweenTime = 0;
				}
			}
		}

        /// <summary>
        /// 変更を通知する
        /// </summary>
        void PlayNotice()
        {
            CSTransform.SetSafeActive(m_Notice, true);

            m_PlayTween.Play(true);
            // Counted down in Update(), which skips the countdown while IsPlaying is true.
            m_PlayTweenTime = 2.0f;
        }

		public override void OnDestroy()
		{
			// Also destroys a dialog still open when this controller goes away.
			DestroyDialog();

			base.OnDestroy();
		}

		private void DestroyDialog()
		{
			if( m_Dialog != null )
			{
				m_Dialog.Destroy( true );
				m_Dialog = null;
			}
		}

		/// <summary>
		/// 変更演出
		/// </summary>
		/// <param name="changeCallback">結果のコールバック関数</param>
		/// <param name="waitnotice">変更通知を閉じるまで待つか。デフォルト待つ</param>
		public IEnumerator Change(System.Action<bool> changeCallback, bool notice=true, bool waitnotice=true)
		{
			//入替えが無ければ推移しない等
			bool result = false;

			m_SamuraiResult = null;

			// The dialog is destroyed at the end of every Change(), so each call builds a fresh
			// one, with the loading indicator shown meanwhile.
			if ( m_Dialog == null )
			{
				GenericUI.ShowLoading(true);

				m_Dialog = new cPrefabControllerCommonUIMemberChangeDialog( ParentScene );
				yield return m_Dialog.Create();

				while (!m_Dialog.IsInitialize)
				{
					yield return null;
				}

				GenericUI.ShowLoading(false);
			}

			SoundManager.PlaySE( "se009", false );

			//決定ボタンを状態リセット
			m_Dialog.ResetButton();
			
			m_Dialog.Show(0.0f);
			// One check per frame, in priority order: swap, detail, command tooltip, cancel, OK;
			// only the first match is handled in that frame.
			while ( true )
			{
				yield return null;

				//入替え
				if ( m_Dialog.CheckExchange() == true )
				{
					yield return m_Dialog.Exchange();

					//決定ボタンを現在のリザルトに合わせて更新
					m_Dialog.ResetButton();
				}
				//詳細表示
				else if ( m_Dialog.CheckDetail() == true )
				{
					yield return m_Dialog.ExecuteDetail();
				}
				//コマンドツールチップの表示
				else if ( m_Dialog.CheckCommandDetail() == true )
				{
					yield return m_Dialog.OpenCommandDetail();
				}
				//キャンセル
				else if ( m_Dialog.PressCancel == true )
				{
					result = false;
					break;
				}
				//決定
				else if ( m_Dialog.PressOK == true )
				{
					// Result is true only when at least one slot differs from the current deck; OK
					// with an unchanged order returns false and leaves SamuraiResult null.
					result = m_Dialog.Result;
					if ( result == true )
					{
						m_SamuraiResult = m_Dialog.SamuraiResult;
					}
					break;
				}
			}

			SoundManager.PlaySE( "se003", false );

			// The tooltip is closed silently before hiding so it does not stay on screen after the
			// dialog.
			m_Dialog.CloseCommandDetail( false );
			m_Dialog.Hide(0.0f);
			while ( m_Dialog.IsPlaying == true )
			{
				yield return null;
			}

			DestroyDialog();

			// The notice plays only for a real change, and only when notice is requested.
			if (notice && result)
			{
				PlayNotice();

				//tweenが終わるまで待つのと勝手に閉じて完了のコールバック
				if (waitnotice)
				{
	                // Remembers whether the swap button was usable so it is restored, not forced
	                // on, after the notice.
	                bool button_enable = (m_Button.Mode != eBtnInputMode.Disable);
	                Enable(false);
					while (m_Notice.activeSelf)
					{
						yield return null;
					}
	                Enable(button_enable);
				}
			}


			// Runs after the dialog is gone and, when waitnotice is true, after the notice has
			// closed.
			changeCallback(result);
		}

		/// <summary>
		/// プレハブから生成
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Common/UIMemberChange", false );
			while( ab.IsLoading )
			{
				yield return null;
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, "" );
			ab.Unload( false );
		}

		/// <summary>
		/// 入替えボタンの有効/無効
		/// </summary>
		public void Enable( bool flag )
		{
			m_Button.Mode = ( flag ) ? eBtnInputMode.Enable : eBtnInputMode.Disable;
		}
	}



	/// <summary>
	/// Dialog whose m_Member array holds one icon per deck slot in slot order; swaps reorder this
	/// array, and Result and SamuraiResult read it back.
	/// </summary>
	public class cPrefabControllerCommonUIMemberChangeDialog : aPrefabController
	{
		//--------------------------------------------------------------
		//メンバー
		//--------------------------------------------------------------
		private cPrefabControllerCommonUIMemberChangeOne[] m_Member;
		private cMbUIControlButton m_ButtonOK;
		private cMbUIControlButton m_ButtonCancel;
		private cMbUIControlButton m_ButtonCommandClose;
		private GameObject m_Members;
		private GameObject[] m_MemberRoot;
		/// <summary>
		/// Set by Update() each frame from button releases and read by Change().
		/// </summary>
		private bool m_PressOK;
		private bool m_PressCancel;
		/// <summary>
		/// True from the moment a second slot is chosen until Exchange() finishes; it blocks
		/// Update() and every Check method meanwhile.
		/// </summary>
		private bool m_Moving;
		/// <summary>
		/// Slot indexes of the first and second tapped icons, -1 when none is chosen.
		/// </summary>
		private int m_Before;
		private int m_After;
		private cPrefabControllerCommonUIMemberChangeOne m_MemberDetail;//手持ちアイコンの同じアイコン長押しでプレハブ落ちてくるバグ直
		/// <summary>
		/// Command index of the open tooltip, -1 when none; CloseCommandDetail() resets it.
		/// </summary>
		private int m_CommandIndex;
		private cPrefabControllerCommonUICommandSkillPopUp m_UICommandSkillPopUp;

		//--------------------------------------------------------------
		//リザルトデータ(外部参照用)
		//--------------------------------------------------------------
		public bool PressOK { get { return m_PressOK; } }
		public bool PressCancel { get { return m_PressCancel; } }
		public bool Result
		{
			get
			{
				cDeck deck = ParamManager.Player.Deck;
				// Compares each slot by reference with the deck; any differing slot makes the
				// result true.
				for ( int i=0; i<cDeck.SamuraiMax; i++ )
				{
					if ( deck.getSamurai(i) != m_Member[i].Samurai )
					{
						return true;
					}
				}
				return false;
			}
		}

		//コマンド詳細時、コマンドアイコンの右or左に表示させるオフセット
		protected static readonly Vector2 CommandOffset1 = new Vector2(200,140);
		protected static readonly Vector2 CommandOffset2 = new Vector2(-200,140);


		//--------------------------------------------------------------
		//メソッド
		//--------------------------------------------------------------
		public cPrefabControllerCommonUIMemberChangeDialog( aSceneController parentScene ) : base( parentScene )
		{
			// -1 marks no selection and no open command.
			m_Before = m_After = m_CommandIndex = -1;
			m_MemberDetail = null;
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent< cMbUIControlIndexer >();
			m_ButtonOK = indexer.getGameObject( "OK" ).GetComponent< cMbUIControlButton >();
			m_ButtonCancel = indexer.getGameObject( "Cancel" ).GetComponent< cMbUIControlButton >();
			m_ButtonCommandClose = indexer.getGameObject( "CommandClose" ).GetComponent< cMbUIControlButton >();
			m_MemberRoot = new GameObject[ cDeck.SamuraiMax ];
			for ( int i=0; i<cDeck.SamuraiMax; i++ )
			{
				m_MemberRoot[i] = indexer.getGameObject( "Member" + (i+1).ToString() );
			}
			m_Members = indexer.getGameObject( "Members" );
			// The tooltip's close button is shown only while the tooltip is visible.
			CSTransform.SetSafeActive( m_ButtonCommandClose.gameObject, false );

			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			//初期化が終わってなかったら何もしない
			if( !IsInitialize ){ return; }

			//演出再生中は何もしない
			if( IsPlaying || m_Moving )
			{
				return;
			}
			
			//入替え実行可能状態かどうか
			m_PressOK = ( m_ButtonOK.State == eBtnState.Release );

			//ダイアログを閉じるボタンが押されてるかどうか
			m_PressCancel = ( m_ButtonCancel.State == eBtnState.Release || BackButton == true );

			//もし閉じるor決定がが押されているなら入替え入力を拒否する
			if ( m_PressOK == true || m_PressCancel == true  )
			{
				// Drops a half-made selection when OK or cancel is pressed.
				m_Before = m_After = -1;
			}

			if ( m_UICommandSkillPopUp != null )
			{
				// The close button hides the tooltip silently; cancelling from the popup itself
				// plays the close sound.
				if ( m_ButtonCommandClose.State == eBtnState.Release )
				{
					CloseCommandDetail( false );
				}
				else if ( m_UICommandSkillPopUp.Cancel == true )
				{
					CloseCommandDetail( true );
				}
			}
		}

		/// <summary>
		/// 詳細が押されているかどうか
		/// </summary>
		public bool CheckDetail()
		{
			if ( m_Moving == true ) return false;

			for ( int i=0; i<cDeck.SamuraiMax; i++ )
			{
				// The first held icon in slot order wins and is remembered for ExecuteDetail().
				if ( m_Member[i].Hold == true )
				{
					m_MemberDetail = m_Member[i];
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// コマンド詳細が押されているかどうか
		/// </summary>
		public bool CheckCommandDetail()
		{
			if (m_Moving == true) return false;

			for (int i = 0; i < cDeck.SamuraiMax ; i++)
			{
				// The first icon reporting a tapped command is used. Tapping the same command of
				// the same icon again while the popup exists closes it, and since closing resets
				// m_CommandIndex to -1, a third tap opens it again.
				if (m_Member[i].CommandIndex>= 0)
				{
					//現在開いている先と同じアイコンが押されていたら閉じる
					//現在開いていないアイコンが押されたら切替→開く
					cPrefabControllerCommonUIMemberChangeOne bef = m_MemberDetail;
					int btefind = m_CommandIndex;
					m_MemberDetail = m_Member[i];
					m_CommandIndex = m_Member[i].CommandIndex;

					//前回と現在の判定が武将、同一項目判定ならコマンドポップを閉じて戻る
					if (m_UICommandSkillPopUp != null &&
						m_MemberDetail == bef && m_CommandIndex == btefind)
					{
						CloseCommandDetail(true);
						return false;
					}

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 入替えボタンが押されているかどうか
		/// </summary>
		public bool CheckExchange()
		{
			if ( m_Moving == true ) return false;

			for ( int i=0; i<cDeck.SamuraiMax; i++ )
			{
				// Only the first pressed icon in slot order is handled per call. The first tap
				// selects, tapping the same icon cancels, and tapping another records the target
				// and starts the move. Example: tapping slot 1 then slot 4 gives m_Before 1 and
				// m_After 4, and returns true.
				if ( m_Member[i].Press == true )
				{
					//最初に入替え選択
					if ( m_Before < 0 )
					{
						m_Before = i;
						m_Member[i].Select( true );
						//コマンドツールチップが出ていたら消す
						CloseCommandDetail( false );
						break;
					}
					//同じものを選んだら撤回
					else if ( m_Before == i )
					{
						m_Member[i].Select( false );
						m_Before = m_After = -1;
						//コマンドツールチップが出ていたら閉じる
						CloseCommandDetail( false );
						break;
					}
					//入替え決定
					else
					{
						if ( m_After < 0 )
						{
							m_After = i;
							m_Moving = true;
							//コマンドツールチップが出ていたら閉じる
							CloseCommandDetail( false );

							//入替え実行
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 入替え演出
		/// </summary>
		public IEnumerator Exchange()
		{
			//コマンドツールチップが出ていたら閉じる
			CloseCommandDetail( false );

			if ( m_Before >= 0 && m_After >= 0 )
			{
				m_Member[m_Before].Select( false );

				// Targets are taken before the array swap, so each icon moves to the other's slot
				// position.
				m_Member[m_Before].MoveTarget = m_Member[m_After].Object.transform.position;
				m_Member[m_After].MoveTarget  = m_Member[m_Before].Object.transform.position;

				//入替えの総入れ替え
				cPrefabControllerCommonUIMemberChangeOne beforeMember = m_Member[m_Before];
				// Swapping the array entries makes slot order match the new screen order, which
				// Result and SamuraiResult rely on.
				m_Member[m_Before] = m_Member[m_After];
				m_Member[m_After]  = beforeMember;

				//演出
				m_Member[m_Before].MoveDepth( 1 );
				m_Member[m_After].MoveDepth( 2 );
				float t = 0.0f;
				// t rises each frame by a tenth of Time.deltaFrame and is clamped at 1; Move(t)
				// places each icon along its path.
				while ( t < 1.0f )
				{
					t += Time.deltaFrame / 10.0f;
					if ( t > 1.0f ) t = 1.0f;

					m_Member[m_Before].Move( t );
					m_Member[m_After].Move( t );

					yield return null;
				}
				m_Member[m_Before].MoveDepth( -1 );
				m_Member[m_After].MoveDepth( -2 );

				// An icon's sub flag follows its new slot: indexes at or past RegularMax are sub
				// slots.
				m_Member[m_Before].Sub = ( m_Before >= cDeck.RegularMax ) ? true : false;
				m_Member[m_After].Sub  = ( m_After  >= cDeck.RegularMax ) ? true : false;
			}

			// Clears the selection and the moving flag even when no swap happened, so input
			// resumes.
			m_Before = m_After = -1;
			m_Moving = false;
		}

		//--------------------------------------------------------------
		//入替えた後のデッキ
		//--------------------------------------------------------------
		public cSamurai[] SamuraiResult
		{
			get
			{
				// Returns a new array on each call, in the current swapped slot order.
				cSamurai[] sams = new cSamurai[ cDeck.SamuraiMax ];
				for ( int i=0; i<cDeck.SamuraiMax; i++ )
				{
					sams[i] = m_Member[i].Samurai;
				}
				return sams;
			}
		}

		/// <summary>
		/// プレハブから生成
		/// </summary>
		public IEnumerator Create()
		{
			cDeck deck = ParamManager.Player.Deck;
			m_Member = new cPrefabControllerCommonUIMemberChangeOne[ cDeck.SamuraiMax ];

			cResourceManager rm = ParentScene.ResourceManager;
			// Keeps the four prefab bundles bound until Binder.Release() at the end of creation.
			cAssetBundleBinder Binder = rm.LoadBinder( "UI/Common", new string[]{ 
				"UICommandSkillButton"
				, "UIHexIcon"
				, "UIMemberChangeOne"
				, "UIMemberChangeDialog",
            });
			while ( Binder.IsLoading )
			{
				yield return null;
			}

			//手持ちの武将で有効なコマンドを総数カウント
			int coms = 0;
			// Counts commands defined in slots 2 to 5 of each present samurai, so exactly that
			// many command buttons are created. Example: samurai with 3 and 2 defined slots give
			// coms = 5.
			for( int i=0; i<cDeck.SamuraiMax; i++ )
			{
				cSamurai sam = deck.getSamurai(i);
				if ( sam == null ) continue;

				for( int j=0; j<4; j++ )
				{
					eCommandAction id = sam.Data.getCommandAction( j+2 );//2枠目から
					if (id != eCommandAction.none)
					{
						++coms;
					}
				}
			}

			//コマンドアイコン
			cPrefabControllerCommonUICommandSkillButton[] command = new cPrefabControllerCommonUICommandSkillButton[coms];
			yield return cPrefabControllerCommonUICommandSkillButton.createArray( ParentScene, command, true, 0.5f, eLayer.UI );

			//アイコンプレハブ
			cAssetBundle ab = rm.Load( "UI/Common/UIMemberChangeOne" );
			while ( ab.IsLoading )
			{
				yield return null;
			}
			// One icon is created per slot, empty slots included.
			for ( int i=0; i<cDeck.SamuraiMax; i++ )
			{
				m_Member[i] = new cPrefabControllerCommonUIMemberChangeOne( ParentScene );
				rm.InstantiatePrefabUI( ab.Object, m_Member[i], eLayer.UI );
			}
			ab.Unload( false );

			//ダイアログプレハブ
			ab = rm.Load( "UI/Common/UIMemberChangeDialog" );
			while ( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );

			//サムライアトラス読み込み
			System.Collections.ArrayList CorList = new System.Collections.ArrayList();
			for ( int i=0; i<cDeck.SamuraiMax; i++ )
			{
				cSamurai sam = deck.getSamurai(i);
				if ( sam == null ) continue;
				cCoroutine.Pool( sam.loadThumbAtlas(false), CorList, false );
			}
			// Steps the pooled thumbnail atlas loads each frame until cCoroutine.Run reports none
			// left.
			while( cCoroutine.Run( CorList, 50 ) == true )
			{
				yield return null;
			}
			//初期配置設定
			int icom = 0;
			for ( int i=0; i<cDeck.SamuraiMax; i++ )
			{
				cSamurai sam = deck.getSamurai(i);
				m_Member[i].Object.transform.parent = m_Members.transform;
				m_Member[i].Object.transform.position = m_MemberRoot[i].transform.position;
				m_Member[i].Object.transform.localScale = Vector3.one;
				// Slots from RegularMax onward start as sub slots.
				m_Member[i].SetSamurai( sam, ( i >= cDeck.RegularMax ) ? true : false );

				if ( sam != null )
				{
					// The thumbnail atlas is released as soon as the icon is set up.
					sam.releaseThumbAtlas();

					//コマンド
					for( int j=0; j<4; j++ )
					{
						eCommandAction samuraiCommand = sam.getCommandAction( j+2, false );
						eCommandAction dataCommand = sam.Data.getCommandAction( j+2 );
						// Buttons are handed out in the same order and under the same condition as
						// the count above, so icom ends equal to coms. A defined slot whose
						// equipped command is none gets an empty button.
						if ( dataCommand != eCommandAction.none )
						{
							m_Member[i].SetCommand( j, command[icom] );
							if ( samuraiCommand == eCommandAction.none )
							{
								command[icom].SetCommandEmpty();
							}
							else
							{
								command[icom].SetCommandData( sam, ParamManager.getCommandActionData( samuraiCommand ), j );
							}
							icom++;
						}
					}
				}

				AddChildPrefabController( m_Member[i] );
			}


			Binder.Release();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public override void OnDestroy()
		{
			if ( m_UICommandSkillPopUp != null )
			{
				m_UICommandSkillPopUp.Destroy( true );
				m_UICommandSkillPopUp = null;
			}

			base.OnDestroy();
		}


		/// <summary>
		/// 詳細
		/// </summary>
		public IEnumerator ExecuteDetail()
		{
			//コマンドツールチップが出ていたら閉じる
			CloseCommandDetail( false );

			if ( m_MemberDetail == null ) yield break;

			GenericUI.ShowLoading(true);

			//「Battleの場合」
			cPrefabControllerCommonUIItemInfoPopupSamurai ui;
			// In the battle scene the battle status popup is used so status effect icons are
			// shown; elsewhere the common samurai popup is used.
			if (SceneManager.CurrentSceneName == "BattleMain")
			{
				//BattleMain.memberから状態異常拡張版のデータ取得する
				cPrefabControllerBattleUISamuraiStatus bui;
				bui = new cPrefabControllerBattleUISamuraiStatus(ParentScene);
				yield return bui.create(false, true);

				while (!bui.IsInitialize)
				{
					yield return null;
				}
				//状態異常アイコンセットアップ
				yield return bui.setupStatusIcons(m_MemberDetail.Samurai);

				ui = bui;
			}
			else	//「Battle以外の場合」
			{
				ui = new cPrefabControllerCommonUIItemInfoPopupSamurai(ParentScene);
				yield return ui.create(false, true);//(Battleじゃない)UIをつくる

				while (!ui.IsInitialize)
				{
					yield return null;
				}
			}

			//前処理
			GenericUI.ShowLoading(false);
			//590以上にしないとリザルトロスト辺りのダイアログの前に表示される
			ui.SetBackFilterColliderDepth(590);

			yield return ui.execute(m_MemberDetail.Samurai);

			//終了したらプレハブ破棄
			ui.Destroy( true );
			ui = null;

			//バグ予防
			m_MemberDetail = null;
		}
		/// <summary>
		/// 詳細
		/// </summary>
		public IEnumerator OpenCommandDetail()
		{
			// Needs both a remembered icon and a command index from CheckCommandDetail().
			if ( m_MemberDetail == null || m_CommandIndex < 0 ) yield break;

			//スキルチップ
			if ( m_UICommandSkillPopUp == null )
			{
				// Created once and reused across openings; OnDestroy() destroys it.
				m_UICommandSkillPopUp = new cPrefabControllerCommonUICommandSkillPopUp( ParentScene );
				yield return m_UICommandSkillPopUp.create( eLayer.UI );
				while ( !m_UICommandSkillPopUp.IsInitialize )
				{
					yield return null;
				}
			}

			//表示
			{
				Vector2 ofs = m_MemberDetail.Sub ? CommandOffset2 : CommandOffset1; //手持ち武将が右か左かで表示先を変える
				m_UICommandSkillPopUp.Object.transform.position = m_MemberDetail.getCommandPosition( m_CommandIndex );
				// Adding 2 turns the command index back into the samurai's command slot, matching
				// the offset used in Create().
				m_UICommandSkillPopUp.set( m_MemberDetail.Samurai, m_CommandIndex + 2
						, m_CommandIndex, ofs );
				//矢印をアイコンに向ける
				m_UICommandSkillPopUp.setArrowOffset( m_MemberDetail.Sub ? 200 : -200, -92 );
				// The sound and close button apply only when the tooltip was hidden; switching to
				// another command just moves it.
				if ( m_UICommandSkillPopUp.IsShow == false )
				{
					m_UICommandSkillPopUp.Show(0.0f);
					CSTransform.SetSafeActive( m_ButtonCommandClose.gameObject, true );
					SoundManager.PlaySE( "se002", false );
				}
			}
		}

		/// <summary>
		/// コマンド詳細を閉じる
		/// </summary>
		public void CloseCommandDetail( bool se=false )
		{
			if ( m_UICommandSkillPopUp != null )
			{
				if ( m_UICommandSkillPopUp.IsShow == true )
				{
					m_UICommandSkillPopUp.Hide(0.0f);
					CSTransform.SetSafeActive( m_ButtonCommandClose.gameObject, false );
					if ( se == true )
					{
						SoundManager.PlaySE( "se003", false );
					}
				}
			}
			// Reset even when no tooltip exists, so the next CheckCommandDetail() does not treat
			// the same index as a repeat tap.
			m_CommandIndex = -1;
		}

		/// <summary>
		/// 決定ボタンを現在のリザルトに合わせて更新
		/// </summary>
		public void ResetButton()
		{
			// OK stays inert until the order differs from the deck; Change() calls this again
			// after each swap.
			m_ButtonOK.Mode = ( Result == false ) ? eBtnInputMode.NoInput : eBtnInputMode.Enable;
		}
	}
}
