/*
 * Shows the evolution screen for a base weapon. The left side holds its current status, the right
 * side a preview of the evolved status, and the screen also lists up to six required materials
 * with held counts, the player's money and the evolution cost. Create builds the two status
 * windows, the thumbnail array and the prefab, and docks the status windows into Window_LT and
 * Window_RT; SetUp then fills everything for one weapon. Update turns button releases into
 * per-frame flags that callers poll through PressExec, PressBaseChange, PressMaterial and the
 * special and personal properties, and ReleaseThumb frees all thumbnail resources.
 */
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// コントローラ　進化母材リスト
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithEvolMaterials : aPrefabController
	{
		/// <summary>
		/// 母材は6まで
		/// </summary>
		private const int MATERIALS_MAX = 6;
		/// <summary>
		/// のサムネ
		/// </summary>
		private const float MATERIALS_SCALE = 0.6f;

		// 武器強化(母材選択)----------------
		/// <summary>
		/// インデクサー
		/// </summary>
		private cMbUIControlIndexer m_Indexer;
		/// <summary>
		/// [I]武器屋の施設
		/// </summary>
		private cFacilitySmith m_Smith;
		/// <summary>
		/// 進化実行ボタン
		/// </summary>
		private cMbUIControlButton m_ExecButton;
		/// <summary>
		/// [I] 進化実行ボタン
		/// </summary>
		private bool m_Exec = false;
		/// <summary>
		/// ベース武器変更ボタン
		/// </summary>
		private cMbUIControlButton m_BaseChangeButton;
		/// <summary>
		/// [I] ベース武器変更ボタン
		/// </summary>
		private bool m_PressBaseChange = false;
		/// <summary>
		/// [I]ベース武器
		/// </summary>
		private cWeapon m_BaseWeapon;
		/// <summary>
		/// ベース武器ステータス
		/// </summary>
		private cPrefabControllerHomeUIFacilitySmithWeaponStatus m_BaseWeaponStatus;
		/// <summary>
		/// 武器ステータス進化結果
		/// </summary>
		private cPrefabControllerHomeUIFacilitySmithWeaponStatus m_AfterWeaponStatus;
		/// <summary>
		/// セルアイテムのリスト
		/// </summary>
		private cItem[] m_Material = new cItem[MATERIALS_MAX];
		/// <summary>
		/// セルアイテム
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_CellItem = new cPrefabControllerCommonItemThumb[MATERIALS_MAX];
		/// <summary>
		/// 所持アイテムの母材表示
		/// </summary>
		private GameObject[] m_Possession = new GameObject[MATERIALS_MAX];
		/// <summary>
		/// 所持アイテムの母材表示数
		/// </summary>
		private UILabel[] m_PossessionNum = new UILabel[MATERIALS_MAX];
		/// <summary>
		/// ベース武器ステータス : の方をおしたか
		/// </summary>
		public bool PressBaseChange
		{
			// True only in a frame where Update saw the base-change button released.
			get { return m_PressBaseChange; }
		}
		/// <summary>
		/// 母材ID :　どの母材ボタンを押したか
		/// </summary>
		public eWeaponProgressItem PressMaterialID
		{ get; private set; }

		/// <summary>
		/// 【左】: このステータスの必殺技を押したか。
		/// </summary>
		public bool PressSpecialLeft
		{
			// These left and right properties forward the pressed state of the base and preview
			// status windows, so they can be read only after Create has built both windows.
			get { return this.m_BaseWeaponStatus.PressSpecial; }
		}
		/// <summary>
		/// 【右】: このステータスの必殺技を押したか。
		/// </summary>
		public bool PressSpecialRight
		{
			get { return this.m_AfterWeaponStatus.PressSpecial; }
		}
		/// <summary>
		/// 【左】: このステータスの肩書きを押したか。
		/// </summary>
		public bool PressPersonalLeft
		{
			get { return this.m_BaseWeaponStatus.PressPersonal; }
		}
		/// <summary>
		/// 【右】: このステータスの肩書きを押したか。
		/// </summary>
		public bool PressPersonalRight
		{
			get { return this.m_AfterWeaponStatus.PressPersonal; }
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerHomeUIFacilitySmithEvolMaterials(aSceneController parentScene)
			: base(parentScene)
		{
		}

		public IEnumerator Create()
		{
			// 武器屋の施設
			m_Smith = GameManager.ParamManager.Smith;
			// 武器ステータス
			this.m_BaseWeaponStatus = new cPrefabControllerHomeUIFacilitySmithWeaponStatus(this.ParentScene);
			// Both status windows are created before the prefab, but they are attached further
			// below, because their target window objects are looked up through m_Indexer.
			yield return cGameManager.StartCoroutine(this.m_BaseWeaponStatus.Create());
			this.m_AfterWeaponStatus = new cPrefabControllerHomeUIFacilitySmithWeaponStatus(this.ParentScene);
			yield return cGameManager.StartCoroutine(this.m_AfterWeaponStatus.Create());

			// サムネール作成
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_CellItem, eLayer.UI, MATERIALS_SCALE, 0));
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFacilitySmithEvolMaterials", false);
			// ローディング待ち
			while (ab.IsLoading)
			{
				yield return null;
			}
			// GameObject作成
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			// アンロード
			ab.Unload(false);

			//追加・親子付け
			UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
			for (int i = 0; i < MATERIALS_MAX; ++i)
			{
				AddChildPrefabController(m_CellItem[i]);
				// Each thumbnail becomes a child controller under Grid so RepositionItem can lay
				// them out.
				m_CellItem[i].Object.transform.parent = grid.transform;
			}

			//絶対座標なので、配置を修正
			this.AddChildPrefabController(this.m_BaseWeaponStatus);
			var tmp_Win = this.m_Indexer.getGameObject("Window_LT");
			// The status windows use absolute coordinates, so each is rooted under its window
			// object and its local position is reset to zero to sit at that window's origin.
			this.m_BaseWeaponStatus.setRootObject(tmp_Win, false, true);
			this.m_BaseWeaponStatus.Object.transform.localPosition = UnityEngine.Vector3.zero;
			this.AddChildPrefabController(this.m_AfterWeaponStatus);
			tmp_Win = this.m_Indexer.getGameObject("Window_RT");
			this.m_AfterWeaponStatus.setRootObject(tmp_Win, false, true);
			this.m_AfterWeaponStatus.Object.transform.localPosition = UnityEngine.Vector3.zero;
		}

		public IEnumerator SetUp(cWeapon weapon)
		{
			this.m_BaseWeapon = weapon;
			this.m_BaseWeaponStatus.SetUp(eHomeSmithWeaponStatusMode.EvolutionBase, this.m_BaseWeapon);
			// 進化後ステータス を一旦作ってセットする
			cWeapon tmp_w;
			// calcWeaponEvoltion hands back a temporary weapon through tmp_w; it feeds only the
			// right-hand preview, passed together with the base weapon.
			this.m_Smith.calcWeaponEvoltion(this.m_BaseWeapon, out tmp_w);
			// tmp_w の見た目を変化後にしておく
			this.m_AfterWeaponStatus.SetUp(eHomeSmithWeaponStatusMode.TemporaryEvolResult, tmp_w, this.m_BaseWeapon);
			

			//母材のセット
			yield return cGameManager.StartCoroutine(SetMaterials());

			//お金をセット
			this.UpdateMoney();
			// UpdateCost reads m_BaseWeapon, so it must run after the weapon has been assigned at
			// the top of SetUp.
			this.UpdateCost();
		}

		public void UpdateMoney()
		{
			// 所持金
			cPlayer player = GameManager.ParamManager.Player;
			// The label text is written inside the callback that searchIndexAndSetupComponent runs
			// for the Money label.
			this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Money", (label) =>
			{
				label.text = player.Money.ToString();
			});
		}
		public void UpdateCost()
		{
			int money = GameManager.ParamManager.Player.Money;
			int cost = this.m_Smith.GetEvolutionCost(this.m_BaseWeapon);
			this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Cost", (text) =>
			{
				// Only a strictly larger cost uses the pink format: cost 800 with money 500 is
				// pink, while cost 500 with money 500 is shown plainly.
				if (cost > money)
				{
					text.text = string.Format(Text.Get("SmithTextPink"), cost);
				}
				else
				{
					text.text = cost.ToString();
				}
			});

			// 足りないなら押せなくする
			bool tmp_canEvol = true;
			// Evolution needs all three conditions: money at least the cost, the materials check
			// passing and CheckLevelMax true. Failing any one switches the button to CautionGuide
			// mode instead of Normal.
			if ((money < cost) || (!this.m_Smith.CheckEvolMaterials(this.m_BaseWeapon)) || (!this.m_BaseWeapon.CheckLevelMax()))
			{
				tmp_canEvol = false;
			}
			this.m_ExecButton.Mode = tmp_canEvol ? eBtnInputMode.Normal : eBtnInputMode.CautionGuide;

			// 進化不可メッセージ
			UILabel tmp_shortageMessage = this.m_Indexer.getComponent<UILabel>("ShortageMes");
			CSTransform.SetSafeActive(tmp_shortageMessage.gameObject, !tmp_canEvol);
			// メッセージの内容を変化させる
			if (!tmp_canEvol)
			{
				// Only one reason is shown, checked in the order level, materials, money; for
				// example, with the level reached, materials held, money 500 and cost 800, the
				// money message appears.
				if (!this.m_BaseWeapon.CheckLevelMax())
				{
					// レベル未達成
					tmp_shortageMessage.text = Text.Get("SmithShortageMesLevel");
				}
				else if (!this.m_Smith.CheckEvolMaterials(this.m_BaseWeapon))
				{
					// 母材不足
					tmp_shortageMessage.text = Text.Get("SmithShortageMesMaterial");
				}
				else if (money < cost)
				{
					// 所持金足りない
					tmp_shortageMessage.text = Text.Get("SmithShortageMesMoney");
				}
			}
		}

		/// <summary>
		/// 母材をセットする
		/// </summary>
		private IEnumerator SetMaterials()
		{
			//進化条件の判定
			bool[] enough = new bool[MATERIALS_MAX];
			//武器情報と母材数を与えて、足りているか判定します
			m_Smith.CheckEvolutionMaterials(m_BaseWeapon, enough);

			for (int i = 0; i < MATERIALS_MAX; ++i)
			{
				eWeaponProgressItem wpi = m_BaseWeapon.Data.getProgressItem(i);
				// A filled slot gets its item, its held count and a button that is Normal only
				// when enough[i] is true and Disable otherwise.
				if (wpi != eWeaponProgressItem.None)
				{
					//あったとき
					m_CellItem[i].Show(0f);
					CSTransform.SetSafeActive(m_Possession[i], true);
					cItem item = new cItem(eItemCategory.WeaponProgress, (uint)wpi);
					m_Material[i] = item;
					//アイテム情報のセット
					m_CellItem[i].setItem(m_Material[i], eItemThumbType.Simple);
					//所持数のセット
					this.SetPossession(i, enough[i]);
					// 足りていれば押せる
					m_CellItem[i].setButtonMode(enough[i] ? eBtnInputMode.Normal : eBtnInputMode.Disable);
				}
				else
				{
					//空の場合はこっち
					m_Material[i] = null;
					// An empty slot gets a null item and a disabled button, replacing whatever an
					// earlier SetUp left in that slot.
					m_CellItem[i].setItem(m_Material[i], eItemThumbType.Simple);
					m_CellItem[i].Hide(0f);
					CSTransform.SetSafeActive(m_Possession[i], false);
					m_CellItem[i].setButtonMode(eBtnInputMode.Disable);
				}
				if (m_Material[i] != null)
				{
					// Atlases load one slot at a time, and only for slots holding a material.
					yield return cGameManager.StartCoroutine(m_CellItem[i].loadAtlas());
				}

			}
		}

		/// <summary>
		/// 所持数のセット
		/// </summary>
		public void SetPossession(int index, bool enough)
		{
			int possessionCount = 0;
			//所持数の取得
			cPlayer player =GameManager.ParamManager.Player;
			cItemList playerItem = player.ItemList;
			// Requires m_Material[index] to be non-null, which SetMaterials ensures by calling
			// this only for filled slots; a material the player doesn't hold shows a count of 0.
			cItem item = playerItem.find(eItemCategory.WeaponProgress, m_Material[index].ID);
			if (item != null)
			{
				possessionCount = item.Count;
			}

			//不足しているときは不足用の書式
			string format = enough ? "CommonPossessionFormatSimple" : "CommonPossessionFormatSimpleShortage";
			m_PossessionNum[index].text = string.Format(Text.Get(format), possessionCount);
		}

		/// <summary>
		/// アイテムの位置を再設定
		/// </summary>
		public void RepositionItem()
		{
			// グリッドを再設定する
			m_Indexer.getComponent<UIGrid>("Grid").Reposition();
		}

		/// <summary>
		/// 進化実行
		/// </summary>
		public bool PressExec()
		{
			// True only in the frame when Update saw the exec button released, so callers must
			// poll every frame.
			return m_Exec;
		}
		/// <summary>
		/// 母材ボタンを押したか
		/// </summary>
		public bool PressMaterial()
		{
			// Only the first pressed thumbnail in slot order is reported; when none is pressed,
			// PressMaterialID keeps its earlier value.
			var tmp_item = this.m_CellItem.FirstOrDefault(x => x.Press);
			if (tmp_item == null)
			{
				return false;
			}
			// Item.ID comes from the cItem that SetMaterials built from the progress item, so this
			// cast recovers that eWeaponProgressItem.
			this.PressMaterialID = (eWeaponProgressItem)tmp_item.Item.ID;
			return true;
		}

		/// <summary>
		/// 母材リソースの開放
		/// </summary>
		public IEnumerator ReleaseThumb()
		{
			ArrayList corList = new ArrayList();
			// The release coroutines of both status windows and all six thumbnails are pooled and
			// advanced together each frame while cCoroutine.Run reports work left.
			cCoroutine.Pool(this.m_BaseWeaponStatus.ReleaseThumb(), corList);
			cCoroutine.Pool(this.m_AfterWeaponStatus.ReleaseThumb(), corList);
			for (int i = 0; i < m_CellItem.Length; i++)
			{
				cCoroutine.Pool(m_CellItem[i].releaseAtlas(), corList);
			}
			while (cCoroutine.Run(corList))
			{
				yield return null;
			}
		}

		/// <summary>
		/// 実行前初期化
		/// </summary>
		public override void Awake()
		{
			this.m_childHideOff = true;

			//コントローラ取得
			this.m_Indexer  = Object.GetComponent<cMbUIControlIndexer>();
			this.m_ExecButton= this.m_Indexer.getUIController<cMbUIControlButton>("ExecButton");
			this.m_BaseChangeButton = this.m_Indexer.getUIController<cMbUIControlButton>("BaseChangeButton");

			//母材テロップの方
			for (int i = 0; i < m_Possession.Length; i++)
			{
				// Objects are found by name suffix 0 to 5, matching the slot index SetMaterials
				// uses.
				m_Possession[i] = m_Indexer.getGameObject("Possession" + i);
				m_PossessionNum[i] = m_Indexer.getComponent<UILabel>("PossessionNum" + i);
			}
			
			ShowInit();
		}

		/// <summary>
		/// 実行後初期化
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}
			// Button states are not sampled while IsPlaying is true, so the flags keep their last
			// values during that time.
			if (this.IsPlaying)
			{
				return;
			}

			// 進化実行
			m_Exec = (m_ExecButton.State == eBtnState.Release);
			// ベース武器変更
			m_PressBaseChange = (m_BaseChangeButton.State == eBtnState.Release);
		}
		/// <summary>
		/// 指定ステータスのポップアップを表示
		/// </summary>
		/// <param name="isRight">trueなら右、falseなら左</param>
		public IEnumerator ExecuteUniquePopup(bool isRight)
		{
			// True selects the right-hand preview window, false the left-hand base window.
			var tmp_Win = (isRight ? this.m_AfterWeaponStatus : m_BaseWeaponStatus);
			yield return tmp_Win.ExecuteUniquePopup();
		}
		/// <summary>
		/// 指定ステータスの肩書きを表示
		/// </summary>
		/// <param name="isRight">trueなら右、falseなら左</param>
		public IEnumerator ExecutePersonalPopup(bool isRight)
		{
			var tmp_Win = (isRight ? this.m_AfterWeaponStatus : m_BaseWeaponStatus);
			yield return tmp_Win.ExecutePersonalPopup();
		}
	}
}
