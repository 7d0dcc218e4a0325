/*
 * Shows the player profile screen over a common background. Load waits for LoadWait, loads two
 * binders, creates the profile top controller and the background, and starts the home BGM if it is
 * not playing. Exec waits for both controllers, releases the binders, shows the background and
 * runs the profile screen until it ends. It then moves to the scene that screen names. Reload only
 * resets the profile buttons and signals load completion again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cSceneControllerHomePlayerProfile : aSceneController
	{
		//-------------------------------- メンバー変数 ここから -------------------------------//
		
		cPrefabControllerHomeUIPlayerProfileTop m_Top;
		/// <summary>
		/// ページの背景プレハブのコントローラ
		/// </summary>
		private cPrefabControllerCommonBackground 				m_UIBackground;
		
		
		//--------------------------------- プロパティ ここから --------------------------------//
		
		//--------------------------------- プロパティ ここまで --------------------------------//
		
		private cAssetBundleBinder m_Binder;
		/// <summary>
		/// Exec releases these binders and sets them to null; its null checks skip the release when
		/// they are already gone.
		/// </summary>
		private cAssetBundleBinder m_BinderCommon;
		
		//-------------------------------- メンバー変数 ここまで -------------------------------//
		
		public cSceneControllerHomePlayerProfile()
		{
		}
		
		//-------------------------------- メンバー関数 ここから -------------------------------//
		
		/// <summary>
		/// [Awake]
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}
		
		/// <summary>
		/// [Update]
		/// </summary>
		public override void Update()
		{
			// The base update is skipped until Exec may start.
			if(this.ExecWait == false)
			{
				// Execを待つ
				return ;
			}
			
			base.Update();
		}
		
		/// <summary>
		/// [Load]
		/// </summary>
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);
			
			while(this.LoadWait == false)
			{
				// ロード待ち
				yield return null;
			}
			
			m_Binder = this.ResourceManager.LoadBinder("UI/Home",
			                                           new string[] {
				"UIPlayerProfileTop",
				"UIPlayerProfileAppealEditDlg",
				"UIPlayerProfileNameEditDlg",
			});
			m_BinderCommon = ResourceManager.LoadBinder("UI/Common",
			                                          new string[] {
				"Background"
				}
			);
			while (m_Binder.IsLoading == true)
			{
				yield return null;
			}
			while (m_BinderCommon.IsLoading == true)
			{
				yield return null;
			}
			
			// プロフィール画面
			m_Top = new cPrefabControllerHomeUIPlayerProfileTop(this);
			yield return cGameManager.StartCoroutine(m_Top.Create());

			// ページ背景
			m_UIBackground = new cPrefabControllerCommonBackground(this);
			yield return cGameManager.StartCoroutine(m_UIBackground.create());

			if(cSceneControllerHomeMain.IsBgmPlaying == false)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);
			}
			
			GenericUI.ShowLoading(false);
			
			// ロードが終わったことを通知
			this.LoadEnd();
		}

		/// <summary>
		/// Restores only the button state on the existing top controller, with no asset reloading,
		/// then reports completion.
		/// </summary>
		public override IEnumerator Reload()
		{
			m_Top.resetButton();

			LoadEnd();
			yield break;
		}

		/// <summary>
		/// [Exec]
		/// </summary>
		public override IEnumerator Exec()
		{
			while(this.ExecWait == false)
			{
				yield return null;
			}
			
			while(m_Top.IsInitialize == false)
			{
				yield return null;
			}

			while(m_UIBackground.IsInitialize == false)
			{
				yield return null;
			}
			
			// The binders are released only after both controllers are initialized.
			if(m_Binder != null){
				m_Binder.Release();
				m_Binder = null;
			}
			if (m_BinderCommon != null)
			{
				m_BinderCommon.Release();
				m_BinderCommon = null;
			}
			
			m_UIBackground.Show(0f);

			// 表示開始時の待機
			while( this.IsFirstShowWait() == true )
			{
				yield return null;
			}
			
			// Blocks until the profile screen ends; its NextScene is read afterwards.
			yield return cGameManager.StartCoroutine(m_Top.execute());
			
			m_UIBackground.Hide(0f);

			// 終了時の待機
			while(this.IsLastHideWait() == true)
			{
				yield return null;
			}
			
			// 遷移
			if(m_Top.NextScene == "homeMain")
			{
				// Only the exact name "homeMain", with a lowercase h, is passed
				// eSceneMode.Additive. Any other name, including "HomeMain", uses the default
				// transition.
				SceneManager.NextScene(m_Top.NextScene, eSceneMode.Additive);
			}
			else
			{
				SceneManager.NextScene(m_Top.NextScene);
			}
		}
		
		/// 表示開始時の待機
		protected override bool IsFirstShowWait()
		{
			// Neither wait adds any delay in this scene.
			return false;
		}
		/// 終了時の待機
		protected override bool IsLastHideWait()
		{
			return false;
		}
		
		//-------------------------------- メンバー関数 ここまで -------------------------------//
	}
}
