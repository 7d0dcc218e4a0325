/*
 * Drives one accessory slot tile in the home unit screen: a thumbnail, frames, condition labels
 * and an equip effect. Create (either overload) or CreateArray builds the tile: it sets up and
 * loads a thumbnail, instantiates the prefab and parents the thumbnail under the "ThumbPos"
 * object. Setters such as setData, SetItem, setGray and SetHighLight only store state and raise
 * m_RqApply. Update later runs apply once the controller is initialized and not playing, and apply
 * rebuilds the visuals. Atlas loading and release are serialized through m_LoadingAtlas.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Samurai.UI;

using Samurai.App.Common;


namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitAccessoryItem : aPrefabController
	{
		/// <summary>
		/// Scale passed to the thumbnail's create call in both Create overloads and in CreateArray.
		/// </summary>
		const float		ThumbScale			= 0.8f;				// サムネイルのスケール

		/// <summary>
		/// In the gray branch of apply, an item with this ID gets its condition panel hidden and
		/// its thumbnail input disabled.
		/// </summary>
		const uint		ITEMNONE			= 0;				// なしを示すID

		// インジゲーター
		private cMbUIControlIndexer			m_Indexer			= null;		// UIインデックスコンポーネント

		private GameObject					m_CondObj			= null;
		private UILabel						m_Condition			= null;		// 装備条件
		private GameObject					m_ConditionNotHave	= null;		// 装備対象無しGUI
		private GameObject					m_ConditionEquip	= null;		// 身に付けられるGUI
		private GameObject					m_ConditionFusion	= null;		// 結合したら装備可能GUI
		private GameObject					m_ThumbParent		= null;		// サムネイルの親
		private GameObject					m_Shadow			= null;		// シャドウゲームオブジェクト
		private cMbUIControlButton			m_Button			= null;		// ボタン

		// 描画用インスタンス
		private cItem						m_Item				= null;		// 表示データ
		/// <summary>
		/// Passed to cSynthUtil.canEquip and canSynthEquip in apply; CreateArray sets it to the
		/// array index.
		/// </summary>
		private int							m_Slot				= -1;		// 装備スロット(0～2: 変身タイプ、0～5: 巨大化タイプ)
		private cMbUIFreeSlot				m_AccessorySlots	= null;		// アクセサリのスロット

		// 演出用
		private UIPlayTween					m_TweenEffect		= null;		// エフェクト再生

		// フラグ
		private bool						m_RqApply			= false;
		/// <summary>
		/// Chooses the branch in apply: true shows the condition panels for an empty or unowned
		/// slot, false shows the equipped state.
		/// </summary>
		private bool						m_Gray				= false;	// グレーアウトフラグ
		/// <summary>
		/// Set only in the constructor; when true, changeFrame does nothing and Awake hides both
		/// frames and the shadow.
		/// </summary>
		private bool						m_NoFrameMode		= false;	// フレーム表示非表示フラグ
		private cSamurai					m_Samurai			= null;

		private GameObject					m_Frame				= null;
		private GameObject					m_Frame2			= null;

		private cPrefabControllerCommonItemThumb	m_Thumb		= null;		// サムネイル
		/// <summary>
		/// Becomes true only at the end of Create; CreateArray waits on it for every tile.
		/// </summary>
		private bool						m_LoadOK			= false;	// UI自身のロードが完了しているか

		/// <summary>
		/// Lets only one SetItemAndLoadAtlas run its release and load at a time; ReleaseAtlas also
		/// waits on it.
		/// </summary>
		private bool						m_LoadingAtlas		= false;	// アトラス読み込み中か？

		/// <summary>
		/// Held from Hide to just before Show inside apply, so an apply call in that window returns
		/// at once.
		/// </summary>
		private bool						m_LockApply			= false;	// 適用処理をロックしているか

		/// <summary>
		/// 装備できたときの演出を再生する
		/// </summary>
		public void PlayEffect()
		{
			// 演出再生
			CSTransform.SetSafeActive( m_TweenEffect.gameObject, true );

			// The effect object is activated first so the tween can play; the equipped branch of
			// apply deactivates it again.
			m_TweenEffect.Play(true);
		}


		/// <summary>
		/// スロットにセットする
		/// </summary>
		public void setToSlot (cMbUIFreeSlot parent)
		{
			// A null parent keeps any earlier slot registration and requests no apply.
			if (parent == null)
			{
				return;
			}

			m_AccessorySlots = parent;
			m_RqApply = true;

			if (m_AccessorySlots != null)
			{
				//変身、巨大化のスロットにオブジェクトを登録する
				m_AccessorySlots.AddToSlot (Object, true);
			}
		}


		/// <summary>
		/// データを保持させる
		/// </summary>
		public void setData (cItem item)
		{
			// Started on cGameManager so the caller does not wait; m_Item and the apply request
			// change only after the atlas reload ends.
			cGameManager.StartCoroutine(SetItemAndLoadAtlas(item));
		}

		/// <summary>
		/// Button(Thumb)の入力モード設定
		/// </summary>
		/// <param name="mode"></param>
		public	void	setButtonMode (eBtnInputMode mode)
		{
			this.Button.Mode = mode;
		}

		/// <summary>
		/// グレーアウトモードを設定
		/// </summary>
		/// <param name="gray"></param>
		public void setGray (bool gray)
		{
			m_Gray		= gray;
			m_RqApply	= true;
		}


		/// <summary>
		/// 新規アクセサリのアイテムを受け取って、アトラス読み込みを行う
		/// </summary>
		/// <param name="itm"></param>
		/// <returns></returns>
		public IEnumerator SetItemAndLoadAtlas (cItem itm)
		{
			// With a null item nothing changes, and m_Item keeps its previous value.
			if (itm == null)
			{
				yield break;
			}

			//新規アクセサリのアイテムが適用されるまでは情報データは更新しない

			while (this.m_LoadingAtlas == true)
				yield return null;
			// Example: two calls in a row make the second wait until the first clears the flag; it
			// then releases the first item's atlas and loads its own, so the last call wins.
			this.m_LoadingAtlas = true;

			if (m_Thumb != null)
			{
				// The old atlas is released before the thumbnail is pointed at the new item and
				// its atlas is loaded.
				yield return cGameManager.StartCoroutine(this.m_Thumb.releaseAtlas());

				// サムネイルの更新
				this.m_Thumb.setItem (itm, eItemThumbType.Simple);
				yield return cGameManager.StartCoroutine(this.m_Thumb.loadAtlas());
			}

			// Assigned even when no thumbnail exists, so apply can still run on the data.
			this.m_Item = itm;

			this.m_LoadingAtlas = false;

			this.m_RqApply = true;
		}


		/// <summary>
		/// 比較装備などの場合のアイテムを受け取る(こちらはアトラス読みにいかない、データの差異を演出したい場合に使われる状態なので読み込み先は変更されているはず)
		/// </summary>
		/// <param name="item"></param>
		public void SetItem (cItem item)
		{
			// サムネイルの更新
			this.m_Thumb.setItem (item, eItemThumbType.Simple);
			// Unlike SetItemAndLoadAtlas, no atlas is loaded here, and m_Thumb must already be
			// set.
			this.m_Item = item;

			this.m_RqApply = true;
		}

		public void RequestApply ()
		{
			this.m_RqApply = true;
		}

		/// <summary>
		/// Has no null check or m_LoadingAtlas wait, unlike ReleaseAtlas.
		/// </summary>
		public IEnumerator LoadAtlas ()
		{
			yield return cGameManager.StartCoroutine(this.m_Thumb.loadAtlas());
		}

		public IEnumerator ReleaseAtlas ()
		{
			if (m_Thumb == null)
			{
				yield break;
			}

			// Waits for a pending SetItemAndLoadAtlas so the release cannot interleave with its
			// load.
			while (this.m_LoadingAtlas == true)
				yield return null;

			yield return cGameManager.StartCoroutine(this.m_Thumb.releaseAtlas());
		}

		public override void OnDestroy()
		{
			// Unregisters only when setToSlot registered the tile and its object still exists.
			if (this.m_AccessorySlots != null && Object != null)
			{
				//変身、巨大化のスロットからオブジェクトを外す
				this.m_AccessorySlots.RemoveFromSlot (Object);
			}
		}

		/// <summary>
		/// フレームの表示非表示
		/// </summary>
		/// <param name="equipped"></param>
		void		changeFrame (bool equipped)
		{
			if (this.m_NoFrameMode)
			{
				return;
			}

			// The two frames are mutually exclusive: Frame shows the unequipped state and Frame2
			// the equipped state.
			CSTransform.SetSafeActive (this.m_Frame, !(equipped));
			CSTransform.SetSafeActive (this.m_Frame2, equipped);
		}

		/// <summary>
		/// 各ボタン管理してない為、ここで各処理
		/// </summary>
		void	apply ()
		{
			// Nothing is hidden or changed until an item has been set.
			if (m_Item == null)
				return;

			if (m_LockApply)
				return;

			// 各ＵＩ表示を変更
			Hide ();
			m_LockApply = true;

			// サムネイルの表示
			m_Thumb.SetSafeActive (true);

			// アクセサリスロットの空、空と装備対象なし
			if (this.m_Gray == true)
			{
				changeFrame (false);

				// アクセサリを何もない状態から装着する
				cItem tempitem = null;
				// Checked in order: directly equippable, then equippable after fusion; otherwise
				// "not have" shows only if the player's ItemList has no item with this category
				// and ID.
				if (cSynthUtil.canEquip (m_Samurai, m_Slot, ref tempitem))
				{
					CSTransform.SetSafeActive(m_ConditionFusion, false);
					CSTransform.SetSafeActive(m_ConditionEquip, true);
					CSTransform.SetSafeActive(m_ConditionNotHave, false);
				}
				else if (cSynthUtil.canSynthEquip (m_Samurai, m_Slot))
				{
					CSTransform.SetSafeActive(m_ConditionFusion, true);
					CSTransform.SetSafeActive(m_ConditionEquip, false);
					CSTransform.SetSafeActive(m_ConditionNotHave, false);
				}
				else
				{
					// アクセサリ所持判定
					cItem tempitem2 = (m_Item != null)
						? ParamManager.Player.ItemList.find ( m_Item.Category, m_Item.ID )
						: null;

					CSTransform.SetSafeActive(m_ConditionFusion, false);
					CSTransform.SetSafeActive(m_ConditionEquip, false);
					CSTransform.SetSafeActive(m_ConditionNotHave, tempitem2 == null);
				}

				CSTransform.SetSafeActive(m_CondObj, true);

				// Applied after the condition panel was turned on, so for the none item it ends
				// hidden whatever branch above ran.
				if (m_Item.ID == ITEMNONE)
				{//なしアイコンは装備不可能
					this.m_Thumb.setButtonMode(eBtnInputMode.NoInput);
					CSTransform.SetSafeActive(m_CondObj, false);
				}
			}
			// 装着した状態
			else
			{
				changeFrame (true);

				// The equipped state hides both the equip effect and the condition panel.
				CSTransform.SetSafeActive(m_TweenEffect.gameObject, false);
				CSTransform.SetSafeActive(m_CondObj, false);
			}

			m_LockApply = false;
			// The thumbnail is shown before the tile itself.
			m_Thumb.Show ();
			Show ();
		}

		public void BtnReset()
		{
		}

		public void SetSamurai(cSamurai sam)
		{
			m_Samurai = sam;
		}

		/// <summary>
		/// サムネイルを登録する
		/// </summary>
		private void SetThumb(cPrefabControllerCommonItemThumb thumb)
		{
			this.m_Thumb	= thumb;
		}


		/// <summary>
		/// NoFrame defaults to false, the framed display.
		/// </summary>
		public	cPrefabControllerHomeUIUnitAccessoryItem	(aSceneController parentScene, bool NoFrame = false) : base (parentScene)
		{
			m_NoFrameMode = NoFrame;
		}

		// 初期化
		public override void Awake()
		{
			// Child objects and components are looked up by name through the indexer; all three
			// condition GUIs start hidden.
			m_Indexer			= Object.GetComponent<cMbUIControlIndexer>();

			m_ConditionNotHave	= m_Indexer.getGameObject("ConditionNotHave");
			m_ConditionEquip	= m_Indexer.getGameObject("ConditionEquip");
			m_ConditionFusion	= m_Indexer.getGameObject("ConditionFusion");
			m_CondObj			= m_Indexer.getGameObject("AccessoryCond");

			m_ThumbParent		= m_Indexer.getGameObject("ThumbPos");

			m_Shadow			= m_Indexer.getGameObject("Shadow");

			m_Frame				= m_Indexer.getGameObject("Frame");
			m_Frame2			= m_Indexer.getGameObject("Frame2");

			m_TweenEffect		= m_Indexer.getComponent<UIPlayTween>("Effect");

			m_Button			= this.m_Indexer.getComponent<cMbUIControlButton>("Button");
	
			CSTransform.SetSafeActive(m_ConditionFusion, false);
			CSTransform.SetSafeActive(m_ConditionEquip, false);
			CSTransform.SetSafeActive(m_ConditionNotHave, false);

			// フレーム表示設定
			if (m_NoFrameMode)
			{
				CSTransform.SetSafeActive (this.m_Frame, false);
				CSTransform.SetSafeActive (this.m_Frame2, false);
				CSTransform.SetSafeActive (this.m_Shadow, false);
			}
			else
			{
				// Framed tiles start with the unequipped frame.
				changeFrame (false);
				CSTransform.SetSafeActive (this.m_Shadow, true);
			}

			ShowInit();
		}

		// 初期化完了
		public override void Start()
		{
			InitializeEnd();
		}

		// 更新
		public override void Update()
		{
			if (IsInitialize == false)
				return;

			// 再生中
			if (IsPlaying)
				return;

			if (m_RqApply)
			{
				// Cleared before apply, so apply runs at most once per frame however many setters
				// raised the request.
				m_RqApply = false;

				apply ();
			}
		}

		// 生成
		public	IEnumerator	Create(cItem data, int slot, string name=null, cPrefabControllerCommonItemThumb thumb=null)
		{
			// Order matters: the thumbnail is created and loaded, then the prefab is instantiated,
			// and only then is the thumbnail parented under m_ThumbParent, which Awake assigns.
			this.m_Slot			= slot;
			cResourceManager rm = ParentScene.ResourceManager;

			//thumbが渡されていれば、渡されたものを使用し、なければ生成する
			if (thumb != null)
			{
				this.m_Thumb = thumb;
			}
			else
			{
				this.m_Thumb = new cPrefabControllerCommonItemThumb(ParentScene);
			yield return cGameManager.StartCoroutine(this.m_Thumb.create(eLayer.UI_Over, ThumbScale));
			}
			// The item is set and its atlas loaded here; for non-null data SetItemAndLoadAtlas
			// then releases that atlas and loads it again.
			this.m_Thumb.setItem (data, eItemThumbType.Simple);		// 一旦ここでもセットしてあげて、アトラスロードもしてあげる
			yield return cGameManager.StartCoroutine(this.m_Thumb.loadAtlas());
			this.m_Thumb.setButtonMode (eBtnInputMode.NoInput);		// ボタンの押下は無効

			cAssetBundle	ab	= rm.Load("UI/Home/UIUnitAccessoryItem");
			while (ab.IsLoading == true)
				yield return null;

			// UIを生成
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			// The bundle is unloaded with false right after instantiation, since this overload
			// loaded it.
			ab.Unload(false);

			if (data != null)
			{
				yield return cGameManager.StartCoroutine(SetItemAndLoadAtlas(data));
			}

			//スロットにサムネイルを登録
			CSTransform.SetParentAndResetTransform (this.m_Thumb.Object, this.m_ThumbParent, true);

			this.m_LoadOK		= true;

			// A null name keeps the name the instantiated object already has.
			if (name != null)
			{
				Object.transform.name = name;
			}
		}

		/// <summary>
		/// 生成処理(非同期版)
		/// </summary>
		/// <param name="data"></param>
		/// <param name="slot"></param>
		/// <param name="ab"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public	IEnumerator	Create(cItem data, int slot, cAssetBundle ab, string name=null, cPrefabControllerCommonItemThumb thumb=null)
		{
			// Same steps as the other overload, but the caller supplies an already loaded bundle
			// and must unload it; this overload never does.
			this.m_Slot			= slot;
			cResourceManager rm = ParentScene.ResourceManager;

			//thumbが渡されていれば、渡されたものを使用し、なければ生成する
			if (thumb != null)
			{
				this.m_Thumb = thumb;
			}
			else
			{

				this.m_Thumb = new cPrefabControllerCommonItemThumb(ParentScene);
				yield return cGameManager.StartCoroutine(this.m_Thumb.create(eLayer.UI_Over, ThumbScale));
			}
			this.m_Thumb.setItem (data, eItemThumbType.Simple);		// 一旦ここでもセットしてあげて、アトラスロードもしてあげる
			yield return cGameManager.StartCoroutine(this.m_Thumb.loadAtlas());
			this.m_Thumb.setButtonMode (eBtnInputMode.NoInput);		// ボタンの押下は無効

			// 渡されたprefabからUIを生成
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );

			if (data != null)
			{
				yield return cGameManager.StartCoroutine(SetItemAndLoadAtlas(data));
			}

			//スロットにサムネイルを登録
			CSTransform.SetParentAndResetTransform (this.m_Thumb.Object, this.m_ThumbParent, true);

			this.m_LoadOK		= true;

			if (name != null)
			{
				Object.transform.name = name;
			}
		}

		public bool LoadOK
		{
			get { return this.m_LoadOK; }
		}

		/// <summary>
		/// Builds all thumbnails in one batch and loads the bundle once, then runs one Create per
		/// tile through cCoroutine.Run with 50, and unloads the bundle after that. item must hold
		/// at least array.Length entries, and each tile's slot is its index.
		/// </summary>
		public	static	IEnumerator	CreateArray (aSceneController parent, cPrefabControllerHomeUIUnitAccessoryItem[] array, cItem[] item)
		{
			// まずはサムネイルを生成していく
			int	len	= array.Length;
			cPrefabControllerCommonItemThumb[]	thumbs	= new cPrefabControllerCommonItemThumb[len];

			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray (parent, thumbs, eLayer.UI_Over, ThumbScale, 0, true));

			cResourceManager rm = parent.ResourceManager;

			cAssetBundle	ab	= null;
			ab = rm.Load ("UI/Home/UIUnitAccessoryItem");
			while (ab.IsLoading)
				yield return null;

			ArrayList	corList	= new ArrayList ();
			for (int i=0; i<len; ++i)
			{
				// Every tile made here uses the framed display.
				array[i]	= new cPrefabControllerHomeUIUnitAccessoryItem(parent, false);
				cCoroutine.Pool(array[i].Create (item[i], i, ab, null, thumbs[i]), corList, false);
			}
			// 余裕を持って並列で生成

			while (cCoroutine.Run (corList, 50))
			{
				yield return null;
			}

			ab.Unload (false);

			// Returns only when every tile reports LoadOK.
			foreach (var accessoryItem in array)
			{
				while (!accessoryItem.LoadOK)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// ハイライト指定
		/// </summary>
		/// <param name="sw"></param>
		public void		SetHighLight		(bool sw)
		{
			// ハイライトさせる
			m_Gray = !sw;
			// sw true gives m_Gray false and Normal input; sw false gives gray with DisableInput,
			// and the next apply picks the matching branch.
			eBtnInputMode	mode	= (m_Gray) ? eBtnInputMode.DisableInput : eBtnInputMode.Normal;

			// サムネイルのボタンモードOFFでハイライトさせる
			m_Thumb.setButtonMode (mode);

			m_RqApply = true;	// 各ＵＩ表示を変更
		}

		public string				Name
		{
			// Null while no item is set.
			get { return (m_Item != null) ? m_Item.Name : null; }
		}

		public bool Press
		{
			get {
				// True only when the button state is Release; false while no thumbnail exists.
				if (this.m_Thumb == null)
				{
					return (false);
				}

				return (this.m_Button.State == eBtnState.Release);
			}
		}

		public cItem Item { get { return this.m_Item; } }

		public cMbUIControlButton Button { get { return this.m_Button; } }
	}
}
