/*
 * Runs the result scene for three gacha types: samurai single, samurai ten-pull and free point.
 * Load prepares debug data and the sequence data controller. Exec collects the prizes, runs the
 * init for the current category, then plays each prize's list of encoded states through the cut
 * processor `cp`, switching cut objects and waiting on `cp.animation_end`. End releases the
 * samurai atlases and voices, or disposes the loaded prize images. The public handlers read shared
 * state when they are called: `displayPrizeID` selects the prize in every per-prize list,
 * `updataMirrorColorId` steps through that prize's mirror colors, and the skip flags let taps
 * shorten or end the sequence.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common; //利用したいNameSpace
using Samurai.App.Battle;//サムライ管理用NameSpace

/**
 * 制作サンプルメインシーン
 */
namespace Samurai.App.Demo {
	public class cMbDemoSceneSamuraiAndFreeGachaCutMain : aMbDemoScene {
		/// <summary>
		/// Replaced with one of the three serialized cut lists during init. Exec then indexes it by
		/// `cp.cutId`, so its order must match the cut numbers encoded in the state values.
		/// </summary>
		List<GameObject> cutObjectList = new List<GameObject> ();//シーケンスで使用するカットのリスト
		//サムライ単発ガチャシーケンスで使用するカットのリスト
		[Tooltip("サムライ単発ガチャシーケンスで使用するカット")][SerializeField]List<GameObject> samuraiSingleCutList = new List<GameObject> ();
		//サムライ１０連ガチャシーケンスで使用するカットのリスト
		[Tooltip("サムライ１０連ガチャシーケンスで使用するカット")][SerializeField]List<GameObject> samurai10RenCutList = new List<GameObject> ();
		[SerializeField][Tooltip("無料ポイントガチャシーケンスで使用するカット")]List<GameObject> freePointCutList = new List<GameObject> ();
		/// <summary>
		/// These three values are compared against `GalnovoDemoDataPool.Gacha_Category` in Exec to
		/// choose which init coroutine runs.
		/// </summary>
		GalnovoDemoDataPool.eGachaCategory GachaCategorySamuraiSingle = GalnovoDemoDataPool.eGachaCategory.SamuraiSingle;
		GalnovoDemoDataPool.eGachaCategory GachaCategorySamurai10Ren = GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity;
		GalnovoDemoDataPool.eGachaCategory GachaCategoryFreePoint = GalnovoDemoDataPool.eGachaCategory.FreePoint;
		/// <summary>
		/// Built from `GalnovoDemoDataPool.ItemGacha_ItemId` by casting each int. It is also passed
		/// whole to the voice load and release calls, so it can hold entries past the first None.
		/// </summary>
		Samurai.App.Common.eSamurai[]  samuraiEnumList;//ロードするサムライの列挙子配列
		int loadSamuraiCounter;//サムライのロード完了を数えるカウンタ
		Galnovo.Demo.ImageProcessing.GalnovoDemoImageProcessing ip = new Galnovo.Demo.ImageProcessing.GalnovoDemoImageProcessing ();
		//サムライロードのコルーチンリスト
		ArrayList m_samuraiLoadCoroutineList = new ArrayList ();

		/// <summary>
		/// Set in GetPrizeData. PlaySoundEffect calls `HasCue` on it, so sounds can only play after
		/// Exec has run GetPrizeData.
		/// </summary>
		Samurai.Sound.cSoundManager sm;

		[Tooltip("")][SerializeField]
		Galnovo.Demo.SequenceData.SamuraiAndFreeGachaSequenceDataController dataController; //シーケンスデータライター
		Galnovo.Demo.SamuraiAndFreeGacha.Enum.eAm amuletColor;
		List<cItem> itemDataList = new List<cItem> ();
		List<SamuraiAndFreeGachaCutProcessing> samuraiAndFreeGachaCutProcessingList = new List<SamuraiAndFreeGachaCutProcessing> ();
		//属性エフェクト
		[SerializeField][Tooltip("属性エフェクト")]List<ElementEffectController> ElementEffectControllerList = new List<ElementEffectController>();
		//無料ポイントガチャ獲得アイテムGameObjectリスト
		[Tooltip("無料ポイントガチャ獲得アイテムGameObjectリスト")][SerializeField]List<GameObject> freePointGetItemGameObjctList = new List<GameObject>();
		//无料ポイントガチャ用サムライGameObjectリスト
		[Tooltip("無料ポイントガチャ獲得サムライスGameObjectリスト")][SerializeField]List<GameObject> freePointGetSamuraiGameObjectList = new List<GameObject>();
		//アイテム画像系
		ILoad[] prefabControllerCommonItemThumbList;
		ILoad[] loads;
		//サムライ欠片リスト
		[Tooltip("サムライ欠片リスト")][SerializeField]
		GameObject[] samuraiPartEffectArray;
		//无料ポイントガチャ用獲得アイテムスプライト
		[Tooltip("無料ポイントガチャ用獲得アイテムスプライト")][SerializeField]List<UISprite> freePointGetItemSpriteList = new List<UISprite>();
		//無料ポイントガチャ用獲得サムライスプライト
		[SerializeField][Tooltip("無料ポイントガチャ用獲得サムライスプライト")]List<UISprite> freePointGetSamuraiSpriteList = new List<UISprite>();
		/// <summary>
		/// Holds parents for the free point prize thumbnails. Each `ILoad.index()` must fall inside
		/// these ten slots.
		/// </summary>
		[SerializeField][Tooltip("無料ポイントガチャ景品サムネイル参照")]GameObject[] freePointPrizeThumbList = new GameObject[10];
		//デバッグ用コンポーネント
		[Tooltip("デバッグ用コンポーネント")][SerializeField]
		SamuraiAndFreeGachaDebugController debugController;
		//獲得サムライのデータリスト
		List<cSamuraiData> samruaiDataList = new List<cSamuraiData> ();
		/// <summary>
		/// For samurai gachas this list is filled in the same order as `samruaiDataList`, so index
		/// i in both lists refers to the same prize. It stays empty for free point.
		/// </summary>
		List<eElement> prizeElementList = new List<eElement> ();
		/// <summary>
		/// Holds one rarity per prize for every category. Its count decides how many prizes
		/// ReadyNextDisplaySamurai steps through.
		/// </summary>
		List<eRare> prizeRareList = new List<eRare> ();
		/// <summary>
		/// Starts at -1, meaning no prize is shown yet. The first ReadyNextDisplaySamurai call
		/// moves it to 0, and the free point init sets 0 directly.
		/// </summary>
		int displayPrizeID = -1;
		//特別なエフェクトを再生するレア度
		[Tooltip("")][SerializeField]eRare specialEffectRareity;
		[Tooltip("")][SerializeField]Galnovo.Demo.Common.GalnovoDemoCommonProcessing cp;
		//サムライオブジェクト格納用配列
		List<cMbActorControllerCommonSamurai> actorList = new List<cMbActorControllerCommonSamurai> ();
		//カット全部の包括的リスト
		[Tooltip("全カット")][SerializeField]List<GameObject> allCutList;
		//札オブジェクトリスト
		[SerializeField][Tooltip("札オブジェクト")]List<GameObject> amuletObjectList;
		//水晶参照リスト
		[Tooltip("水晶参照リスト")][SerializeField]List<OrbController> OrbControllerList;
		//鏡色管理
		int updataMirrorColorId = 0;
		//排出エフェクト
		[SerializeField][Tooltip("排出エフェクト")]GameObject[] samuraiDetailRareEffetList;
		[Tooltip("排出エフェクト")][SerializeField]GameObject[] freePointDetailRareEffetList;
		//レアリティ★
		[SerializeField][Tooltip("レアリティ★")]List<GameObject> rareStarObjectList;
		//レアリティテキスト
		[Tooltip("レアリティテキスト")][SerializeField]List<GameObject> rareTextObjectList;
		//獲得サムライスプライト
		[Tooltip("獲得サムライスプライト")][SerializeField]List<UISprite> prizeSamuraiSpriteList;
		[Tooltip("獲得サムライスプライト")][SerializeField]UISprite prizeSamuraiSprite;
		//サムライはじめて
		[SerializeField][Tooltip("サムライNEW")]GameObject samuraiCommonNewObject;
		//鏡色変更検証用
		Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe updataMirrorColorEnumOld;
		//カットの状態遷移番号列
		List<int> stateOrderList = new List<int> ();
		//全カットの演出の状態遷移番号列
		List<List<int>> stateOrderAllList = new List<List<int>> ();
		//鏡のシルエット
		//サムライ単発ガチャのシルエットリスト
		[Tooltip("サムライ単発用鏡シルエットコントローラー")][SerializeField]List<MirrorSilhouetteController> mirrorSilhouetteControllerList = new List<MirrorSilhouetteController>();
		//サムライ１０連ガチャのシルエットリスト
		[Tooltip("サムライ１０連用鏡シルエットコントローラー")][SerializeField]List<MirrorSilhouetteController> samuraiContinuityMirrorSilhouetteControllerList = new List<MirrorSilhouetteController>();
		//シルエット含んだ鏡のエフェクト
		[Tooltip("サムライ単発カット３鏡色エフェクト")][SerializeField]MirrorEffectColorController SamuraiSingleCut3MirrorColorController;
		//シルエット含んだ鏡のエフェクト
		[Tooltip("サムライ単発カット４鏡色エフェクト")][SerializeField]MirrorEffectColorController SamuraiCommonCutLastMirrorColorController;
		//サムライ１０連の鏡エフェクトコントローラー
		[Tooltip("サムライ１０連カット３鏡色エフェクト")][SerializeField]MirrorEffectColorController SamuraiContinuityCut3MirrorColorController;
		//無料ポイントガチャ景品レイアウトコントローラー
		[Tooltip("無料ポイントガチャ景品レイアウトコントローラー")][SerializeField]FreePointPrizeLayoutController freePointPrizeLayoutController;
		//UI Root参照
		[Tooltip("UI Root参照")][SerializeField]GameObject uiRoot;
		//水晶アニメーター
		[Tooltip("UI Root参照")][SerializeField]Animator crystalDisplayAnimator;
		[Tooltip("")][SerializeField]Animator mirrorRefAnimator;
		[Tooltip("")][SerializeField]GameObject Onmyoji_1;
		[Tooltip("")][SerializeField]GameObject Onmyoji_2;
		//共通部分
		//陰陽師サウンド
		static readonly List<string> PlayOnmyojiiEntryVoice_cueNameList = new List<string> {//演出初めのかけ声
			//R
			"npc_onmyoji_gacha_0001_R",
			//SR
			"npc_onmyoji_gacha_0004_R",
			//SSR
			"npc_onmyoji_gacha_0007_R"
		};
		/// <summary>
		/// Static and filled lazily on the first entry-voice call, so every instance shares the
		/// same rows. Each row is indexed by rarity and has one value per cue name.
		/// </summary>
		static List<List<int>> PlayOnmyojiiEntryVoice__rateList = new List<List<int>> (){};
		static readonly List<string> PlayOnmyojiiThrowVoice_cueNameList = new List<string> {//投げたとき
			//R
			"npc_onmyoji_gacha_0010_R",
			//SR
			"npc_onmyoji_gacha_0013_R",
			//SSR
			"npc_onmyoji_gacha_0016_R"	
		};
		/// <summary>
		/// Filled lazily in the same way as the entry list. It is used only by
		/// PlayOnmyojiiThrowVoice.
		/// </summary>
		static List<List<int>> PlayOnmyojiiThrowVoice_rateList = new List<List<int>> () {};

		/**
		 * スキップ系
		 */
		bool isSkip = false;
		/// <summary>
		/// Becomes true once a state has started and a skip is allowed. JudgeSkip needs it, and
		/// Exec clears it when a state finishes normally.
		/// </summary>
		bool canSkip = false;
		/// <summary>
		/// Once set by AllSkip, the Exec wait loop, the sound and voice methods, BGM mute changes
		/// and InputHandler all return early.
		/// </summary>
		bool allSkip;
		[SerializeField]GameObject SkipButton;
		/// <summary>
		/// Set only by InputLockTimer. While it is set, InputHandler ignores taps.
		/// </summary>
		bool inputLock;//チラつき防止

		/*使用するアニメーション用コンポーネント*/
		[Tooltip("")][SerializeField]GameObject[]rarityStarArray;

		void Start () {
		}

		//獲得したサムライの情報をリストに登録
		void GetPrizeSamuraiData (aSceneController sceneController) {
			//int型列挙子の複製から型を合わせた列挙子配列を作る
			samuraiEnumList = new eSamurai[GalnovoDemoDataPool.ItemGacha_ItemId.Length];
			// Converts each raw id to `eSamurai`, then stops at the first None, so later ids get
			// no data entry. For example, ids [a, b, None, c] give two samurai. Element and rarity
			// are then appended in the same order as the data list.
			for (int i = 0; i < GalnovoDemoDataPool.ItemGacha_ItemId.Length; i++) {
				samuraiEnumList.SetValue ((eSamurai)GalnovoDemoDataPool.ItemGacha_ItemId [i], i);
			}
			//サムライ用列挙子配列を回す
			foreach (eSamurai id in samuraiEnumList) {
				if (id == eSamurai.None) {
					break;
				}
				samruaiDataList.Add (sceneController.ParamManager.getSamuraiData (id));
			}
			//リストに格納後、それを参照しサムライのリレベルをサムライのリストに格納していく
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("samruaiDataList.Count:") + samruaiDataList.Count);
			foreach (cSamuraiData samuraiData in samruaiDataList) {
				prizeElementList.Add (samuraiData.Element);
			}
			foreach (cSamuraiData samuraiData in samruaiDataList) {
				prizeRareList.Add (samuraiData.Rare);
			}
		}

		//獲得したアイテムの情報をリストに登録
		void GetPrizeItemData (aSceneController sceneController) {
			//アイテム情報のリストに情報をサポート
			for (int i = 0; i < GalnovoDemoDataPool.ItemGacha_Category.Length; i++) {
				// Builds a `cItem` for each category/id pair and keeps only its rarity.
				// `ItemGacha_ItemId` is indexed with the same i, so it must be at least as long as
				// `ItemGacha_Category`.
				cItem cItemData = new cItem (GalnovoDemoDataPool.ItemGacha_Category [i], (uint)GalnovoDemoDataPool.ItemGacha_ItemId [i]);
				prizeRareList.Add (cItemData.Rare);
			}
		}

		//景品データを取得して必要な情報をリストに格納する
		IEnumerator GetPrizeData (aSceneController sceneController) {
			// Stores the sound manager before anything can play. It then fills the prize lists
			// according to the category; free point takes the item path, which records rarities
			// only.
			sm = sceneController.SoundManager;
			//獲得サムライの情報をリストに登録
			switch (GalnovoDemoDataPool.Gacha_Category) {
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				GetPrizeSamuraiData (sceneController);
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				GetPrizeSamuraiData (sceneController);
				break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
				GetPrizeItemData (sceneController);
				break;
			}
			yield return null;
		}

		//サムライ系ガチャ及び手抜きガチャ初期化
		IEnumerator InitSamuraiGachaResource () {
			//コルーチン管理用配列初期化
			ArrayList corList = new ArrayList ();
			//ルーチン管理用配列にボイスとアトラス画像ロードのコルーチン処理を格納
			cCoroutine.Pool (LoadSamuraiVoice (samuraiEnumList), corList, false);
			// The voice and atlas loads are pooled together and advanced until `cCoroutine.Run`
			// stops returning true. Only after that does ReadyNextDisplaySamurai select the first
			// prize, because it reads the loaded atlas.
			cCoroutine.Pool (LoadSamuraiImageAll (GalnovoDemoDataPool.ItemGacha_ItemId), corList, false);
			//ルーチン管理用配列に格納された引数１のコルーチン処理を引数２に格納された回数だけループで処理する
			while (cCoroutine.Run (corList, 50)) {
				yield return null;
			}
			//初期化が終了したらサムライ単発のシーケンスを実行
			yield return cGameManager.StartCoroutine (ReadyNextDisplaySamurai ());
		}

		//サムライ系ガチャ初期化
		IEnumerator InitSamuraGacha (aSceneController sceneController) {
			// The rarity list must already be filled, because the per-prize state sequences are
			// built from it. The resource coroutine is only pooled here into
			// `m_samuraiLoadCoroutineList`; Exec drives that list when a state with remainder 1 is
			// reached.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen (">>>サムライ系ガチャ初期化"));
			stateOrderAllList = dataController.GetGachaSequenceByRareList (prizeRareList);
			m_samuraiLoadCoroutineList.Clear ();//誤検出防止
			cCoroutine.Pool (InitSamuraiGachaResource (), m_samuraiLoadCoroutineList, false);

			//水晶を設定
			InitOrbColor ();

			InitAmuletColor ();

			// Single uses its own cut list and hides the default orbs. Ten-pull uses its cut list
			// and keeps the orbs visible. The cut processing list then gets one component per cut,
			// in cut order.
			switch (GalnovoDemoDataPool.Gacha_Category) {
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				cutObjectList = samuraiSingleCutList;
				//始水晶のデフォルトを非表示
				foreach (OrbController oc in OrbControllerList) {
					oc.gameObject.SetActive (false);
				}
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				cutObjectList = samurai10RenCutList;
				break;
			}
		
			foreach (GameObject cutObject in cutObjectList) {
				samuraiAndFreeGachaCutProcessingList.Add (cutObject.GetComponent<SamuraiAndFreeGachaCutProcessing> ());
			}
			yield return null;
		}
	
		//無料ポイントガチャ初期化
		IEnumerator InitFreePointGacha (aSceneController sceneController) {
			// Sets up free point in this order: sequences, cut list, orbs and amulet, the effect
			// for the rarest prize, then prize images. Each loaded image is found by name under
			// `uiRoot`, reparented into its thumbnail slot and centred. Part effects are shown
			// only at the indexes whose category is Parts.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen (">>>無料ポイントガチャ初期化"));
			stateOrderAllList = dataController.GetGachaSequenceByRareList (prizeRareList);
			cutObjectList = freePointCutList;
			//始水晶のデフォルトを非表示
			foreach (OrbController oc in OrbControllerList) {
				oc.gameObject.SetActive (false);
			}

			// These objects are destroyed for free point, which is why StartGacha does not touch
			// them in that category.
			Destroy (Onmyoji_1);
			Destroy (Onmyoji_2);

			//水晶を設定
			InitOrbColor ();

			InitAmuletColor ();

			//属性エフェクト初期化
			DetailRareEffecte (dataController.GetMostRare (prizeRareList));
			ClearElementEffect ();
			//全景品画像を有効
			loads = GalnovoDemoDataPoolExtention.LoadGacha (sceneController);
			freePointPrizeLayoutController.prizeCount = loads.Length;
			foreach (var load in loads) {
				yield return StartCoroutine (load.init ());
				GameObject thumbnail = CSTransform.SearchObjectFromName (uiRoot.gameObject, load.rootName ());
				thumbnail.transform.parent = freePointPrizeThumbList [load.index ()].transform;
				thumbnail.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
			}

			foreach(var go in samuraiPartEffectArray){
				go.SetActive (false);
			}

			for (int i = 0; i < GalnovoDemoDataPool.ItemGacha_Category.Length; i++) {
				if (GalnovoDemoDataPool.ItemGacha_Category [i] == eItemCategory.Parts) {
					samuraiPartEffectArray [i].SetActive (true);
				}
			}

			// Free point sets the prize index directly instead of calling ReadyNextDisplaySamurai.
			displayPrizeID = 0;
			yield return null;
		}

		/**
		 * @brief サムライ・手抜き及び無料ポイントガチャサムライ獲得表示直前での各種情報のセット
		 */
		public IEnumerator ReadyNextDisplaySamurai () {

			// Advances to the next prize only while one remains; for example, with three rarities
			// the index moves 0→1→2 and then stays at 2. Advancing resets the mirror color step,
			// swaps in the prize's atlas and silhouettes, and shows the element effect only at or
			// above `specialEffectRareity`. Resetting `updataMirrorColorEnumOld` to Failure lets
			// the prize's first real mirror color play its sound.
			if (displayPrizeID > 0) {
				if (updataMirrorColorId - 1 != dataController.mirrorColorDataList [displayPrizeID].Count) {
				}
			}

			//まだ表示していないサムライがいたら
			if (prizeRareList.Count - 1 > displayPrizeID) {
				//獲得景品の配列ID加算
				displayPrizeID += 1;
				//景品表示開始初期化
				updataMirrorColorId = 0;
				//新しいアトラスをDisplaySamuraiAtlasにセット
				SetSamuraiAtlas (displayPrizeID);
				//初期化用シルエットプレハブをシルエットリストに追加
				ChangeMirrorsilhouetteDisplay (dataController.mirrorSilhouetteDataList [displayPrizeID]);
				//特別なサムライエフェクト
				if ((int)prizeRareList [displayPrizeID] >= (int)specialEffectRareity) {
					// This flag lets PlayElemtntSoundEffect play once for this prize.
					ChangeElementEffect (prizeElementList [displayPrizeID]);
					canPlayElemtntSoundEffect = true;
				} else {
					ClearElementEffect ();
				}
			}

			//検証用
			updataMirrorColorEnumOld = Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Failure;

			//サムライ獲得画面のガチャシーケンスをセット
			stateOrderList = stateOrderAllList [displayPrizeID];
			//獲得サムライのデータを表示前に初期化
			InitNextDisplaySamuraiDetail ();
			// Whether or not the index advanced, the state list and the detail display are set
			// from the current index.
			yield return null;
		}

		//札の色
		void InitAmuletColor () {
			// Both init paths call InitOrbColor before this method. The largest orb `colorId` (0
			// if none is larger) picks a row of `amuletColorRateList`, and the index drawn from
			// that row decides which single amulet is shown after all are hidden.
			aMb.printf ("InitAmuletColor");
			ChangeActiveGameObjectList (amuletObjectList, false);
			int enumID = 0;
			int superOrbnum = 0;
			for (int i = 0; i < OrbControllerList.Count; i++) {
				//景品水晶の中でもっとも珠色IDの大きいものを検索して、IDをセット
				if (superOrbnum < OrbControllerList [i].colorId) {
					superOrbnum = OrbControllerList [i].colorId;
				}
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Bold (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow (">>>珠色:")) + OrbControllerList [i].colorId);
			}
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Bold (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow (">>>最強珠色ID:")) + superOrbnum);//bold：太字、yellow：黄色
			// The drawn index is used directly as a position in `amuletObjectList`, so each rate
			// row must be no longer than that list.
			enumID = dataController.GetRandomArrayIndex (dataController.amuletColorRateList [superOrbnum]);
			amuletObjectList [enumID].SetActive (true);

		}

		//属性エフェクト使用切り替え
		void ChangeElementEffect (eElement id) {
			// Clears first, then turns every controller on with the element's int value. As a
			// result no controller keeps an older element.
			ClearElementEffect ();
			foreach (ElementEffectController c in ElementEffectControllerList) {
				c.gameObject.SetActive (true);
				c.SwichEffect ((int)id);
			}
		}

		//属性エフェクトのクリア
		void ClearElementEffect () {
			// Hides every element effect. It runs on init, on prizes below `specialEffectRareity`,
			// and before each change.
			foreach (ElementEffectController c in ElementEffectControllerList) {
				c.gameObject.SetActive (false);
			}
		}

		//鏡のシルエット表示変更
		void ChangeMirrorsilhouetteDisplay (List<Galnovo.Demo.SamuraiAndFreeGacha.Enum.eSg> eList) {
			// Silhouette i goes to controller i of the list for the current category. Free point
			// matches neither case, so nothing changes there.
			for (int i = 0; i < eList.Count; i++) {
				switch (GalnovoDemoDataPool.Gacha_Category) {
				case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
					mirrorSilhouetteControllerList [i].SwichSilhouette (eList [i]);
					break;
				case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
					samuraiContinuityMirrorSilhouetteControllerList [i].SwichSilhouette (eList [i]);
					break;
				}
			}
		}

		/**
		 * 鏡エフェクト・色変更+SE
		 */
		public void UpdataMirrorEffectColor () {
			// Reads the current prize's color at `updataMirrorColorId`, plays its sound and
			// applies it. Cut 2 uses the single or ten-pull cut-3 controller, and cut 3 uses the
			// shared last-cut controller.
			switch (GalnovoDemoDataPool.Gacha_Category) {
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				if (cp.cutId == 2) {
					PlayMirrorSoundEffect (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
					SamuraiSingleCut3MirrorColorController.SwichMirrorColor (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
				} else if (cp.cutId == 3) {
					PlayMirrorSoundEffect (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
					SamuraiCommonCutLastMirrorColorController.SwichMirrorColor (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
				}
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				if (cp.cutId == 2) {
					PlayMirrorSoundEffect (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
					SamuraiContinuityCut3MirrorColorController.SwichMirrorColor (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);		
				} else if (cp.cutId == 3) {
					PlayMirrorSoundEffect (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
					SamuraiCommonCutLastMirrorColorController.SwichMirrorColor (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
				}
				break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
				if (cp.cutId == 2) {
					PlayMirrorSoundEffect (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
					SamuraiSingleCut3MirrorColorController.SwichMirrorColor (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
				} else if (cp.cutId == 3) {
					PlayMirrorSoundEffect (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
					SamuraiCommonCutLastMirrorColorController.SwichMirrorColor (dataController.mirrorColorDataList [displayPrizeID] [updataMirrorColorId]);
				}
				break;
			}
			// The step always advances, even when `cutId` is neither 2 nor 3. For example, three
			// calls within one prize read color entries 0, 1 and 2.
			updataMirrorColorId++;
		}

		public void MirrorRefStart () {
			// Fires the "Start" trigger on the mirror animator.
			mirrorRefAnimator.SetTrigger ("Start");
		}

		public void CrystalDisplay () {
			// Fires the "Start" trigger on the crystal display animator.
			crystalDisplayAnimator.SetTrigger ("Start");
		}

		//水晶アニメーション再生 カット４
		public void PlayOrbAnimation () {
			// The bounds check skips prizes that have no matching orb.
			if (OrbControllerList.Count > displayPrizeID) {
				OrbControllerList [displayPrizeID].PlayAnimation ();
			}
		}

		//水晶初期化
		//初期化時に色を設定
		public void InitOrbColor () {
			// Runs once per prize in `mirrorColorDataList`. The last mirror color of each prize
			// picks a row of `orgColorRateList`, and the drawn index is shown on orb i. The orb
			// list must therefore be at least as long as the prize list.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("InitOrbColor"));
			//景品の数だけ回す
			for (int i = 0; i < dataController.mirrorColorDataList.Count; i++) {
				//最後に各種鏡の色を取得して、その結果で珠色を抽選する
				Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe e = dataController.mirrorColorDataList [i] [dataController.mirrorColorDataList [i].Count - 1];
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("mirrorEffectColorEnum:") + e);

				//最終鏡IDの珠色がもつ珠色リストから、ないようの数をとる
				//取得した「ランダム配列」番号(IDではない)を、最終鏡色の珠色リストでみて、水晶のアニメーターに渡す
				int orgColorId = dataController.GetRandomArrayIndex (dataController.orgColorRateList [(int)e]);
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("抽選された珠色ID:") + orgColorId);
				OrbControllerList [i].DisplayOrbByID (orgColorId);
			}
		}

		void CaseSkipOrbHide () {

			// Hides every orb from index 0 up to and including the current prize. The loop stops
			// at the first later orb.
			for (int i = 0; i < OrbControllerList.Count; i++) {
				if (i <= displayPrizeID) {
					OrbControllerList [i].HideOrbAll ();
				} else {
					break;
				}
			}
		}

		/**
		 * @brief サムライ１０連ガチャにおいてサムライ表示直前で水晶色を変更
		 */
		public void UpdateOrbColor () {
			// Only the ten-pull updates the orb here. Rarity ints 0 and 1 both give orb id 0, and
			// 2, 3 and 4 give 1, 2 and 3; for example, rarity 3 shows id 2. Other values leave the
			// orb unchanged.
			if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity) {
				int i = (int)prizeRareList [displayPrizeID];
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("水晶の色を変更：") + (eRare)i);
				switch (i) {
				case 0:
				case 1:
					OrbControllerList [displayPrizeID].DisplayOrbByID (0);
					break;
				case 2:
					OrbControllerList [displayPrizeID].DisplayOrbByID (1);
					break;
				case 3:
					OrbControllerList [displayPrizeID].DisplayOrbByID (2);
					break;
				case 4:
					OrbControllerList [displayPrizeID].DisplayOrbByID (3);
					break;
				}
			}
		}

		#region サムライアトラスロード
		/// <summary>
		/// Loads one atlas per entry in samruaiDataList, which holds the ids of idList up to the
		/// first zero.
		/// </summary>
		IEnumerator LoadSamuraiImageAll (int[] idList) {
			//コルーチン配列の初期化
			ArrayList corList = new ArrayList ();
			// `idList` is only logged here. The atlases come from `samruaiDataList`, one pooled
			// load per entry, advanced together until `cCoroutine.Run` stops returning true.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("idList:") + idList.Length);
			for (int i = 0; i < samruaiDataList.Count; i++) {
				cCoroutine.Pool (samruaiDataList [i].loadAtlas (false), corList, false);
			}
			while (cCoroutine.Run (corList, 50)) {
				yield return null;
			}
		}
		#endregion サムライアトラスロード

		#region サムライアトラス変更
		void SetSamuraiAtlas (int id) {
			// The atlas must have been loaded by LoadSamuraiImageAll first. The sprite is always
			// set to the name "all" within it.
			prizeSamuraiSprite.atlas = samruaiDataList [id].getAtlas ();
			prizeSamuraiSprite.spriteName = "all";
		}
		#endregion サムライアトラス変更

		#region サムライ獲得・レアリティ
		//サムライ獲得直前での各種使用アセットの画像・表示変更
		public void InitNextDisplaySamuraiDetail () {
			//サムライ獲得のレアリティ^。
			if (GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint) {
				// Free point skips all of this. For samurai prizes it sets the NEW flag, exit
				// effect, rarity text and stars from the current index.
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("-----SAMURAI DETAIL-----"));
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("" + (displayPrizeID + 1) + "体目"));
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("属性：") + prizeElementList [displayPrizeID]);
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen (samruaiDataList [displayPrizeID].Name));
				InitNewDisplay (GalnovoDemoDataPool.ItemGacha_IsNew [displayPrizeID]);
				DetailRareEffecte (prizeRareList [displayPrizeID]);
				ChangeRareText (prizeRareList [displayPrizeID]);
				ClearRareStar ();
				UpdateRareStar (prizeRareList [displayPrizeID]);
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("------------------------------"));
			}
		}

		//レア度変更に伴うレア度★表示
		void ClearRareStar () {
			foreach (GameObject go in rarityStarArray) {
				go.SetActive (false);
			}
		}

		//レア度変更に伴うレア度★表示
		void UpdateRareStar (eRare r) {
			// The rarity int is used as an index, so `rarityStarArray` needs one entry for each
			// rarity value up to the highest.
			rarityStarArray [(int)r].SetActive (true);
		}

		//初獲得表示非表示
		void InitNewDisplay (bool bl) {
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("初獲得"));
			// The flag comes from `ItemGacha_IsNew` at the current prize index.
			samuraiCommonNewObject.SetActive (bl);
		}

		//レア度テキスト表示切替
		void ChangeRareText (eRare r) {
			ChangeActiveGameObjectList (rareTextObjectList, false);
			// These comparisons depend on the enum's order. Any rarity below Level3 shows text 0,
			// and Level3, Level4 and Level5 show 1, 2 and 3; for example, Level2 shows text 0.
			if (r < eRare.Level3) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("ノーマル"));
				rareTextObjectList [0].SetActive (true);
			} else if (r == eRare.Level3) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("レア"));
				rareTextObjectList [1].SetActive (true);
			} else if (r == eRare.Level4) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("激レア"));
				rareTextObjectList [2].SetActive (true);
			} else if (r == eRare.Level5) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("超激レア"));
				rareTextObjectList [3].SetActive (true);
			}
		}

		//排出エフェクトをレア度で変更
		void DetailRareEffecte (eRare r) {
			// Free point and samurai use separate effect arrays. All effects are hidden, then one
			// is chosen with the same thresholds as the rarity text.
			GameObject[] effectList;
			if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint) {
				effectList = freePointDetailRareEffetList;
			} else {
				effectList = samuraiDetailRareEffetList;
			}
			foreach (GameObject go in effectList) {
				go.SetActive (false);
			}
			if (r < eRare.Level3) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("☆1～2無＝cut4_effects_rare0"));
				effectList [0].SetActive (true);
			} else if (r == eRare.Level3) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("☆3青＝cut4_effects_rare1"));
				effectList [1].SetActive (true);
			} else if (r == eRare.Level4) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("☆4黄＝cut4_effects_rare2"));
				effectList [2].SetActive (true);
			} else if (r == eRare.Level5) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("☆5赤＝cut4_effects_rare3"));
				effectList [3].SetActive (true);
			}
		}
		#endregion サムライ獲得・レアリティ

		//サムライのオジギボイス
		public void PlayDisplaySamuraiVoice () {
			// After AllSkip no voice plays. The bounds check also skips a prize index past the raw
			// id array.
			if (allSkip) {
				return;
			}
			if (GalnovoDemoDataPool.ItemGacha_ItemId.Length > displayPrizeID) {
				if (GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint) {
					// The bow voice is played for the samurai at the current prize index.
					PlaySamuraiVoice (samuraiEnumList [displayPrizeID], "samurai_kyara_0006"); 
				}
			}
		}

		#region コルーチン呼び出し系
		/**
		 * @brief ガチャ開始判定
		 * 一定のカットにスキップがない様に制御されているか判定した後に、ガチャを開始するだけの準備を行う
		 * //paeusが動いてるかどうかでコルーチンを発火するかどうか判断する
		 */
		public void JudgeStartGacha () {
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Green ("JudgeStartGach"));
			// Starts the gacha only while `cp` is paused, so a tap during cut 1's running
			// animation is ignored.
			if (cp.isPause) {
				StartGacha ();
			}
		}
		/**
		 * @brief ガチャ開始
		 * 
		 **/

		public void StartGacha () {
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LimeGreen ("StartGacha"));
			switch (GalnovoDemoDataPool.Gacha_Category) {
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				// For both samurai categories, the first onmyoji object is swapped for the second.
				// Free point skips this because InitFreePointGacha destroyed both objects.
				Onmyoji_1.gameObject.SetActive (false);
				Onmyoji_2.gameObject.SetActive (true);
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				Onmyoji_1.gameObject.SetActive (false);
				Onmyoji_2.gameObject.SetActive (true);
				break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
				break;
			}
			// After any object swap, `cp.Play_v2` is called for every category.
			cp.Play_v2 ();
		}

		/**
		 * @brief ガチャ演出終了判定
		 */
		public void JudgeEnd () {
		}

		//ファンファーレ
		public void PlayJingle () {
			eRare e;
			// Free point plays one fanfare for its rarest prize, while samurai gachas use the
			// current prize. Levels 1 to 5 pick JIN_0001 to JIN_0005, and other values play
			// nothing.
			if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint) {
				e = dataController.GetMostRare (prizeRareList);
			} else {
				e = prizeRareList [displayPrizeID];
			}

			switch (e) {
			case eRare.Level1:
				PlaySoundEffect ("JIN_0001");
				break;
			case eRare.Level2:
				PlaySoundEffect ("JIN_0002");
				break;
			case eRare.Level3:
				PlaySoundEffect ("JIN_0003");
				break;
			case eRare.Level4:
				PlaySoundEffect ("JIN_0004");
				break;
			case eRare.Level5:
				PlaySoundEffect ("JIN_0005");
				break;
			}
		}

		public void PlayMirrorSoundEffect (Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe e) {
		
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("updataMirrorColorEnumOld:") + updataMirrorColorEnumOld);
			// A sound plays only when the color differs from the previous call. For example,
			// White, Silver, Silver, Gold plays se1040 once and then se1039.
			if (e != updataMirrorColorEnumOld) {
				updataMirrorColorEnumOld = e;
				// Colors with no case body leave the clip empty, and the length check below then
				// skips playback.
				string clip = string.Empty;
				if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint) {
					//无料ポイントガチャの場合
					switch (e) {
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.White:
						//なし
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Blue:
						//なし
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Silver:
						clip = "se1040";
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Gold:
						clip = "se1039";
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Legend:
						clip = "se1041";
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Failure:
						//なし
						break;
					}
				} else {
					//サムライ及び手抜きの場合
					switch (e) {
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.White:
						//なし
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Blue:
						//なし
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Silver:
						clip = "se1040";
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Gold:
						//１０連限定
						clip = "se1039";
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Legend:
						//１０連限定
						clip = "se1041";
						break;
					case Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe.Failure:
						//なし
						break;
					}
				}
				// Empty means the color has no sound, so nothing is played.
				if (clip.Length > 0) {
					PlaySoundEffect (clip);
				}
			}
		}

		public void StopVoiceAndSe () {
			// Stops every voice and sound effect, then requests BGM mute. The mute is dropped once
			// AllSkip has run.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow (">>>StopVoiceAndSe"));
			StopAllVoiceAndSE ();
			SetMuteBGM (true);
		}

		//属性エフェクトSE
		bool canPlayElemtntSoundEffect;

		public void PlayElemtntSoundEffect () {

			// The `&&` chain checks the category before indexing `prizeRareList`. The flag is then
			// cleared, so the element sound plays at most once per prize. Element values not
			// listed, including Null, give no sound.
			bool bl = GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint && (int)prizeRareList [displayPrizeID] >= (int)specialEffectRareity && canPlayElemtntSoundEffect == true;
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("bl") + bl);
			if (bl) {
				canPlayElemtntSoundEffect = false;
				string clip;
				switch (prizeElementList [displayPrizeID]) {
				case eElement.Null:
				default:
					clip = string.Empty;
					break;
				case eElement.Virtuous:
					clip = "se1043";
					break;
				case eElement.Ferocity:
					clip = "se1045";
					break;
				case eElement.Temperance:
					clip = "se1044";
					break;
				case eElement.Diligence:
					clip = "se1042";
					break;
				case eElement.Tranquil:
					clip = "se1046";
					break;
				case eElement.Wisdom:
					clip = "se1047";
					break;
				}
				if (clip.Length > 0) {
					aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("属性エフェクトSE：") + prizeElementList [displayPrizeID]);
					PlaySoundEffect (clip);
				}
		
			}
		}

		public void PlaySoundEffect (string queName) {
			if (allSkip) {
				return;
			}
			// Plays the cue on the first sheet in `SoundCueSheet` that has it. If no sheet has it,
			// nothing plays.
			for (int i = 0; i < SoundCueSheet.Length; i++) {
				if (sm.HasCue (SoundCueSheet [i], queName)) {
					PlaySE (SoundCueSheet [i], queName, false);
					break;
				}
			}
		}

		//陰陽師登場ボイス
		public IEnumerator PlayOnmyojiiEntryVoice () {
			// Free point plays no onmyoji voice. Otherwise the rarest prize's rarity int selects
			// one of five rate rows, and the index returned by `GetRandomIndex` for that row
			// selects one of the three cue names.
			if (GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("♪陰陽師：登場ボイス再生"));
				eRare rare = dataController.GetMostRare (prizeRareList);
		
				List<List<int>> rateList = PlayOnmyojiiEntryVoice__rateList;
		
				// Filled only when empty, so the rows are added once per process. They persist in
				// the static list across scene loads.
				if (rateList.Count == 0) {
					rateList.Add (new List<int>{ 100, 0, 0 });
					rateList.Add (new List<int>{ 100, 100, 0 });
					rateList.Add (new List<int>{ 0, 100, 0 });
					rateList.Add (new List<int>{ 0, 100, 100 });
					rateList.Add (new List<int>{ 0, 0, 100 });
				}
				// The rarity int must be 0 to 4 to index a row, and the returned index must be 0
				// to 2 to index a cue name.
				int id = dataController.GetRandomIndex (rateList [(int)rare]);
				string cueName = PlayOnmyojiiEntryVoice_cueNameList [id];

				PlayVoice ("VO_HOME", cueName, false);
			}
			yield return null;
		}
		//陰陽師札投げボイス
		public IEnumerator PlayOnmyojiiThrowVoice () {
			// Works the same way as the entry voice, but uses the throw cue names and their own
			// lazily filled table.
			if (GalnovoDemoDataPool.Gacha_Category != GalnovoDemoDataPool.eGachaCategory.FreePoint) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("♪陰陽師：札投げボイス再生"));
				eRare rare = dataController.GetMostRare (prizeRareList);

				List<List<int>> rateList = PlayOnmyojiiThrowVoice_rateList;

				if (rateList.Count == 0) {
					rateList.Add (new List<int>{ 100, 0, 0 });
					rateList.Add (new List<int>{ 100, 100, 0 });
					rateList.Add (new List<int>{ 0, 100, 0 });
					rateList.Add (new List<int>{ 0, 100, 100 });
					rateList.Add (new List<int>{ 0, 0, 100 });
				}
				int id = dataController.GetRandomIndex (rateList [(int)rare]);
				string cueName = PlayOnmyojiiThrowVoice_cueNameList [id];
				PlayVoice ("VO_HOME", cueName, false);
			}
			yield return null;
		}


		#endregion コルーチン呼び出し系

		# region スキップ
		/**
		 * @brief スキップ判定
		 * 
		 **/
		void JudgeSkip () {
			// State values below 500 belong to cuts 0 to 3. A skip needs such a state, an index
			// before the end, and `canSkip` set by Exec after the state started.
			if (stateOrderList [cp.stateOrderIndex] < 500 && cp.stateOrderIndex < cp.stateEndIndex && canSkip) {
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("スキップ実行："));
				// `animation_end` releases Exec's wait loop. Exec then sees `isSkip` and jumps to
				// the last state of this prize's sequence.
				canSkip = false;
				isSkip = true;

				cp.animation_end = true;
				if (displayPrizeID > 0) {
					PlaySE ("Home", "se_gacya_mute_on", false);
				}
				// Orbs for every prize up to the current one are hidden.
				CaseSkipOrbHide ();
			}
		}

		//全スキップ処理
		public void AllSkip () {
			// Unmutes BGM before `allSkip` is set, because SetMuteBGM does nothing once the flag
			// is true.
			SetMuteBGM (false);
			allSkip = true;
			CSTransform.SetSafeActive (SkipButton, false);
		}
		# endregion スキップ

		//インプット制御
		public void InputHandler () {
			// Taps are dropped after AllSkip or while the lock timer runs. Otherwise they go to
			// the handler for the current category.
			if (allSkip) {
				return;
			}
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("InputHandler"));
			if (inputLock == false) {
				switch (GalnovoDemoDataPool.Gacha_Category) {
				case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
					InputHanderSamuraiSingle ();
					break;
				case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
					InputHanderSamuraiContinuity ();
					break;
				case GalnovoDemoDataPool.eGachaCategory.FreePoint:
					InputHanderFreePoint ();
					break;
				}
			}
		}

		//天井と穴空きの干渉を回避インプットロック
		public IEnumerator InputLockTimer (float sec) {
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("★InputLockTimer"));
			// If timers overlap, the first one to end clears the lock.
			inputLock = true;
			yield return new WaitForSeconds (sec);
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("★タイマー終了"));
			inputLock = false;
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("inputLock:") + inputLock);
		}

		//サムライ単発ガチャ用インプット制御
		void InputHanderSamuraiSingle () {
			// Cut 1 may start the gacha, and cuts 2 and 3 try a skip. In cut 4 a tap resumes a
			// paused cut; otherwise, if layer 0 is between 10% and 80% through its current state,
			// it jumps to 85% of that state.
			switch (cp.cutId) {
			case 1://お札服
				JudgeStartGacha ();
				break;
			case 2://水晶上で景品表示
				JudgeSkip ();
				break;
			case 3://鏡出し水晶消し
				JudgeSkip ();
				break;
			case 4://水晶登場サムライ表示
				if (cp.isPause) {
					cp.Play_v2 ();
				} else {
					if (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).normalizedTime < 0.8f) {
						if (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).normalizedTime > 0.1f) {
							cp.animatorList [cp.cutId].Play (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).shortNameHash, 0, 0.85f);
						}
					}
				}
				break;
			default:
				break;
			}
		}

		//サムライ10連ガチャ用インプット制御
		void InputHanderSamuraiContinuity () {
			// Same as single, except the cut 4 jump to 85% happens whenever layer 0 is below 80%,
			// with no lower bound.
			switch (cp.cutId) {
			case 1://お札服
				JudgeStartGacha ();
				break;
			case 2://水晶上で景品表示
				JudgeSkip ();
				break;
			case 3://鏡出し水晶消し
				JudgeSkip ();
				break;
			case 4://水晶登場サムライ表示
				aMb.printf ("OK");
				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("cp.isPause:") + cp.isPause);
				if (cp.isPause) {
					cp.Play_v2 ();
				} else {
					if (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).normalizedTime < 0.8f) {
						cp.animatorList [cp.cutId].Play (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).shortNameHash, 0, 0.85f);
					}
				}
				break;
			default:
				break;
			}
		}

		//手抜き&無料ガチャ用インプット制御
		void InputHanderFreePoint () {
			Debug.Log (cp);
			// Same as the ten-pull cut 4 behaviour. It uses the same 80% limit and 85% target.
			switch (cp.cutId) {
			case 1://お札服
				JudgeStartGacha ();
				break;
			case 2://水晶上で景品表示
				JudgeSkip ();
				break;
			case 3://鏡出し水晶消し
				JudgeSkip ();
				break;
			case 4://水晶登場サムライ表示
				//サムライ表示中に2度タップ
				if (cp.isPause) {
					cp.Play_v2 ();
				} else {
					if (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).normalizedTime < 0.8f) {
						cp.animatorList [cp.cutId].Play (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).shortNameHash, 0, 0.85f);

					}
				}

				break;
			default:
				break;
			}
		}

		/**
		 * ゲーム関数
		 */
		//あるリストがもつオブジェクトのオブジェクトをアクティブにする※気を抜くとrate情報以外にも影響が及ぶので注意
		void ChangeActiveGameObjectList (List<GameObject> list, bool bl) {
			// Sets every object in the list to the same active state. Callers use this to hide a
			// whole group before showing one member.
			foreach (GameObject go in list) {
				go.SetActive (bl);
			}
		}

		#region 初期化処理ローディング

		//ローディング
		//リソースデータロード用 引数が現在のシーンの場合はシーンの破棄が行われない
		public override IEnumerator Load (aSceneController sceneController) {
			// Blacks out the screen first. The debug data and the data controller are initialised
			// only when a debug controller is assigned; Unity's object-to-bool conversion is false
			// for a missing reference.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow(">>>Load"));
			sceneController.GenericUI.FadeBlackOut();
			if (debugController) {
				yield return cGameManager.StartCoroutine (debugController.Init ());
				dataController.Init (debugController);
			}
			yield return null;
		}
		#endregion 初期化処理ローディング

		#region 実行メソッド
		//実行
		//実処理
		public override IEnumerator Exec (aSceneController sceneController) {
			// The prize lists must be filled before the category init, because the state
			// sequences, orbs and effects are built from them.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow(">>>Exec"));
			//獲得したサムライの情報を取得してリストに登録
			yield return cGameManager.StartCoroutine (GetPrizeData (sceneController));
			if (GalnovoDemoDataPool.Gacha_Category == GachaCategorySamuraiSingle) {//ガチャシーケンスに必要な初期化一式
				
				yield return cGameManager.StartCoroutine (InitSamuraGacha (sceneController));
			} else if (GalnovoDemoDataPool.Gacha_Category == GachaCategorySamurai10Ren) {//ガチャシーケンスに必要な初期化一式
			
				yield return cGameManager.StartCoroutine (InitSamuraGacha (sceneController));
			} else if (GalnovoDemoDataPool.Gacha_Category == GachaCategoryFreePoint) {//ガチャシーケンスに必要な初期化一式
				yield return cGameManager.StartCoroutine (InitFreePointGacha (sceneController));
			}
			// Animators are added in cut order, so `cp.animatorList[cutId]` belongs to the same
			// cut as `cutObjectList[cutId]`.
			foreach (GameObject cutObject in cutObjectList) {
				cp.animatorList.Add (cutObject.GetComponent<Animator> ());
			}
			// This cue is looked up across the sound cue sheets like any sound effect.
			PlaySoundEffect ("mute_bgm_on");
			int allCutLoop = 0;
			sceneController.GenericUI.FadeIn (0);
			CSTransform.SetSafeActive (SkipButton, true);

			// Each outer pass plays one prize's state list and advances `allCutLoop`. The loop
			// ends once every list in `stateOrderAllList` has been used.
			while (true) {
				//ガチャのシーケンスを設定
				stateOrderList = stateOrderAllList [allCutLoop++];

				aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.LightBlue ("★stateOrderAllList:" + stateOrderAllList [0]));
				// `stateEndIndex` bounds both the inner loop and JudgeSkip.
				cp.stateEndIndex = stateOrderList.Count;
				int preCut = 0;
				//ステート終了位置の設定
				int cutStateOrder = 0;
				cp.stateOrderIndex = 0;

				// Each state value encodes cut and step as (cut+1)*100 + step. For example, 302
				// gives `cutId` 2 and step 2.
				do {
					PlaySE ("Home", "se_gacya_mute_off", false);

					//ステートシーケンス挿入
					preCut = cp.cutId;
					//カット番号計算
					cp.cutId = Mathf.FloorToInt (stateOrderList [cp.stateOrderIndex] / 100) - 1;
					//水晶が消えるタイミングで水晶カットを消す
					if ((preCut > -1) && (preCut != cp.cutId)) {
						// The previous cut is hidden only when the cut number changes. The `preCut
						// > -1` check skips hiding while `cp.cutId` is still negative.
						cutObjectList [preCut].SetActive (false);
					}
					//水晶かお礼の光中にそのカットのオブジェクトを再生成。
					if (cutObjectList [cp.cutId].activeSelf == false) {
						// A cut hidden earlier is reactivated before its animator is driven.
						cutObjectList [cp.cutId].SetActive (true);
					}
					// Subtracts the cut base to get the step within the cut. For example, 302
					// minus (2+1)*100 gives 2.
					cutStateOrder = stateOrderList [cp.stateOrderIndex] - (cp.cutId + 1) * 100;
					yield return cGameManager.StartCoroutine (cp.NextState (cp.animatorList [cp.cutId], cutStateOrder));
					// At step 1, the loop waits for the pooled samurai resource coroutine so the
					// atlas and first prize are ready before they are shown.
					if (cutStateOrder == 1) {
						//アセットを表示するために同期処理を待たせる
						while (cCoroutine.Run (m_samuraiLoadCoroutineList, 50)) {
							yield return null;
						}
					}
					// `isSkip` is still true here only on the state reached by a skip. For prizes
					// after the first, the animator then jumps to 80% of its state, and no further
					// skip is allowed.
					if (displayPrizeID > 0 && isSkip) {
						canSkip = false;
						cp.animatorList [cp.cutId].Play (cp.animatorList [cp.cutId].GetCurrentAnimatorStateInfo (0).shortNameHash, 0, 0.8f);
					} else {
						canSkip = true;
					}
					// Cleared here so that only a tap during the wait below can trigger a jump.
					isSkip = false;
					// Waits for the animation to report its end. It leaves Exec entirely once
					// AllSkip has been requested.
					while (cp.animation_end == false) {
						if (allSkip) {
							yield break;
						}
						yield return null;
					}
					// A skip jumps to the last state, which still plays once. A normal finish
					// moves to the next state.
					if (isSkip) {
						cp.stateOrderIndex = stateOrderList.Count - 1;
					} else {
						canSkip = false;
						cp.stateOrderIndex++;
					}
				} while (cp.stateOrderIndex < cp.stateEndIndex);
				/*
				 * ガチャで出るサムライたちの分だけ回す
				 * */
				if (stateOrderAllList.Count > allCutLoop) {
					// Continues while prize sequences remain; for example, three sequences give
					// three passes.
					continue;
				} else {
					aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow ("全演出シーケンス終了"));
					break;
				}
			}
			yield return null;
		}

		#endregion 実行メソッド

		#region 終了処理
		//後始末処理
		public override IEnumerator End (aSceneController sceneController) {
			// Unmutes BGM and stops all audio before any resources are released.
			aMb.printf (Galnovo.Demo.StringExtensions.GalnovoDemoStringExtensions.Yellow(">>>End"));
			//BGM停止
			SetMuteBGM (false);
			StopAllVoiceAndSE ();

			#region サムライガチャ用リソースデータ開放処理
			//各サムライのダウンロード済みアトラス画像の開放
			switch (GalnovoDemoDataPool.Gacha_Category) {
			// Samurai gachas release each loaded atlas and the voices loaded for
			// `samuraiEnumList`.
			case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
				foreach (cSamuraiData samuraiData in samruaiDataList) {
					samuraiData.releaseAtlas ();
				}
				ReleaseSamuraiVoice (samuraiEnumList);
				break;
			case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
				foreach (cSamuraiData samuraiData in samruaiDataList) {
					samuraiData.releaseAtlas ();
				}
				ReleaseSamuraiVoice (samuraiEnumList);
				break;
			case GalnovoDemoDataPool.eGachaCategory.FreePoint:
				// Free point disposes each image loader that was created during
				// InitFreePointGacha.
				foreach (ILoad i in loads) {
					i.dispose ();
				}
				break;
			}
			#endregion サムライガチャ用リソースデータ開放処理
			// Ends on black, matching the fade that Load started with.
			sceneController.GenericUI.FadeBlackOut ();
			yield return null;
		}
		#endregion 終了処理

		//BGMミュート切り替え
		void SetMuteBGM (bool isMute) {
			// Mute changes are ignored once AllSkip has run. This is why AllSkip unmutes before
			// setting its flag.
			if (allSkip) {
				return;
			}
			MuteBGM (isMute);
		}
	}
}
