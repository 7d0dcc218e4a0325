/*
 * Runs the weapon list screen. Load waits for the scene manager, loads two asset bundle binders,
 * builds the background and list controllers, loads the generic menu if it is missing, records any
 * capacity-limit dialog caller and starts the home BGM. Exec then shows the background, releases
 * both binders and runs the list. It picks the next scene in this order: the list's own choice,
 * then the recorded caller (cleared once used), then the NextScene default. Finally it hides the
 * background and switches scenes.
 */
using System.Collections;


namespace Samurai.App.Home
{
	/// <summary>
	/// 武器一覧画面のシーンコントローラ
	/// </summary>
	public class cSceneControllerHomeWeaponList : aSceneController
	{ 	
		private string m_NextScene = "HomeMain";
		public string NextScene
		{
			// Assigning null restores the "HomeMain" default, so the getter never returns null.
			set
			{
				if(value == null)
					m_NextScene = "HomeMain";
				else
					m_NextScene = value;
			}
			get { return m_NextScene; }
		}
		
		private App.Common.cPrefabControllerCommonBackground	m_UIBackground;
		private cPrefabControllerHomeUIWeaponList 				m_Contents;
		
		private cAssetBundleBinder m_binder;
		private cAssetBundleBinder m_binder2;

		//=========================================================================
		// capacity limit dialog callerの[武器編集]を記録
		static private string m_CapacityLimitDialogCaller = null;		// 武器解放の後、caller filghtに戻るのが無理があるのでしない (094) extend-inventory 131001
		/// <summary>
		/// Static, so the caller outlives this scene instance until Exec consumes it or this reset
		/// clears it.
		/// </summary>
		static public void OnGenericMenuSceneChange() {m_CapacityLimitDialogCaller = null; }	// ホーム画面の武器、人員ボタンを押した場合の対処
		
		
		//=========================================================================
		// aSceneController
		public override void Awake(){
			base.Awake();
		}

		public override void Update() {
			if(ExecWait == false)return;

			base.Update();
		}
		
		//ロード
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			while(LoadWait == false)
				yield return null;

			m_binder = ResourceManager.LoadBinder( "UI/Home", new string[]{"UIWeaponList", "UIWeaponDetailStatus", "UIWeaponDetailProfile", "UIWeaponEffectDetailPopup"} );
			m_binder2 = ResourceManager.LoadBinder( "UI/Common", new string[]{"Background", "UIWeaponDetail", "ItemThumb", "SamuraiThumb", "UIWeaponDetailMaterialProfile", "UISortDialog", "UISortDialogItem" } );			

			// Both binders must finish loading before the controllers are created, because those
			// controllers are built after these waits.
			while(m_binder.IsLoading)
				yield return null;			

			while(m_binder2.IsLoading)
				yield return null;			

			m_UIBackground = new Samurai.App.Common.cPrefabControllerCommonBackground(this);			
			yield return cGameManager.StartCoroutine(m_UIBackground.create());

			m_Contents = new cPrefabControllerHomeUIWeaponList(this);			
			yield return cGameManager.StartCoroutine(m_Contents.Create());

			m_Contents.UIBackground = m_UIBackground;

			if(GenericUI.IsNotExistGenericMenu){
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}
			int fromCapacityLimit = SceneManager.GetValueInt("FromQapacityLimitDialog", false);
			// Only a positive value records a caller; zero or less leaves any earlier caller in
			// place.
			if(fromCapacityLimit > 0){
				m_CapacityLimitDialogCaller = App.Common.cPrefabControllerCommonUICapacityLimitDlg.GetCallerSceneName(fromCapacityLimit);
			}

			if(cSceneControllerHomeMain.IsBgmPlaying == false){
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);
			}
			GenericUI.ShowLoading(false);
			
			LoadEnd();
		}
		//毎フレーム呼ばれるメインの実装
		public override IEnumerator Exec()
		{
			while(ExecWait == false)
				yield return null;

			while(m_UIBackground.IsInitialize == false)
				yield return null;
			
			//ブラックアウト終了
			m_UIBackground.Show(0f);
			// The binders are released only once the background has initialized and been shown,
			// and each field is nulled after release.
			m_binder.Release();
			m_binder = null;

			m_binder2.Release();
			m_binder2 = null;

			yield return cGameManager.StartCoroutine(m_Contents.Execute());

			// A null NextScene from the list also takes this branch, and the setter turns it into
			// "HomeMain".
			if(m_Contents.NextScene != string.Empty){
				NextScene = m_Contents.NextScene;
			}else if(string.IsNullOrEmpty(m_CapacityLimitDialogCaller) == false){
				// 遷移していなければcaller sceneに
				NextScene = m_CapacityLimitDialogCaller;
				// Cleared after use so a later visit does not send the player back to the same
				// caller.
				m_CapacityLimitDialogCaller = null;
			}

			//ブラックアウト開始
			m_UIBackground.Hide(0f);

			// シーン遷移
			SceneManager.NextScene( NextScene );
		}
		
		protected override bool IsFirstShowWait()
		{
			return false;
		}		
		//最終非表示待ち
		protected override bool IsLastHideWait()
		{
			return false;
		}				
	}
}
