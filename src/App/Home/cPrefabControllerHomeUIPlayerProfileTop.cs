/*
 * Runs the player profile top screen. Create builds the name and appeal edit dialogs and a stamina
 * gauge, then this screen's own prefab, and parents the gauge under StaminaGaugeRoot. execute
 * fills every label from the player params, loads the appeal samurai's atlas, shows the screen and
 * fades in. It then polls the buttons each frame: it runs the edit dialogs inline, opens the
 * generic menu, or ends on a chosen scene or on return. After fading out it hides the screen and
 * releases the atlas, and callers read NextScene to decide where to go.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;

	/// <summary>
	/// ホーム>プロフィール>トップ画面プレハブコントローラー.
	/// </summary>
	public class cPrefabControllerHomeUIPlayerProfileTop : aPrefabController
	{
		// ３ケタ
		private const int ItemMax = 999;

		private cPrefabControllerHomeUIPlayerProfileNameEditDlg
			m_NameEditDlg = null;
		private cPrefabControllerHomeUIPlayerProfileAppealEditDlg
			m_AppealEditDlg = null;
		private cMbUIControlIndexer m_Indexer;

		/// <summary>
		/// The samurai whose atlas is currently loaded. It is released before it is replaced and
		/// again when execute ends.
		/// </summary>
		private cSamurai m_AppealSamurai = null;
		/// <summary>
		/// Assigned in Awake from the ParamManager. The labels read its values at the time they are
		/// refreshed.
		/// </summary>
		private cPlayer m_Player = null;
		//ボタン.
		private cMbUIControlButton m_ButtonReturn;
		private bool m_PressReturn = false;
		private cMbUIControlButton m_ButtonAppealEdit;
		private bool m_PressAppealEdit = false;
		private cMbUIControlButton m_ButtonNameEdit;
		private bool m_PressNameEdit = false;
		private cMbUIControlButton m_ButtonMenu;
		private bool m_PressMenu = false;

		// 経験値ゲージ.
		private cMbUIParallelogramSprite m_ExpGauge;
		private UISprite m_Figure;

		private cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;
		private GameObject m_StaminaGaugeRoot;

		/// <summary>
		/// Stays null while the screen stays open. It holds the scene name once execute leaves its
		/// loop.
		/// </summary>
		private string m_NextScene;

		/// <summary>
		///コンストラクタ. 
		/// </summary>
		public cPrefabControllerHomeUIPlayerProfileTop
			(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// プレハブを作成します.
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create()
		{
			// The dialogs and gauge are created before this prefab. Gauge reparenting needs
			// m_StaminaGaugeRoot, which Awake assigns, so it runs after instantiation.
			m_NameEditDlg = new cPrefabControllerHomeUIPlayerProfileNameEditDlg(ParentScene);
			yield return cGameManager.StartCoroutine(m_NameEditDlg.Create());
			
			m_AppealEditDlg = new cPrefabControllerHomeUIPlayerProfileAppealEditDlg(ParentScene);
			yield return cGameManager.StartCoroutine(m_AppealEditDlg.Create());

			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge(ParentScene);
			yield return cGameManager.StartCoroutine(m_UIStaminaGauge.Create(false, false, eLayer.UI));

			// プレハブ作成.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIPlayerProfileTop");
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);

			AddChildPrefabController(m_UIStaminaGauge);

			m_UIStaminaGauge.Object.transform.parent = m_StaminaGaugeRoot.transform;
			m_UIStaminaGauge.Object.transform.localPosition = Vector3.zero;
			m_UIStaminaGauge.Object.transform.localScale = Vector3.one;
		}
		/// <summary>
		/// Awake.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_ButtonReturn = m_Indexer.getComponent<cMbUIControlButton>("Back");
			m_ButtonAppealEdit = m_Indexer.getComponent<cMbUIControlButton>("Edit");
			// 経験値ゲージ.
			m_ExpGauge = m_Indexer.getComponent<cMbUIParallelogramSprite>("ExpGauge");
			// キャラアイコン.
			m_Figure = m_Indexer.getComponent<UISprite>("Samurai");
			// ネームエディットボタン
			m_ButtonNameEdit = m_Indexer.getComponent<cMbUIControlButton>("NameEditButton");
			// メニューボタン.
			m_ButtonMenu = m_Indexer.getComponent<cMbUIControlButton>("MenuButton");

			// スタミナゲージ.
			m_StaminaGaugeRoot = m_Indexer.getGameObject("StaminaGaugeRoot");

			////////////////////////////////

			cGameManager manager = cGameManager.GetInstance();
			m_Player = manager.ParamManager.Player;

			// 最初は表示しない.
			this.ShowInit();			
		}

		/// <summary>
		/// Start.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// Update.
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

			// 戻る.
			this.m_PressReturn = (this.m_ButtonReturn.State == eBtnState.Release);
			// アピール編集.
			this.m_PressAppealEdit = (this.m_ButtonAppealEdit.State == eBtnState.Release);
			// 名前編集.
			this.m_PressNameEdit = (this.m_ButtonNameEdit.State == eBtnState.Release);
			// メニューボタン.
			this.m_PressMenu = (this.m_ButtonMenu.State == eBtnState.Release);
		}

		/// <summary>
		/// 全更新処理
		/// </summary>
		/// <returns></returns>
		private void updatePlayerInfo()
		{
			// プレハブが読み込まれる前はどうしようもないよ.
			if(m_Indexer != null)
			{
				// Does nothing until Awake sets m_Indexer. Each label is found by its indexer name
				// and filled from m_Player.
				updatePlayerName();
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "UserID", delegate(UILabel text) 
				{
					text.text = this.m_Player.ID.ToString();
				});

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Lv", delegate(UILabel text) 
				{
					text.text = this.m_Player.Level.ToString();
				});

				// Shows the experience still needed, clamped at 0. For example, ExpNext 1200 with
				// Exp 1150 shows 50.
				int exp = m_Player.ExpNext - m_Player.Exp;
				if(exp < 0) 	// 通常は上に行くことは決してないが、念のため.
				{
					exp = 0;
				}

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Exp", delegate(UILabel text) 
                                              {
                                              	text.text = string.Format(Text.Get("HomePlayerProfileEXPTitle"),exp);
                                              });
				if(exp < 0)
				{
					m_ExpGauge.power = 1;
				}
				else
				{
					m_ExpGauge.power = this.m_Player.ExpRatio;
				}

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", delegate(UILabel text) 
				{
					text.text = this.m_Player.Money.ToString();
				});

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Stone", delegate(UILabel text) 
				{
					text.text = this.m_Player.Gem.ToString();
				});

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "FriendPT", delegate(UILabel text) 
				{
					text.text = this.m_Player.GachaPoint.ToString();
				});

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Friend", delegate(UILabel text) 
				{
					text.text = this.m_Player.FriendList.Count.ToString();
				});

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "FriendMax", delegate(UILabel text) 
				{
					text.text = string.Format(Text.Get("CommonDenominator"), this.m_Player.FriendSlotCount);
				});
				// Counts are captured before the delegates run. The Over key is used only when the
				// count exceeds the slot count: 101 of 100 uses CommonNumeratorOver, while 100 of
				// 100 does not.
				int samurai_num = m_Player.NormalSamuraiCount;
				int samurai_max = this.m_Player.SamuraiSlotCount;
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "SamuraiNum", delegate(UILabel text) 
				{
					string key = (samurai_num > samurai_max) ? "CommonNumeratorOver" : "CommonNumerator";
					text.text = string.Format(Text.Get(key), samurai_num);
				});

				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "SamuraiMax", delegate(UILabel text) 
				{
					text.text = string.Format(Text.Get("CommonDenominator"), samurai_max);
				});
				// Same rule as the samurai count, applied to weapons and their slots.
				int weapon_num = m_Player.NormalWeaponCount;
				int weapon_max = this.m_Player.WeaponSlotCount;
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "WeaponNum", delegate(UILabel text) 
				{
					string key = (weapon_num > weapon_max) ? "CommonNumeratorOver" : "CommonNumerator";
					text.text = string.Format(Text.Get(key), weapon_num);
				});

				// 勲章数も表示する.
				cUtility.searchIndexAndSetupComponent<UILabel>
					(	m_Indexer, "MedalNum", 
						delegate(UILabel label) 
						{
							int medal = m_Player.Medal;
							label.text = medal.ToString();
						});
				
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "WeaponMax", delegate(UILabel text) 
				{
					text.text = string.Format(Text.Get("CommonDenominator"), weapon_max);
				});
			}
		}

		/// <summary>
		/// Nameの更新処理
		/// </summary>
		/// <returns></returns>
		public void updatePlayerName()
		{
			// Also called alone after the name edit dialog closes, to show the new name.
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "UserName", delegate(UILabel text) 
			{
				text.text = this.m_Player.Name;
			});
		}

		/// <summary>
		/// アピールの更新処理
		/// </summary>
		/// <returns></returns>
		public void updateAppealText()
		{
			// Also called alone after the appeal edit dialog closes.
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Appeal", delegate(UILabel text) 
			{
				text.text = this.m_Player.Comment;
			});
		}

		/// <summary>
		/// アピール侍の更新.
		/// </summary>
		public void updateAppealSamurai()
		{
			// When no appeal samurai is set, a fallback name is shown and the figure is hidden.
			// Otherwise the figure takes the samurai's atlas, which updateAllInformation loads
			// before calling this method.
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "SamuraiName", delegate(UILabel text) 
			{
				if(this.m_AppealSamurai != null)
				{
					text.text = this.m_AppealSamurai.Name;
				}
				else
				{
					text.text = Text.Get("HomePlayerProfileNoSamuraiName");
				}
			});

			if(m_AppealSamurai != null)
			{
				CSTransform.SetSafeActive(m_Figure.gameObject, true);
				m_Figure.atlas = m_AppealSamurai.getAtlas();
			}
			else
			{
				CSTransform.SetSafeActive(m_Figure.gameObject, false);
			}
		}

		/// <summary>
		/// アピールで表示させる侍を設定.
		/// </summary>
		private void setupAppealSamurai()
		{
			// 古いものはリリース.
			releaseAtlasAppealSamurai();

			// The previous samurai's atlas is released before the current appeal samurai is read.
			m_AppealSamurai = cGameManager.GetInstance().ParamManager.Player.AppealSamurai;
		}

		/// <summary>
		/// すべてを更新
		/// </summary>
		/// <returns></returns>
		public IEnumerator updateAllInformation()
		{
			// Order matters: labels first, then the samurai swap releases the old atlas, the new
			// atlas is loaded, and only then is it applied to the figure.
			updatePlayerInfo();
			updateAppealText();
			setupAppealSamurai();

			if(m_AppealSamurai != null)
			{
				yield return cGameManager.StartCoroutine(m_AppealSamurai.loadAtlas());
			}
			updateAppealSamurai();
		}

		/// <summary>
		/// AppealSamuraiを解放する.
		/// </summary>
		private void releaseAtlasAppealSamurai()
		{
			if(m_AppealSamurai != null)
			{
				m_AppealSamurai.releaseAtlas();
			}
		}

		/// <summary>
		/// OnDestroy.
		/// </summary>
		public override void OnDestroy()
		{
		}

		/// <summary>
		/// Clears the next scene and every press flag, so a reused screen does not act on stale
		/// presses.
		/// </summary>
		public void resetButton()
		{
			m_NextScene = null;
			this.m_PressReturn = false;
			this.m_PressAppealEdit = false;
			this.m_PressNameEdit = false;
			this.m_PressMenu = false;
		}

		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns></returns>
		public	IEnumerator	execute()
		{
			
			this.m_NextScene = null;

			// 全データの更新を行う
			yield return cGameManager.StartCoroutine(updateAllInformation());
			// 表示.
			this.Show();

			
			GenericUI.FadeIn();

			// Yields first so Update can record presses. Checks run in priority order: name edit,
			// appeal edit, menu button, open generic menu, and finally a preset scene or return.
			while(true)
			{
				yield return null;
				if(this.PressNameEdit == true)
				{
					// もし、ネームエディットボタンが押されたら、ネームエディットダイアログを開く
					yield return cGameManager.StartCoroutine(m_NameEditDlg.execute());
					// ユーザーネームの表示を更新する
					updatePlayerName();
				}
				else if(this.PressAppealEdit == true)
				{
					// それ以外(主にアピール文編集)が押されたら、通常Dialogを開く
					yield return cGameManager.StartCoroutine(m_AppealEditDlg.execute());
					// 新しく更新されたアピール文を表示する.
					updateAppealText();
				}
				// 'AppealEdit or NameEdit'ボタンがユーザーによって押され、ダイアログが表示されている間は、下記処理を行わない.

				// メニューが押されたら、ショートカットメニューを開く
				else if (this.PressMenu == true)
				{
					// Opens the menu. The following frames go to the next branch while
					// IsGenericMenuShow is true.
					GenericUI.ShowGenericMenu();
				}
				// ショートカットメニューを開いている間は、下記処理を行わない.
				else if (GenericUI.IsGenericMenuShow == true)
				{
					// もし、ジャンプ先Sceneがあるのならループを抜ける
					string next_scene = GenericUI.GetNextSceneName();
					// An empty name means no destination has been chosen in the menu yet.
					if (next_scene != string.Empty)
					{
						this.m_NextScene = next_scene;
						break;
					}
				}
				else
				{
					// Sceneに変更があったら、ループを抜ける
					if (this.m_NextScene != null)
					{
						break;
					}
					else if (this.PressReturn == true)
					{
						// Return and the back button both lead to HomeMain.
						this.m_NextScene = "HomeMain";
						break;
					}
				}
			}

			
				// The loop is left only with m_NextScene set. The fade-out is awaited before the
				// screen is hidden.
				GenericUI.FadeOut();
				
			
			while(GenericUI.IsFadePlaying)
			{
				yield return null;
			}

			// 非表示にする.
			this.Hide();

			// 表示させていたポートレイトのAtlasをリリース.
			releaseAtlasAppealSamurai();
		}
		/// <summary>
		/// 次シーン.
		/// </summary>
		public	string	NextScene
		{
			get
			{
				return this.m_NextScene;
			}
		}
		/// <summary>
		/// 戻るボタンが押されたか.
		/// </summary>
		public	bool	PressReturn
		{
			get
			{
				// Also true while BackButton is pressed, not only the on-screen return button.
				return this.m_PressReturn || BackButton;
			}
		}
		/// <summary>
		/// アピール編集ボタンが押されたか.
		/// </summary>
		public	bool	PressAppealEdit
		{
			get
			{
				return this.m_PressAppealEdit;
			}
		}
		/// <summary>
		/// 名前編集ボタンが押されたか.
		/// </summary>
		public	bool	PressNameEdit
		{
			get
			{
				return this.m_PressNameEdit;
			}
		}

		/// <summary>
		/// メニューボタンが押されたか.
		/// </summary>
		public bool PressMenu
		{
			get
			{
				return this.m_PressMenu;
			}
		}
	}
}
