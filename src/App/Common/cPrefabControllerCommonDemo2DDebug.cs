/*
 * Shows a debug panel that asks for a numeric id. Execute shows the panel, fades the scene's
 * generic UI in and waits. When the button is released, Update parses the label text into InputID.
 * Execute then fades out, waits for the fade to end and hides the panel. Create loads and
 * instantiates the panel prefab under this controller.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonDemo2DDebug : aPrefabController
	{
		// ボタンコン
		cMbUIControlButton	m_Button;
		private UILabel 	m_ID;

		// 入力
		private int			m_InputID = -1;

		public cPrefabControllerCommonDemo2DDebug(aSceneController parentScene) : base(parentScene) {
		}
		public int InputID{
			get{
				return m_InputID;
			}
			set{
				m_InputID = value;
			}
		}
		// メニュー実行.
		public IEnumerator Execute()
		{
			InputID = -1;
			Show (0);
			ParentScene.GenericUI.FadeIn(0);
			while(InputID<0){
				yield return null;
			}
			ParentScene.GenericUI.FadeOut(0);
			while(ParentScene.GenericUI.IsFadePlaying==true){
				yield return null;
			}
			Hide(0);
		}
		public IEnumerator Create()
		{
			// 準備.
			cResourceManager rm = this.ParentScene.ResourceManager;
			
			// Waits for the bundle to load, instantiates its object under this controller, then
			// unloads the bundle.
			cAssetBundle ab = rm.Load("UI/Test/Demo2DDebug", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object,this);
			ab.Unload (false);
		}

		public override void Awake()
		{
			m_Button = SearchObjectFromName("Button").GetSafeComponent<cMbUIControlButton>();
			m_ID = SearchObjectFromName("ID/Label").GetComponent<UILabel>();
			ShowInit();
		}
		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}
			
			if (IsPlaying)
			{
				return;
			}
			if(m_Button.State==eBtnState.Release){
				// int.Parse throws on text that is not an integer. A negative number keeps Execute
				// waiting.
				m_InputID = int.Parse (m_ID.text);
			}
		}
	}
}
