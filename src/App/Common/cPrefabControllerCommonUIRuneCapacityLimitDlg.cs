/*
 * Tells the player they have reached the rune capacity limit by showing the current rune count
 * against the maximum. It then waits for either the close button or the rune list button. execute
 * polls the buttons each frame and stores the result in NextScene: an empty string on close, or
 * the rune list scene plus a parameter that encodes which scene opened the dialog.
 * GetCallerSceneName turns that parameter back into a scene name, so the caller codes and the two
 * mappings must stay in step.
 */
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIRuneCapacityLimitDlg : aPrefabController
	{
		/// <summary>
		/// These numbers travel in a scene parameter and are read back by GetCallerSceneName, so
		/// renumbering them breaks the way back to the calling scene.
		/// </summary>
		public enum eCaller
		{
			None = 0,

			Quest = 1,
			Tower = 2,
			Gacha = 3,
			GrowthDetail = 4,
			Smith = 5,
		}

		private cMbUIControlIndexer m_Indexer			= null;
		private cMbUIControlButton m_CloseButton		= null;
		private cMbUIControlButton m_ListButton			= null;
		private UILabel m_Count							= null;

		/// <summary>
		/// Empty means the dialog was closed. Otherwise it holds the scene to open, with its
		/// parameter.
		/// </summary>
		private string m_NextScene = string.Empty;

		public cPrefabControllerCommonUIRuneCapacityLimitDlg(aSceneController parentScene)
			: base(parentScene)
		{
        }

		public string NextScene { get { return this.m_NextScene; } }

		public bool PressClose
		{
			get
			{
				// A release of the close button and the device back button are treated the same.
				return m_CloseButton.State == eBtnState.Release || BackButton;
			}
		}

		public bool PressList
		{
			get
			{
				return m_ListButton.State == eBtnState.Release;
			}
		}

		public IEnumerator Create(eLayer layer = eLayer.UI)
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Common/UIRuneCapacityLimitDlg", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			ab.Unload(false);
		}

		private void SetUp()
		{
			var player = GameManager.ParamManager.Player;
			// The localized format receives the current rune count as argument 0 and the capacity
			// as argument 1.
			var format = Text.Get("CommonRuneCapacityLimitCount");
			int cnt = player.getRuneList().Count;
			int max = player.RuneMax;
			this.m_Count.text = string.Format(format, cnt, max);
		}

		public IEnumerator execute()
		{
			while (!this.IsInitialize) yield return null;

			this.SetUp();

			this.Show();
			SoundManager.PlaySE("se009");

			while (true)
			{
				// 終了ボタン
				if (this.PressClose)
				{
					this.m_NextScene = string.Empty;
					break;
				}

				// ルーン一覧へ
				if (this.PressList)
				{
					// For example, when the dialog is opened from a scene starting with
					// "HomeGacha", this gives "HomeRuneList?FromQapacityLimitDialog=3".
					this.m_NextScene = "HomeRuneList" + this.GetNextSceneParam();
					break;
				}

				yield return null;
			}

			this.Hide();
			while (this.IsPlaying) yield return null;
		}

		private string GetNextSceneParam()
		{
			var sceneName = SceneManager.CurrentSceneName;
			
			// どこから呼ばれたかを調べる
			eCaller no = eCaller.None;
			// The match is by prefix on the current scene name and the first match wins. A scene
			// that matches none of the prefixes gives no parameter.
			if (sceneName.StartsWith("HomeQuestSelect")){ no = eCaller.Quest; }
			else if (sceneName.StartsWith("TowerMain")){ no = eCaller.Tower; }
			else if (sceneName.StartsWith("HomeGacha")){ no = eCaller.Gacha; }
			else if (sceneName.StartsWith("HomeUnitGrowthDetail")){ no = eCaller.GrowthDetail; }
			else if (sceneName.StartsWith("HomeSmith")){ no = eCaller.Smith; }
			
			return (no != eCaller.None) ? "?FromQapacityLimitDialog=" + (int)no : string.Empty;
		}

		public static string GetCallerSceneName(int SceneParam)
		{
			// Reverses GetNextSceneParam: 1 maps back to "HomeQuestSelect", 3 to "HomeGacha", and
			// any unknown value, 0 included, gives an empty string.
			var caller = (eCaller)SceneParam;
			switch (caller)
			{
				case eCaller.Quest:
					return "HomeQuestSelect";
				case eCaller.Tower:
					return "TowerMain?fromKunoichiDetail=true";//kunoichidetailフラグはエラーにならなければOK
				case eCaller.Gacha:
					return "HomeGacha";
				case eCaller.GrowthDetail:
					return "HomeUnitGrowthDetail";
				case eCaller.Smith:
					return "HomeSmith";
			}
			return string.Empty;
		}

		public override void Awake()
		{
			this.m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			this.m_CloseButton	= this.m_Indexer.getUIController<cMbUIControlButton>("CloseButton");
			this.m_ListButton	= this.m_Indexer.getUIController<cMbUIControlButton>("ListButton");

			this.m_Count	= this.m_Indexer.getComponent<UILabel>("Count");

			this.ShowInit();
		}

		public override void Start()
		{
	    	this.InitializeEnd();
		}

		public override void Update()
		{
			if (!this.IsInitialize) return;
			if (this.IsPlaying) return;
		}
	}
}
