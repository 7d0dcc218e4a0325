/*
 * Loads the field debug UI. Exec then signs in through the network manager and forces the first
 * tutorial finished before running the debug menu. The menu's chosen phase becomes a DebugMode
 * parameter appended to the FieldMain scene name, e.g. Viewer gives "FieldMain?DebugMode=Viewer".
 * If the player is not signed up, or the phase is not Viewer or Quest, a dialog is shown and the
 * game aborts once it closes.
 */
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// フィールドテスト用コントローラー
	/// </summary>
	public class cSceneControllerTestFieldTest : aSceneController
	{
		cPrefabControllerFieldUIDebug m_Debug;

		/// <summary>
		/// 初期化時処理
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (!ExecWait)
			{
				return;
			}

			base.Update();
		}
		/// <summary>
		/// 読み込み
		/// </summary>
		public override IEnumerator Load()
		{
			while (!LoadWait)
			{
				yield return null;
			}

			m_Debug = new cPrefabControllerFieldUIDebug(this);
			yield return cGameManager.StartCoroutine(m_Debug.create());
			
			LoadEnd();
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Exec()
		{
			while (!ExecWait)
			{
				yield return null;
			}

			while(! m_Debug.IsInitialize)
			{
				yield return null;
			}
			
			while (IsFirstShowWait())
			{
				yield return null;
			}
			
			// フェード開始
			GenericUI.SetFadeDuration(1.0f);
			GenericUI.FadeIn(0.0f);

			// チュートリアルデータの取得
			cTutorialTable tutorial = GameManager.ParamManager.TutorialTable;

			// サインインの実施
			cNetworkManager nmng = cNetworkManager.GetInstance();
			// isSignup must already be true; this scene performs no sign-up of its own.
			if (nmng.isSignup == true)
			{
				Debug.Log("sign in !!");
				yield return cGameManager.StartCoroutine(nmng.RequestSignIn());
				// The first tutorial is forced finished only after the sign-in request completes.
				tutorial.finishFirstTutorialForce();
			}
			else
			{
				GenericUI.ShowCloseDialog("*Please sign up !!" , "*Please sign up !!");
				while (GenericUI.IsShowDialog)
				{
					yield return null;
				}
				cGameManager.Abort();
				yield break;
			}

			// フィールドデバッグメニューを処理
			m_Debug.Show(0.0f);
			yield return cGameManager.StartCoroutine(m_Debug.execute());
			m_Debug.Hide(0.0f);

			// 前回データを削除
			cFieldData.DeleteLocalStrage(true);

			// DebugModeを切り替える
			string paramater = "";
			switch(m_Debug.Next)
			{
				case cSceneControllerFieldMain.ePhase.Viewer:
				{
					paramater += "DebugMode=Viewer";
					break;
				}
				case cSceneControllerFieldMain.ePhase.Quest:
				{
					paramater += "DebugMode=Quest";
					break;
				}
				// Any phase other than Viewer and Quest ends here. The dialog must be closed
				// before Abort runs, and no scene change follows.
				default:
				{
					GenericUI.ShowCloseDialog("*not implemented" , "*not impremented!!");
					while (GenericUI.IsShowDialog)
					{
						yield return null;
					}
					cGameManager.Abort();
					yield break;
				}
			}

			while (IsLastHideWait())
			{
				yield return null;
			}

			SceneManager.NextScene("FieldMain?" + paramater);
		}
		protected override bool IsFirstShowWait() { return false; }
		protected override bool IsLastHideWait() { return false; }
	}
}
