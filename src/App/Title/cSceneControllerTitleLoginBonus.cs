/*
 * Shows the login bonuses after the title. Load waits for the scene, loads a binder for the listed
 * login bonus prefabs, then creates and builds the bonus UI controller. Exec waits for that UI,
 * releases the binder, shows the background and fades in. It then plays each pending bonus in list
 * order, releases the title BGM, fades out, clears the login bonus data and moves to HomeMain.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Title
{
	/// <summary>
	/// タイトルのログインボーナスのシーンの制御像.
	/// </summary>
	public class cSceneControllerTitleLoginBonus : aSceneController
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cSceneControllerTitleLoginBonus() 
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if( !ExecWait ) 
			{
				return;
			}

			base.Update();
		}

		/// <summary>
		/// シーンロード処理.
		/// </summary>
		/// <returns>The load.</returns>
		public override IEnumerator Load() 
		{
			while( !LoadWait ) 
			{
				yield return null;
			}
			
			// ログインボーナスの舞台ロード
			m_Binder = ResourceManager.LoadBinder("UI/Title", new string[] {
				"UILoginBonus", 
				"UILoginBonusStamp", 
				"UILoginBonusAnimal", 
				"UILoginBonusText", 
				"UILoginBonusPop",
				"UILoginBonusToday",
				"UILoginBonusNext",
				"UILoginBonusLight",
				"UILoginBonusSpecial",
				"UILoginBonusBack",
			});

			// The bonus UI is created only after every listed prefab has loaded.
			while( m_Binder.IsLoading ) 
			{
				yield return null;
			}

			m_Bonus = new cPrefabControllerTitleUILoginBonus(this);

			yield return cGameManager.StartCoroutine( m_Bonus.create() );
			
			LoadEnd();
		}

		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns>The exec.</returns>
		public override IEnumerator Exec() 
		{
			while( !ExecWait ) 
			{
				yield return null;
			}
			
			while( IsFirstShowWait() ) 
			{
				yield return null;
			}

			// Once the bonus UI has initialized, the binder from Load is released and its
			// reference dropped.
			while( !m_Bonus.IsInitialize ) 
			{
				yield return null;
			}
				
			// ログインボーナスロード完了解除
			m_Binder.Release();
			m_Binder = null;
			
			m_Bonus.showBack( true );
			
			GenericUI.FadeIn( 0.0f );
			
			while( GenericUI.IsFadePlaying ) 
			{
				yield return null;
			}
			
			// ログインボーナスチェック
			cNetworkManager net = cNetworkManager.GetInstance();
			// Bonuses play only when checkLoginBonus is true, and each entry with CurrentNumber of
			// 0 or less is skipped; for example, numbers [0, 3] play only the second entry.
			if( net.checkLoginBonus() ) 
			{
				for( int i = 0; i < net.LoginBonus.Count; i++ ) 
				{
					if( net.LoginBonus[i].CurrentNumber > 0 ) 
					{
						yield return cGameManager.StartCoroutine( m_Bonus.executeLoginBonus( net.LoginBonus[i] ) );
					}
				}
			}
			
			// The title BGM is released here, before HomeMain, if it is still loaded.
			if( cSceneControllerTitleMain.IsBgmLoaded() ) 
			{
				cSceneControllerTitleMain.StopBgm();
		
				yield return cGameManager.StartCoroutine( cSceneControllerTitleMain.ReleaseBgm() );
			}
			
			GenericUI.FadeOut( 0.0f );
			
			while( GenericUI.IsFadePlaying ) 
			{
				yield return null;
			}
			
			m_Bonus.showBack( false );
			
			while( IsLastHideWait() ) 
			{
				yield return null;
			}
			
			// The login bonus data is cleared only after all bonuses have played and the fade-out
			// has ended.
			net.clearLoginBonus();

			SceneManager
			.NextScene("HomeMain");
		}

		/// <summary>
		/// （シーンの処理より）最初の表示処理で待機があるかどうかを判定する.
		/// </summary>
		/// <returns>The first show wait.</returns>
		protected override bool IsFirstShowWait() 
		{
			return false;
		}

		/// <summary>
		/// （シーンの処理より）最後の破棄処理で待機があるかどうかを判定する.
		/// </summary>
		/// <returns>The last hide wait.</returns>
		protected override bool IsLastHideWait() 
		{
			return false;
		}
		
		private cPrefabControllerTitleUILoginBonus m_Bonus;

		private cAssetBundleBinder m_Binder;
	}
}
