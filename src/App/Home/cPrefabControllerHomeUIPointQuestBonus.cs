/*
 * Shows a modal bonus dialog with a title and body text on the UI_Over layer. Execute waits for
 * initialization, plays a sound, shows the dialog and fills both labels. It then waits until
 * Update reports the close button or back button, hides the dialog, and waits for the hide
 * animation.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;
	using Samurai.UI;
	using Samurai.App.Common;

	public class cPrefabControllerHomeUIPointQuestBonus : aPrefabController
	{
		// Export
		private cMbUIControlButton m_CloseButton;
		private UILabel m_Title;
		private UILabel m_Text;

		// State
		private bool m_ClosePress;

		public cPrefabControllerHomeUIPointQuestBonus(aSceneController parentScene) : base(parentScene)
		{
		}

		public bool ClosePress
		{
			get { return m_ClosePress; }
		}

		public IEnumerator Create()
		{
			// プレハブ作成.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIPointQuestBonus");
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);
		}

		public IEnumerator Execute(string title, string text)
		{
			while (IsInitialize == false) yield return null;

			// 効果音.
			SoundManager.PlaySE("se009",false,string.Empty,string.Empty);

			// 表示.
			Show(0.0f);

			// The labels are filled right after Show starts, before the first frame yield.
			m_Title.text = title;
			m_Text.text = text;
			
			while (true)
			{
				yield return null;
				if(ClosePress) break;
			}

			Hide(0.0f);
			while (IsPlaying) yield return null;
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton = indexer.getGameObject("Close").GetComponent<cMbUIControlButton>();
			m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
			m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();

			// 最初は表示しない.
			ShowInit();
		}

		/// <summary>
		///	初期化.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		///	更新.
		/// </summary>
		public override void Update()
		{
			// 初期化が終わるまで操作を受け付けない.
			if (this.IsInitialize == false)
			{
				return;
			}

			// 再生中ならなにもしない.
			if (this.IsPlaying)
			{
				return;
			}

			// The bitwise | evaluates both the close button state and BackButton. Either one
			// closes the dialog.
			m_ClosePress = (m_CloseButton.State == eBtnState.Release | BackButton);
		}
	}
}
