/*
 * Shows a yes/no confirmation dialog for a weapon. The dialog lists up to six of the weapon's
 * evolution materials, each with how many the player holds. Create builds the thumbnail array and
 * the prefab once and parents the thumbnails under the Grid object. Each execute call then runs
 * one round: SetUp resets the input flags and fills the material slots, and the dialog is shown
 * and polled every frame until Update has flagged yes or PressNo reports no. The dialog then
 * hides, waits for IsPlaying to clear and releases the thumbnail atlases, and the outcome is read
 * afterwards through DlgResult.
 */
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// コントローラ　進化母材テロップ
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithEvolDialog : aPrefabController
	{
		/// <summary>
		/// 母材は6まで
		/// </summary>
		private const int MATERIALS_MAX = 6;
		/// <summary>
		/// のサムネ
		/// </summary>
		private const float THUMB_SCALE = 0.6f;

		// 武器強化(母材選択)----------------
		/// <summary>
		/// インデクサー
		/// </summary>
		private cMbUIControlIndexer m_Indexer;
		/// <summary>
		/// はいボタン
		/// </summary>
		private cMbUIControlButton m_YesButton;
		/// <summary>
		/// [I] はいボタン
		/// </summary>
		private bool m_Yes = false;
		/// <summary>
		/// いいえボタン
		/// </summary>
		private cMbUIControlButton m_NoButton;
		/// <summary>
		/// [I] いいえボタン
		/// </summary>
		private bool m_No = false;
		/// <summary>
		/// 母材リスト
		/// </summary>
		private cItem[] m_Material = new cItem[MATERIALS_MAX];
		/// <summary>
		/// 母材アイコン
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_MaterialIcon = new cPrefabControllerCommonItemThumb[MATERIALS_MAX];
		/// <summary>
		/// 所持アイテムの母材表示
		/// </summary>
		private GameObject[] m_Possession = new GameObject[MATERIALS_MAX];
		/// <summary>
		/// 所持アイテムの母材表示数
		/// </summary>
		private UILabel[] m_PossessionNum = new UILabel[MATERIALS_MAX];

		/// <summary>
		/// [I]武器屋の施設
		/// </summary>
		private cFacilitySmith m_Smith;
		/// <summary>
		/// [I]ベース武器
		/// </summary>
		private cWeapon m_BaseWeapon;
		/// <summary>
		/// True only when the last execute round ended through the yes button; SetUp sets it back
		/// to false at the start of each round.
		/// </summary>
		private bool m_DlgResult;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerHomeUIFacilitySmithEvolDialog(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// Thumbnails are created before the prefab is instantiated, and the Grid lookup below
		/// reads m_Indexer, so Awake must have assigned it by the time InstantiatePrefabUI returns.
		/// </summary>
		public IEnumerator Create()
		{
			// サムネール作成
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_MaterialIcon, eLayer.UI, THUMB_SCALE, 0));
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFacilitySmithEvolDialog", false);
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
			GameObject grid = m_Indexer.getGameObject("Grid");
			for (int i = 0; i < MATERIALS_MAX; ++i)
			{
				// Each of the six thumbnails is registered as a child controller and reparented
				// under Grid, so the Grid reposition in RepositionItem can lay them out.
				AddChildPrefabController(m_MaterialIcon[i]);
				m_MaterialIcon[i].Object.transform.parent = grid.transform;
			}
		}

		public IEnumerator SetUp(cWeapon weapon)
		{
			//データ、入力初期化
			m_DlgResult = false;
			// Clears the yes flag and button state from a previous round; m_Yes is never cleared
			// anywhere else, so without this a new execute would end at once on the old press.
			m_YesButton.Reset();
			m_Yes = false;
			m_NoButton.Reset();
			m_No = false;
			m_BaseWeapon = weapon;

			//母材のセット
			yield return cGameManager.StartCoroutine(SetMaterials());
		}


		/// <summary>
		/// 母材をセットする
		/// </summary>
		private IEnumerator SetMaterials()
		{
			//進化条件の判定
			bool[] enough = new bool[MATERIALS_MAX];
			// The enough array is handed over to be filled per slot and is read below as
			// enough[i], next to getProgressItem(i) for the same slot index.
			m_Smith.CheckEvolutionMaterials(m_BaseWeapon, enough);

			for (int i = 0; i < MATERIALS_MAX; ++i)
			{
				eWeaponProgressItem wpi = m_BaseWeapon.Data.getProgressItem(i);
				// A slot whose progress item is None is empty: its thumbnail and possession label
				// are hidden and m_Material[i] becomes null.
				if (wpi != eWeaponProgressItem.None)
				{
					m_MaterialIcon[i].Show(0f);
					CSTransform.SetSafeActive(m_Possession[i], true);
					cItem item = new cItem(eItemCategory.WeaponProgress, (uint)wpi);
					m_Material[i] = item;
					//所持数のセット
					this.SetPossession(i,enough[i]);
				}
				else
				{
					//空の場合はこっち
					m_Material[i] = null;
					m_MaterialIcon[i].Hide(0f);
					CSTransform.SetSafeActive(m_Possession[i], false);
				}
				// Also runs for empty slots, passing null; in this dialog the material icons never
				// respond to taps.
				m_MaterialIcon[i].setItem(m_Material[i], eItemThumbType.Simple);
				//母材アイコンのボタンを反応なし
				m_MaterialIcon[i].setButtonMode(eBtnInputMode.NoInput);
				if (m_Material[i] != null)
				{
					// Atlases load one slot at a time, and only for slots holding a material.
					yield return cGameManager.StartCoroutine(m_MaterialIcon[i].loadAtlas());
				}
			}
		}

		/// <summary>
		/// 所持数のセット
		/// </summary>
		public void SetPossession(int index, bool enough)
		{
			// Requires m_Material[index] to be non-null, which SetMaterials ensures by calling
			// this only for filled slots; a material the player doesn't hold shows a count of 0.
			int possessionCount = 0;
			//所持数の取得
			cPlayer player =GameManager.ParamManager.Player;
			cItemList playerItem = player.ItemList;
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
			// Shows filled slots and hides empty ones, then asks both grids to reposition their
			// children after the visibility change.
			for (int i = 0; i < m_Material.Length; i++)
			{
				if (m_Material[i] != null)
				{
					m_MaterialIcon[i].Show(0);
				}
				else
				{
					m_MaterialIcon[i].Hide(0);
				}
			}
			for (int i = m_Material.Length; i < MATERIALS_MAX; i++)
			{
				m_MaterialIcon[i].Hide(0);
			}
			// グリッドを再設定する
			m_Indexer.getGameObject("Grid").GetComponent<UIGrid>().Reposition();
			m_Indexer.getGameObject("PossessionGrid").GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// 母材リソースの開放
		/// </summary>
		public IEnumerator ReleaseThumb()
		{
			// Release coroutines for all thumbnails are pooled and advanced together each frame
			// while cCoroutine.Run reports work left.
			ArrayList corList = new ArrayList();
			for (int i = 0; i < m_Material.Length; i++)
			{
				cCoroutine.Pool(m_MaterialIcon[i].releaseAtlas(), corList);
			}
			while (cCoroutine.Run(corList))
			{
				yield return null;
			}
		}

		/// <summary>
		/// はい
		/// </summary>
		public bool PressYes()
		{
			return m_Yes;
		}

		/// <summary>
		/// いいえ
		/// </summary>
		public bool PressNo()
		{
			// The base-class BackButton also counts as no.
			return m_No || BackButton;
		}
		public bool DlgResult
		{
			get { return m_DlgResult; }
		}

		public IEnumerator execute(cWeapon baseweapon)
		{
			yield return cGameManager.StartCoroutine(SetUp(baseweapon));

			Show(0);

			// アイテムの位置を再設定
			RepositionItem();

			for(;;)
			{
				// Yes is checked first, so if both flags are set in the same frame the result is
				// true.
				if (PressYes())
				{
					m_DlgResult = true;
					break;
				}
				else if (PressNo())
				{
					m_DlgResult = false;
					break;
				}
				yield return null;
			}

			// The IsPlaying wait below makes sure thumbnails are released only after the hide
			// transition has finished.
			Hide(0);

			// 完全に遷移完了するまで待つ
			while (IsPlaying)
			{
				yield return null;
			}

			yield return cGameManager.StartCoroutine(ReleaseThumb());

		}

		/// <summary>
		/// 実行前初期化
		/// </summary>
		public override void Awake()
		{
			this.m_childHideOff = true;
			//コントローラ取得
			this.m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			this.m_YesButton = this.m_Indexer.getUIController<cMbUIControlButton>("YesButton");
			this.m_NoButton = this.m_Indexer.getUIController<cMbUIControlButton>("NoButton");

			//母材テロップの方
			for (int i = 0; i < m_Possession.Length; i++)
			{
				// Objects are found by name suffix 0 to 5, matching the slot index SetMaterials
				// uses.
				m_Possession[i] = m_Indexer.getGameObject("Possession" + i);
				m_PossessionNum[i] = m_Indexer.getComponent<UILabel>("PossessionNum" + i);
			}
			// 武器屋の施設
			m_Smith = GameManager.ParamManager.Smith;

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
			// Input is ignored until initialization ends and while IsPlaying is true.
			if (!this.IsInitialize)
			{
				return;
			}
			if (this.IsPlaying)
			{
				return;
			}

			// はいボタンを押したときのボイス
			if (m_YesButton.State == eBtnState.Release)
			{
				// m_Yes is latched and stays true until SetUp clears it, whereas m_No below is
				// recomputed every frame and is true only in a frame where the no button reports
				// Release.
				SoundManager.PlayVoice("npc_kaji_kakutei-k_0010_R", false);
				m_Yes = true;
			}
			m_No = (m_NoButton.State == eBtnState.Release);
		}
	}
}
