/*
 * Shows a panel that lists up to five enemies, with close and cancel buttons and a resistance
 * button on each row. Create is a coroutine. It loads the bundles, instantiates five row
 * controllers and the panel itself, and loads thumbnail atlases for the enemies to be shown. It
 * then parents each row under its Member root and fills it. execute waits for initialization,
 * shows the panel and polls once per frame. A row's resistance button opens a resistance popup for
 * that enemy. Close, cancel or back ends the loop and hides the panel. Update recomputes the close
 * flag that execute reads.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

using Debug = UnityEngine.Debug;

namespace Samurai.App.Battle
{
	// ************************************************************ //
	//! バトル中の画面右上あたりに出る敵の詳細情報一覧のコントローラクラスです
	// ************************************************************ //
	public class cPrefabControllerBattleUIEnemyDetail : aPrefabController
	{
		/// <summary>
		/// Fixed row count. The prefab must contain nodes Member1 to Member5, and Create always
		/// builds this many rows.
		/// </summary>
		private const int MemberMax = 5;	//!< 表示する敵の最大数
		
		private cPrefabControllerBattleUIEnemyDetailOne[] m_Member;		//!< 敵表示用の子コントローラを保持します
		private GameObject[] m_MemberRoot;			//!< 表示をレイアウトするためのルートゲームオブジェクトを保持します
		private cMbUIControlButton m_CloseButton;	//!< 「閉じる」ボタンを保持します
		private cMbUIControlButton m_CancelButton;	//!< キャンセルボタンを保持します
		private eLayer m_Layer;						//!< このプレハブのレイヤー
		/// <summary>
		/// Recomputed on every Update from the two buttons, so it reflects the latest frame rather
		/// than latching a press.
		/// </summary>
		private bool m_ClosePress;					//!< 「閉じる」ボタンが押されているかどうか

		// ************************************************************ //
		//! @brief 本クラスのコンストラクタです
		// ************************************************************ //
		public cPrefabControllerBattleUIEnemyDetail(aSceneController parentScene)
			: base(parentScene)
		{
		}

		// ************************************************************ //
		//! @brief 「閉じる」ボタンが押されたか
		// @retval true  「閉じる」ボタンが押されました
		// @retval false 押されていません
		// ************************************************************ //
		bool ClosePress
		{
			get { return m_ClosePress; }
		}

		// ************************************************************ //
		//! @brief 初期化を行います
		// ************************************************************ //
		public override void Awake()
		{
			cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton = Indexer.getGameObject("Close").GetComponent<cMbUIControlButton>();
			m_CancelButton = Indexer.getGameObject("Cancel").GetComponent<cMbUIControlButton>();
			m_MemberRoot = new GameObject[MemberMax];
			for (int i = 0; i < MemberMax; ++i)
			{
				// Names are 1-based, so index 0 looks up Member1 and index 4 looks up Member5.
				m_MemberRoot[i] = Indexer.getGameObject("Member" + (i + 1).ToString());
			}

			ShowInit();
		}

		// ************************************************************ //
		//! @brief 初回処理を行います
		// ************************************************************ //
		public override void Start()
		{
			InitializeEnd();
		}

		// ************************************************************ //
		//! @brief whileで回る処理を記述します
		// ************************************************************ //
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}

			// Either button counts as closing.
			m_ClosePress = m_CloseButton.State == eBtnState.Release || m_CancelButton.State == eBtnState.Release;
		}

		// ************************************************************ //
		//! @brief 敵のプレビューを表示します
		// @param   enemies		敵リスト
		// @param   layer		レイヤー
		// ************************************************************ //
		public IEnumerator Create(cEnemy[] enemies, eLayer layer = eLayer.UI)
		{
			// Stored so that the rows, the panel and any resistance popup opened from execute
			// share one layer.
			m_Layer = layer;
			
			//
			//MemberMax 体を超える分は表示しません
			int Count = enemies.Length >= MemberMax ? MemberMax : enemies.Length;

			// All five rows are built even when there are fewer enemies, so the unused rows can
			// show their blank state.
			m_Member = new cPrefabControllerBattleUIEnemyDetailOne[MemberMax];

			//
			//コントローラーを準備します
			cResourceManager rm = ParentScene.ResourceManager;
			// The binder stays held until the last step of Create, after all instantiation is
			// done.
			cAssetBundleBinder Binder = rm.LoadBinder("UI/Battle", new string[]{
				"UIEnemyDetail",
				"UIEnemyDetailOne",
			});
			while (Binder.IsLoading)
			{
				yield return null;
			}

			//
			//「敵」用のプレハブを作ります
			cAssetBundle ab = rm.Load("UI/Battle/UIEnemyDetailOne", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			for (int i = 0; i < MemberMax; i++)
			{
				m_Member[i] = new cPrefabControllerBattleUIEnemyDetailOne(ParentScene);
				// Every row is instantiated from the same loaded object before the bundle is
				// unloaded.
				rm.InstantiatePrefabUI(ab.Object, m_Member[i], m_Layer);
			}
			ab.Unload(false);

			//
			//画面全体のレイアウト用のハコを表示
			ab = rm.Load("UI/Battle/UIEnemyDetail", false);
			while (ab.IsLoading)
			{
				yield return null;
			}

			// The panel is bound to this controller itself. The placement loop below relies on the
			// m_MemberRoot entries gathered in its Awake.
			rm.InstantiatePrefabUI(ab.Object, this, m_Layer);
			ab.Unload(false);

			//
			//サムネ画像をロードします
			System.Collections.ArrayList CorList = new System.Collections.ArrayList();
			for (int i = 0; i < Count; ++i)
			{
				cEnemy Enemy = enemies[i];
				if (Enemy == null)
				{
					continue;
				}
				// Thumbnail loads for every non-null shown enemy are pooled and then driven
				// together until cCoroutine.Run returns false.
				cCoroutine.Pool(Enemy.loadThumbAtlas(), CorList, false);
			}
			while (cCoroutine.Run(CorList, 50))
			{
				yield return null;
			}

			//
			// 敵の画像をセットして行きます
			for (int i = 0; i < MemberMax; ++i)
			{
				// Rows at or past Count receive null and show as blank. With three enemies, rows 4
				// and 5 are blank but still numbered 4 and 5.
				cEnemy Enemy = i >= Count ? null : enemies[i];
				m_Member[i].Object.transform.parent = m_MemberRoot[i].transform;
				m_Member[i].Object.transform.localPosition = Vector3.zero;
				m_Member[i].Object.transform.localScale = Vector3.one;
				m_Member[i].SetEnemy(Enemy);
				m_Member[i].SetNumber(i + 1);
				AddChildPrefabController(m_Member[i]);

				if (Enemy != null)
				{
					// This releases the reference taken for loading. SetEnemy has already added
					// its own reference, so the row keeps the atlas until it resets its enemy.
					Enemy.releaseThumbAtlas();
				}
			}

			Binder.Release();
		}

		// ************************************************************ //
		//! @brief 実行処理です
		// ************************************************************ //
		public IEnumerator execute()
		{
			//
			//準備ができるまで待ちます
			while (!IsInitialize)
			{
				yield return null;
			}

			Show(0.0f);
			SoundManager.PlaySE("se009");

			while (true)
			{
				yield return null;

				cEnemy pressResist_Enemy = null;
				// The first row whose resistance button reports Release wins, and later rows are
				// not checked on that frame.
				for (int iEnemy = 0; iEnemy < m_Member.Length; iEnemy++)
				{
					if (m_Member[iEnemy].PressResist)
					{
						pressResist_Enemy = m_Member[iEnemy].Enemy;
						break;
					}
				}

				// Closing is tested before the popup, so a close and a resistance press on the
				// same frame only close the panel.
				if ( ClosePress
				||   BackButton )
				{
					break;
				}

				if (pressResist_Enemy != null)
				{
					// The popup coroutine runs to completion before polling resumes.
					yield return cPrefabControllerCommonUIResistance.ExecuteResistancePopup(ParentScene, pressResist_Enemy, m_Layer);
				}
			}

			Hide(0.0f);
			SoundManager.PlaySE("se003");

			// The caller regains control only after the hide animation has stopped playing.
			while (IsPlaying)
			{
				yield return null;
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}
