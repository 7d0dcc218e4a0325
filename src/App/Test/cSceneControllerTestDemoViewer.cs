/*
 * Loads the demo viewer UI from an asset bundle behind a loading indicator, then in Exec shows it
 * and polls it each frame for a choice. A 3D request moves to that demo scene and cut. A 2D
 * request passes the viewer's ID through SceneManager.Argument to CommonDemo2DMain. Exit returns
 * to TestDebug.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// デモビューアデバッグコントローラ
	/// </summary>
	public class cSceneControllerTestDemoViewer : aSceneController
	{
		/// <summary>
		/// Outcome of the polling loop; it stays Exit when the loop ends because the scene was
		/// destroyed.
		/// </summary>
		private enum eNext
		{
			Exit ,
			Demo3D ,
			Demo2D ,
		}

		private cPrefabControllerTestDemoViewer m_Viewer;

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			if (!ExecWait)
			{
				return;
			}
			
			base.Update();
		}
		
		public override IEnumerator Load()
		{
			while (!LoadWait)
			{
				yield return null;
			}
			
			GenericUI.ShowLoading(true);
			yield return cGameManager.StartCoroutine(cGameManager.GetInstance().initializeRegister());
			
			cAssetBundle ab = ResourceManager.Load("UI/Test/DemoViewer" , false);
			while (ab.IsLoading)
			{
				yield return ab;
			}
			
			// 本体
			m_Viewer = new cPrefabControllerTestDemoViewer(this);
			ResourceManager.InstantiatePrefabUI(ab.Object , m_Viewer , eLayer.UI);
			
			ab.Unload(false);
			GenericUI.ShowLoading(false);
			LoadEnd();
		}
		
		public override IEnumerator Exec()
		{
			while (!ExecWait)
			{
				yield return null;
			}

			while (!m_Viewer.IsInitialize)
			{
				yield return null;
			}
			
			while (IsFirstShowWait())
			{
				yield return null;
			}

			while (!m_Viewer.IsInitialize)
			{
				yield return null;
			}
			
			eNext next = eNext.Exit;
			
			GenericUI.FadeIn(0.0f);
			m_Viewer.Show(0.0f);
			m_Viewer.Setup();

			// One frame is yielded before each check. If several flags are set in the same frame,
			// Demo3D wins over Demo2D, which wins over Exit.
			while (!IsDestroy)
			{
				yield return null;
				
				if (m_Viewer.Demo3D)
				{
					next = eNext.Demo3D;
					break;
				}
				
				if (m_Viewer.Demo2D)
				{
					next = eNext.Demo2D;
					break;
				}
				
				if (m_Viewer.Exit)
				{
					break;
				}
			}
			
			GenericUI.FadeOut(0.0f);
			// The viewer is hidden only after the fade-out has finished playing.
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}
			m_Viewer.Hide(0.0f);
			
			while (IsLastHideWait())
			{
				yield return null;
			}
			
			if (next == eNext.Demo3D)
			{
				SceneManager.NextDemoScene(m_Viewer.Demo3DScene, m_Viewer.Demo3DCut, "TestDemoViewer");
			}
			else if (next == eNext.Demo2D)
			{
				SceneManager.Argument = m_Viewer.Demo2DID;
				SceneManager.NextScene("CommonDemo2DMain");
			}
			else
			{
				SceneManager.NextScene("TestDebug");
			}
		}

		protected override bool IsFirstShowWait() { return false; }
		protected override bool IsLastHideWait() { return false; }
	}
}
