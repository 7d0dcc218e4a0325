/*
 * Runs the kunoichi detail screen as a coroutine state machine for a parent scene. CreateDetail
 * must run before CreateKunoichi and IsDetailInitializeEnd, and CreatePrefabNeededResource must
 * run before Execute, because those read m_Detail, m_Common and m_EquipPrefab. Execute shows the
 * detail, then polls button and swipe flags on the detail controller and the generic UI each
 * frame. Exits record NextSceneName and NextSceneIndex. Weapon and swipe input moves to states
 * that hide the screen, run the equip flow or load another kunoichi, and then return to Detail.
 */
namespace Samurai.App.Common
{
	using System.Collections;
	using UnityEngine;
	using Samurai.App.Generic;
	using Samurai.App.Home;
	/// <summary>
	/// くノ一詳細画面のPrefabController
	/// </summary>
	public class cMbPrefabControllerCommonUIKunoichiDetailMain
	{
		/// <summary>くノ一詳細クラスのオブジェクト</summary>
		private cPrefabControllerCommonUIKunoichiDetail m_Detail = null;
		/// <summary>くノ一武器装備詳細クラスのオブジェクト</summary>
		private cMbPrefabControllerCommonUIKunoichiEquip m_EquipPrefab = null;
		/// <summary>表示中のくノ一</summary>
		private cKunoichi m_Kunoichi = null;
		/// <summary>詳細周囲のボタンクラスのオブジェクト</summary>
		private cPrefabControllerHomeUIKunoichiDetailCommon m_Common = null;

		/// <summary>次のシーン名</summary>
		private string m_NextSceneName = string.Empty;
		/// <summary>武器装備Prefabから移動する次のシーン名</summary>
		private string m_NextSceneNameFromEquip = string.Empty;
		/// <summary>次に遷移するシーンのindex</summary>
		private int m_NextSceneIndex;
		/// <summary>武器の装備が終わったか</summary>
		private bool IsWeaponEquipFinish = false;

		/// <summary>親のSceneクラスのオブジェクト</summary>
		private cSceneControllerCommonKunoichiDetail m_ParentScene;

		/// <summary>
		/// None is the idle state: the switch does nothing and the loop only polls input.
		/// </summary>
		private State m_State = State.None;

		/// <summary>スワイプで表示変更かどうか</summary>
		private bool m_isSwipeNext = false;
	
		/// <summary>
		/// 各くノ一のDetailを動作させるステート
		/// </summary>
		private enum State
		{
			None = 0,
			Detail,
			WeaponEquip,
			SwipeChangeKunoichi,
			Exit,
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="pScene">親シーンのオブジェクト</param>
		public cMbPrefabControllerCommonUIKunoichiDetailMain( cSceneControllerCommonKunoichiDetail pScene )
		{
			m_ParentScene = pScene;
		}

	
		/// <summary>
		/// くノ一詳細クラスを返す
		/// </summary>
		/// <value>くノ一詳細のPrefabControllerクラス</value>
		public cPrefabControllerCommonUIKunoichiDetail Detail
		{
			set { m_Detail = value; }
			get { return m_Detail; }
		}

		/// <summary>
		/// くノ一詳細で使用するくノ一を返却する。
		/// </summary>
		public cKunoichi Kunoichi
		{
			set { m_Kunoichi = value; }
			get { return m_Kunoichi; }
		}


		/// <summary>
		/// 各シーンへの遷移名を返却
		/// </summary>
		public string NextSceneName { get { return m_NextSceneName; } }

		/// <summary>
		/// 各シーンへの遷移番号を返却
		/// </summary>
		public int NextSceneIndex{ get { return m_NextSceneIndex; } }

		
		/// <summary>
		/// 現在のくノ一Prefab生成が、完了する(入れ替わり対応)
		/// </summary>
		public bool IsDetailInitializeEnd
		{
			// Reads m_Detail, so this is valid only after CreateDetail.
			get{ return m_Detail.IsInitialize;} 
		}


		/// <summary>
		/// 親シーンに紐づいた汎用UIのクラスを返す
		/// </summary>
		/// <value>The generic UI.</value>
		private cSceneControllerGenericMain GenericUI
		{
			get{ return m_ParentScene.GenericUI;} 
		}


		/// <summary>
		/// くノ一詳細クラスを作成
		/// </summary>
		public IEnumerator CreateDetail()
		{
			m_Detail = new cPrefabControllerCommonUIKunoichiDetail( m_ParentScene );
			// Create and CreateSkill run one after the other, each awaited to completion.
			yield return cGameManager.StartCoroutine( m_Detail.Create() );

			yield return cGameManager.StartCoroutine(m_Detail.CreateSkill());
		}

		/// <summary>
		/// くノ一詳細を作成
		/// </summary>
		public IEnumerator CreateKunoichi( eKunoichi ID )
		{
			// Requires m_Detail from CreateDetail. The kunoichi found here is stored before it is
			// passed to SetKunoichi and then LoadKunoichi.
			m_Kunoichi = cGameManager.GetInstance().ParamManager.Player.findKunoichi( ID );
			yield return cGameManager.StartCoroutine( m_Detail.SetKunoichi( m_Kunoichi ) );
			yield return cGameManager.StartCoroutine( m_Detail.LoadKunoichi( m_Kunoichi ) );
		}		

		
		/// <summary>
		/// くノ一詳細画面で必要なリソースを読み込み。
		/// </summary>
		public IEnumerator CreatePrefabNeededResource()
		{
			cResourceManager rm = m_ParentScene.ResourceManager;
			//くノ一詳細で必要になるプレハブを読み込む
			cAssetBundle ab = rm.Load("UI/Home/UIKunoichiDetailCommon",false);

			//くノ一詳細周囲のボタンのオブジェクト
			m_Common = new Samurai.App.Home.cPrefabControllerHomeUIKunoichiDetailCommon(m_ParentScene);
			// The first bundle stays loaded while the buttons controller's Create runs and is
			// unloaded only after Create completes.
			yield return cGameManager.StartCoroutine( m_Common.Create() );
			ab.Unload(false);


			ab = rm.Load("UI/Common/UIKunoichiEquip",false);
			// The equip bundle is polled every frame until loading ends, and only then is its
			// prefab read by name.
			while(ab.IsLoading)
			{
				yield return null;
			}
			//武器装備Prefab取得
			GameObject objTmp = ab.GetObjectFromName("UIKunoichiEquip") as GameObject;
			ab.Unload(false);
			
			//生成
			GameObject equipObject = GameObject.Instantiate(objTmp) as GameObject;
			m_EquipPrefab = equipObject.GetComponent<cMbPrefabControllerCommonUIKunoichiEquip>();
			m_EquipPrefab.Setting (eLayer.UI);
			ab.Unload(false);
		}

		/// <summary>
		/// くノ一詳細画面を表示する
		/// </summary>
		public void ShowDetail()
		{
			m_Common.ShowButtons(true);
			m_Detail.ChangeKunoichiModeDefalut();
			m_Detail.Show( 0.0f );
			m_Detail.SetInit();
		}

		/// <summary>
		/// くノ一詳細画面を非表示にする
		/// </summary>
		public void HideDetail()
		{
			m_Common.ShowButtons(false);
			m_Detail.Stop3D();
			m_Detail.Hide ( 0.0f );

			m_Detail.StopVoice();
		}


		/// <summary>
		/// くノ一詳細画面で稼動するメインフロー
		/// </summary>
		public IEnumerator Execute()
		{
			m_NextSceneName = string.Empty;

			m_State = State.Detail;

			//ボタンは武器装備まで非表示に
			m_Common.Hide(0.0f);

			while (m_State != State.Exit)
			{
				// メインステートによって処理変更
				switch (m_State)
				{
					case State.Detail:
						ShowDetail();
						GenericUI.FadeIn(0.0f);
						// The state drops to None after one show, so the detail is not shown again
						// every frame.
						m_State = State.None;
						break;

					case State.WeaponEquip:
						//武器装備前に出てるものを消す
						GenericUI.FadeOut(0.0f);
						while( GenericUI.IsFadePlaying ) { yield return null; }
						
						HideDetail();
						m_Detail.CommonMenu.Hide(0.0f);
						while( m_Detail.IsPlaying ) { yield return null; }
						
						m_Common.Show(0.0f);
						yield return cGameManager.StartCoroutine(ExecuteWeaponEquip());
						//終わったら非表示に
						m_Common.Hide(0.0f);
						//操作可能にする
						m_Detail.Lock = false;
						// ExecuteWeaponEquip leaves m_State at Exit or Detail. On Exit, the later
						// check on m_NextSceneNameFromEquip records the scene name with index 3
						// before the loop ends.
						break;
					case State.SwipeChangeKunoichi:
						GenericUI.FadeOut(0.0f);
						while( GenericUI.IsFadePlaying ) { yield return null; }
						
						HideDetail();
						m_Detail.CommonMenu.Hide(0.0f);
						while( m_Detail.IsPlaying ) { yield return null; }
						yield return cGameManager.StartCoroutine(ExecuteChangeKunoichi());
						break;
					default:
						break;
				}
				// This check runs on every pass and plays the No016 guide whenever its flag reads
				// false.
				if( cPrefabControllerCommonUITutorial.checkPartTutorialFlag( ePartTutorial.No016 )  == false ){
					//誘導表示させる
					yield return cGameManager.StartCoroutine( cPrefabControllerCommonUITutorial.execute( m_ParentScene,ePartTutorial.No016) );
				}

				// Return is ignored while the generic menu is open. This exit sets no scene name.
				if (m_Detail.PressReturn && !GenericUI.IsGenericMenuShow ) //戻るボタンを...
				{
					m_State = State.Exit;//戻って来てないのでHOMEに戻る
					
					break;
				}

				//中央下部にあるSPAボタンを→エフェクトボタン(温泉設備)に遷移するように
				if ( m_Detail.PressSpa ) 
				{
					//温泉設備(エフェクト)に遷移
					m_NextSceneIndex = 1;
					// Index 1 marks the spa route. The other exits use 2 for intimacy, 3 for a
					// named scene and 4 for a material quest.
					m_State = State.Exit;//戻って来てないのでHOMEに戻る

					break;
				}

				//中央下部にある親密度ボタンを押したら、くのいち親密度に遷移するように
				if (m_Detail.PressIntimacy)
				{
					// くのいち親密度に遷移
					m_NextSceneIndex = 2;
					m_State = State.Exit;//戻って来てないのでHOMEに戻る
					break;
				}

				//ホームへを押したら、戻れるように
				if (m_ParentScene.GenericUI.GetNextSceneName() != string.Empty) //HOMEボタンを押したような時は、残骸を残さずに終了する。
				{
					m_NextSceneName = m_ParentScene.GenericUI.GetNextSceneName();
					m_NextSceneIndex = 3;
					// Exits that leave for another scene set the home scene's kunoichi-list flag
					// to false.
					cSceneControllerHomeMain.isShowKunoichiList = false;
					m_State = State.Exit;//戻って来てないのでHOMEに戻る
					break;
				}
				
				//汎用メニューのホームボタンを表示したくないモード 装備後 装備変更したらここに飛んでくる
				if (m_NextSceneNameFromEquip != string.Empty)
				{
					m_NextSceneName = m_NextSceneNameFromEquip;
					m_NextSceneIndex = 3;
					cSceneControllerHomeMain.isShowKunoichiList = false;
					m_State = State.Exit;//戻って来てないのでHOMEに戻る
					break;
				}

				//武器編成に行く
				if ( m_Detail.PressWeapon )
				{
					m_State = State.WeaponEquip;
					//武器装備してる時は、操作ロックする
					m_Detail.Lock = true;
					// continue skips the frame yield, so the WeaponEquip state is handled in this
					// same frame.
					continue;
				}
				//武器アイコン長押しで詳細
				else if (m_Detail.HoldWeapon)
				{
					yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup( m_ParentScene, m_Kunoichi.Weapon, eLayer.UI_Over ) );
				}
				//素材を入手のボタンを押した!
				else if ( m_Detail.SelectMaterialQuest )
				{
					m_NextSceneName = m_Detail.NextSceneName;
					m_NextSceneIndex = 4;
					cSceneControllerHomeMain.isShowKunoichiList = false;
					// This branch sets Exit without break, so the loop yields once more and then
					// ends at its condition.
					m_State = State.Exit;//戻って来てないので
				}
				else if ( m_Detail.SwipeNext )
				{
					//スワイプで次のくノ一に切り替わったら
					m_Detail.WaitChangeKunoichi = true;
					// The swipe state runs on the next pass, after this frame's yield.
					// WaitChangeKunoichi stays true until ExecuteChangeKunoichi finishes.
					m_State = State.SwipeChangeKunoichi;
					m_isSwipeNext = true;
				}
				else if( m_Detail.SwipePrev )
				{
					//スワイプで前のくノ一に切り替わったら
					m_Detail.WaitChangeKunoichi = true;
					m_State = State.SwipeChangeKunoichi;
					m_isSwipeNext = false;
				}

				yield return null;
			}

			// フェードアウト
			m_ParentScene.GenericUI.FadeOut( 0.0f );
			while( m_ParentScene.GenericUI.IsFadePlaying ){ yield return null; }
			
			//くノ一装備画面が終了していたら、その後かたづける
			if( IsWeaponEquipFinish ){
				// The equip screen's Finish is put off when equip chooses a new scene, so it runs
				// here after the final fade.
				yield return cGameManager.StartCoroutine( m_EquipPrefab.Finish( ) );
			}
			
			HideDetail();
		}
		
		/// <summary>
		/// 武器変更
		/// </summary>
		private IEnumerator ExecuteWeaponEquip()
		{
			//一応呼び出しながら進める
			yield return cGameManager.StartCoroutine( m_EquipPrefab.Create(m_Kunoichi,m_ParentScene) );
			yield return cGameManager.StartCoroutine( m_EquipPrefab.Execute(m_Common) );
			//ここにきてもう遷移するケースの場合 装備作成に行く時など 武器錬金もここ
			m_NextSceneNameFromEquip = m_EquipPrefab.NextSceneName;
			// A non-empty scene name from the equip screen means leaving the detail screen.
			// Otherwise the equip screen is faded out and finished now, and the Detail state shows
			// the detail again.
			if( m_NextSceneNameFromEquip != string.Empty )
			{
				m_State = State.Exit;
				
				//くノ一装備画面の終了待ち
				IsWeaponEquipFinish = true;
			}else{
				m_State = State.Detail;
				//前画面に戻るならフェードアウトしつつ、かたづける
				m_ParentScene.GenericUI.FadeOut(0.0f);
				while( m_ParentScene.GenericUI.IsFadePlaying ){ yield return null; }

				yield return cGameManager.StartCoroutine( m_EquipPrefab.Finish( ) );
			}
		}
		
		/// <summary>
		/// くノ一を変更・切り替えて表示する
		/// </summary>
		private IEnumerator ExecuteChangeKunoichi()
		{
			m_Common.Show (0.0f);
			// The list index is the ID minus 1, and stepping wraps around. With 5 entries, next
			// from index 4 gives 0, and previous from index 0 gives (0+5-1)%5 = 4.
			int index = (int)m_Kunoichi.ID-1;
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			while(true)
			{
				//スワイプで表示変更する
				if(m_isSwipeNext)
				{
					//次のくのいちにパス
					index = (index+1)% player.KunoichiList.Count;
				}else{
					//前のくのいちにパス
					index = (index + player.KunoichiList.Count - 1)%player.KunoichiList.Count;
				}
				
				// A null slot is skipped by stepping again in the same direction.
				if(player.KunoichiList[index]!=null)
				{
					break;
				}
			}
			
			//選んだくノ一をセットする。
			yield return cGameManager.StartCoroutine( CreateKunoichi(player.KunoichiList[index].ID) );

			m_Common.Hide (0.0f);
			m_Detail.ResetSwipe();

			// The parent scene gets the new ID, and the Detail state re-shows the screen on the
			// next pass.
			m_ParentScene.ChangeKunoichiID(player.KunoichiList[index].ID);
			m_State = State.Detail;
			m_Detail.WaitChangeKunoichi = false;
		}
	}
}
