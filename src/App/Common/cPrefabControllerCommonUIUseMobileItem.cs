/*
 * Runs a five-slot panel for using mobile items, with a description area, close buttons, a
 * multiplayer continue-item counter and a member target dialog. Create loads the panel prefab
 * while the dialog and slot thumbs are built, then places each thumb under its slot, sets up the
 * slots and selects slot 0. Create relies on Awake having filled m_Indexer and m_SlotArray. Each
 * frame, Update reads slot presses and turns the selected slot's effect range plus dialog input
 * into m_pressedIndex, then runs Calc and watches the close and back buttons. m_Select and
 * m_canUseItem together decide which members the dialog lets the player pick, and SetItemUsable
 * re-applies them through setSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Samurai.UI;

namespace Samurai.App.Common {
	//--------------------------------------------------------------------------------

	/// <summary>
	/// 汎用アイテム  使用用UIコントローラ
	/// </summary>
	public class cPrefabControllerCommonUIUseMobileItem : aPrefabController {
		//--------------------------------------------------------------------------------
		// 定数
		//--------------------------------------------------------------------------------
		private const int c_ItemSlotMax      = 5;
		private const float c_WaitTime       = 1.0f;
		private const float EraseTime        = 1.0f;

		public delegate void dCallback( );


		//--------------------------------------------------------------------------------
		// メンバー変数
		//--------------------------------------------------------------------------------
		
		private cPlayer m_Player;
		/// <summary>
		/// Created in the constructor; the Calc property rebuilds it if OnDestroy has cleared it,
		/// while Used, Item and Consumed read the field directly and fall back to false or null.
		/// </summary>
		private cUseMobileItem m_Calc;
		private cMobileItemList m_MobileItemList;

		/// <summary>
		/// One thumb controller per slot, allocated in Create and cleared in OnDestroy; it is null
		/// outside that span.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_Thumb;
		private GameObject[] m_SlotArray = new GameObject[c_ItemSlotMax];
		/// <summary>
		/// Filled in Create from the objects "useEff0" to "useEff4"; ShowUseEffect switches on the
		/// entry for the selected slot.
		/// </summary>
		private GameObject[] m_ItemUseEff = new GameObject[c_ItemSlotMax];
			/// <summary>
			/// One flag per deck member, set by setActiveSamurai to whether the selected item would
			/// affect that member; ShowUseEffect skips unflagged members in party-wide mode.
			/// </summary>
			private bool[] m_isShow_UseEffect = new bool[cDeck.SamuraiMax];
		private GameObject[] m_SelectObj = new GameObject[c_ItemSlotMax];

		/// <summary>
		/// Cached per slot by initializeObjects; None for an empty slot or missing item data, which
		/// makes updatePressedIndex report -1.
		/// </summary>
		private eMobileItemEffectRange[] m_itemEffectRanges = new eMobileItemEffectRange[c_ItemSlotMax];

		private cMbUIControlIndexer m_Indexer;
		private GameObject m_Description;
		private UILabel m_DescriptionTitle;
		private UILabel m_DescriptionText;
		private cMbUIControlButton m_CloseButton;
		private cMbUIControlButton m_Close2Button;

		private GameObject m_ContinueItem;
		private UILabel m_ContinueItemNum;

		private int m_Select;
		private bool m_Created;
		private bool m_End;
		/// <summary>
		/// Seconds left before input is read again; set by SetWaitTime and counted down by
		/// waitTime.
		/// </summary>
		private float m_WaitTime;
		/// <summary>
		/// -1 when no target is chosen, the dialog's member index for a single-target item, and 0
		/// for a party-wide use.
		/// </summary>
		private int m_pressedIndex = -1;

		private bool m_isMulti = false;

		private cPrefabControllerCommonUIItemTargetDialog m_Dialog;

		/// <summary>
		/// While false, isEffectiveSelectItem rejects every member, so setSelected leaves the
		/// dialog unselectable.
		/// </summary>
		private bool m_canUseItem = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">シーン</param>
		public cPrefabControllerCommonUIUseMobileItem( aSceneController parentScene, bool isMulti = false ) : base( parentScene ) {
			m_Calc = new cUseMobileItem(this);
			m_Select = 0;
			m_isMulti = isMulti;
		}

		//--------------------------------------------------------------------------------
		// メソッド(property)
		//--------------------------------------------------------------------------------

		/// <summary>
		/// プレイヤーアクセス用
		/// </summary>
		public cPlayer Player {
			get {
				// Fetched from the game parameter manager on first read and cached.
				if( m_Player == null ){
					cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
					m_Player = paramManager.Player;
				}
				return m_Player;
			}
		}

		/// <summary>
		/// 回復計算用アクセス用
		/// </summary>
		public cUseMobileItem Calc {
			get {
				if( m_Calc == null ){ m_Calc = new cUseMobileItem(this); }
				return m_Calc;
			}
		}


		/// <summary>
		/// アイテムリストアクセス用
		/// </summary>
		public cMobileItemList MobileItemList {
			get { 
				// Taken from Player on first read and not re-read after that.
				if( m_MobileItemList == null ){
					m_MobileItemList = Player.MobileItemList;
				}
				return m_MobileItemList;
			}
		}

		/// <summary>
		/// 生成状態を取得
		/// </summary>
		public bool IsCreated { get { return m_Created; } }

		/// <summary>
		/// 終了状態を取得
		/// </summary>
		public bool IsEnd { get { return m_End; } }

		public int Select { get { return m_Select; } }

		public int PressedIndex { get { return m_pressedIndex; } }

		public bool Used {
			get { return ( m_Calc != null ) ? m_Calc.Used : false; }
		}

		public cItem Item {
			get { return ( m_Calc != null ) ? m_Calc.Item : null; }
			set{ if( m_Calc != null ){ m_Calc.Item = value; } }
		}

		public bool Consumed {
			get { return ( m_Calc != null ) ? m_Calc.Consumed : false; }
			set{ if( m_Calc != null ){ m_Calc.Consumed = value; } }
		}

		public bool PressedUse {
			get { return false; }
		}

		//--------------------------------------------------------------------------------
		// メソッド(オーバーライド)
		//--------------------------------------------------------------------------------
		
		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake() {
			// Each path must name a child registered in the panel's indexer; the slot and marker
			// loops expect "Slot0" to "Slot4" and "Select0" to "Select4".
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_Description      = m_Indexer.getGameObject("Description");
			m_DescriptionTitle = m_Indexer.getComponent<UILabel>("Description/Title");
			m_DescriptionText  = m_Indexer.getComponent<UILabel>("Description/Text");

			m_CloseButton = m_Indexer.getComponent<cMbUIControlButton>("Close");
			m_Close2Button = m_Indexer.getComponent<cMbUIControlButton>("Close2");

			m_ContinueItem = m_Indexer.getGameObject("ContinueItem");
			m_ContinueItemNum = m_Indexer.getComponent<UILabel>("ContinueItem/Num");

			for(int i = 0; i < c_ItemSlotMax; i++ ){
				m_SlotArray[i] = m_Indexer.getGameObject("Slot" + i);
			}

			m_SelectObj = new GameObject[c_ItemSlotMax];
			for( int i = 0; i < m_SelectObj.Length; i++ ){
				m_SelectObj[i] = m_Indexer.getGameObject("Select"+i);
			}

			ShowInit();
		}

		/// <summary>
		/// 開始イベント
		/// </summary>
		public override void Start() {
			// Labels start empty; setItemDescription fills them once a slot is selected.
			m_DescriptionTitle.text = string.Empty;
			m_DescriptionText.text  = string.Empty;

			SetContinueItem();

			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update() {
			// Frames pass untouched until initialization and Create have both finished, the panel
			// is idle and not ended, and any wait has run out; the wait can itself end the panel.
			if( !IsInitialize ){ return; }
			if( !IsCreated ){ return; }
			if( IsPlaying || m_End ){ return; }
			if( waitTime() ){ return; }

			// ボタンリリース
			for( int i = 0; i < m_Thumb.Length; i ++ ){
				if( m_Thumb[i] == null ){ continue; }
				m_Thumb[i].Show(0.0f);
			}

			// Worked out from the selection as it stood before this frame's slot presses are read
			// below.
			updatePressedIndex();

			// ボタン入力チェック
			for( int i = 0; i < c_ItemSlotMax; i++ ){
				// Pressing the slot that is already selected calls ShowNoUseMes, which stays
				// silent if some member would benefit; pressing a different slot plays the tab
				// sound.
				if( m_Thumb[i].Press ){
					if( m_Select == i ){
						ShowNoUseMes();
					}
					else{
						SoundManager.PlaySE( ePermanentlySE.se014_TabButton );
					}
					m_Select = i;
				}
			}
			SetContinueItem();

			Calc.Update(m_isMulti);

			// A release of either close button or the back button ends the panel, and Update
			// returns early from then on.
			if( m_CloseButton.State == eBtnState.Release || m_Close2Button.State == eBtnState.Release || BackButton ){
				m_End = true;
			}
		}

		/// <summary>
		/// 使用エフェクトを表示
		/// </summary>
		public void ShowUseEffect( eMobileItemEffectRange mode, int index ){
			// The effect object is turned off if it was on and then on again.
			HideUseEffect( m_ItemUseEff[m_Select] );
			CSTransform.SetSafeActive(m_ItemUseEff[m_Select], true);
			if( mode == eMobileItemEffectRange.PartyAll ){
				int loopCount;
				// Field use covers seven members and battle use four, the same counts as
				// isEffectiveSelectItem_ForAll.
				if(m_Calc.Situation == eUseMobileItemSituation.Field){
					loopCount = 7;
				}
				else{
					loopCount = 4;
				}
				for( int i = 0; i < loopCount; i ++ ){
					if( !m_isShow_UseEffect[i] ){ continue; }
					m_Dialog.getMember(i).DisplayEffect(true);
				}
				SoundManager.PlaySE("se008");
			}
			else if( mode == eMobileItemEffectRange.PartySingle ){
				m_Dialog.getMember(index).DisplayEffect(true);
				SoundManager.PlaySE("se008");
			}
			else{
				return;
			}
		}

		private void HideUseEffect( GameObject target ){
			if( !target.activeSelf ){ return; }
			CSTransform.SetSafeActive(target, false);
		}

		/// <summary>
		/// 表示開始イベント
		/// </summary>
		public override void Show(float delay = 0.0f) {
			// Thumbs appear at once, while the description and the base panel use the caller's
			// delay.
			for( int i = 0; i < c_ItemSlotMax; i ++ ){
				if( m_Thumb[i] == null ){ continue; }
				m_Thumb[i].Show(0.0f);
			}
			showDescription(true, delay);
			base.Show(delay);
		}

		/// <summary>
		/// 非表示開始イベント
		/// </summary>
		public override void Hide(float delay = 0.0f) {
			showDescription(false, delay);
			GenericUI.HideLineMessage();
			base.Hide(delay);
			// The cancel sound plays on every hide.
			SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
		}

		/// <summary>
		/// 破棄処理
		/// </summary>
		public override void OnDestroy() {
			// Each thumb is destroyed before the array is released.
			m_Calc = null;
			for( int i = 0; i < c_ItemSlotMax; i++ ){
				if(m_Thumb[i] != null ){
					m_Thumb[i].Destroy(true);
					m_Thumb[i] = null;
				}
			}
			m_Thumb = null;
		}
		//--------------------------------------------------------------------------------
		// コルーチン
		//--------------------------------------------------------------------------------

		/// <summary>
		/// Prefab生成処理
		/// </summary>
		public IEnumerator Create() {
			// Dialog and thumb creation are pooled in corList and run together after the main
			// prefab has loaded.
			ArrayList corList = new ArrayList();

			cResourceManager rm = ParentScene.ResourceManager;

			//キャラ情報コントローラー
			m_Dialog = new cPrefabControllerCommonUIItemTargetDialog(ParentScene);
			// The dialog is told the situation at creation; SetSituation applies later changes
			// once m_Dialog exists, so the situation can be set before or after Create.
			m_Dialog.SetField(m_Calc.Situation == eUseMobileItemSituation.Field);
			cCoroutine.Pool(m_Dialog.Create(), corList);

			//アイテムサムネPrefabコントローラ
			m_Thumb = new cPrefabControllerCommonItemThumb[c_ItemSlotMax];
			cCoroutine.Pool(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_Thumb, eLayer.UI, 0.9f), corList);

			//メイン
			cAssetBundle ab = rm.Load("UI/Common/UIUseMobileItem");
			// Waits for the bundle, then instantiates the prefab with this controller.
			while (ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this);
			ab.Unload();

			// Waits for every pooled coroutine, so every thumb exists before the setup below.
			while (cCoroutine.Run(corList)) { yield return null; }
			ab.Unload();
			//----------------------------------

			// ボタンセットアップ
			for( int i = 0; i < c_ItemSlotMax; i++ ){
				// Each thumb is parented under its slot object and centred on it.
				m_Thumb[i].setRootObject(m_SlotArray[i]);
				m_Thumb[i].Object.transform.localPosition = Vector3.zero;
			}

			for( int i = 0; i < c_ItemSlotMax; i++ ){
				m_ItemUseEff[i] = m_Indexer.getGameObject( string.Format("useEff{0}", i) );
			}

			initializeObjects();
			// Unless SetItemUsable(true) ran earlier, m_canUseItem is still false here, so the
			// dialog starts unselectable.
			setSelected(0);

			// Set before the atlas load and the dialog wait, so Update may read input while Create
			// is still waiting on the dialog.
			m_Created = true;

			startLoadAtlas();
			AddChildPrefabController( m_Dialog );
			// Create ends only after the dialog has finished initializing.
			while( !m_Dialog.IsInitialize ){ yield return null; }
		}

		public void SetSituation(eUseMobileItemSituation situation){
			m_Calc.Situation = situation;
			if( m_Dialog != null ){
				m_Dialog.SetField(situation == eUseMobileItemSituation.Field);
			}
		}
		public void SetSituationField(){
			SetSituation(eUseMobileItemSituation.Field);
		}
		public void SetSituationBattle(){
			SetSituation(eUseMobileItemSituation.Battle);
		}

		/// <summary>
		/// Needs Create to have run, since m_Dialog is used.
		/// </summary>
		public void Refresh(){
			RefreshItem();
			m_Dialog.UpdateParam();
		}

		/// <summary>
		/// With the default, input pauses for one second; if the item was used in battle, the panel
		/// then ends.
		/// </summary>
		public void SetWaitTime(float time = 1.0f){
			m_WaitTime = time;
		}

		public void Close(){
			m_End = true;
		}

		/// <summary>
		/// アイテムサムネを初期化
		/// </summary>
		
		private void initializeObjects(){
			// Empty slots are greyed with a None range. Other slots show the item and count, and
			// are enabled only when the item suits the current situation and the count is above
			// zero. Otherwise the slot is greyed, with field-only or battle-only text when the
			// situation forbids it and a red count when none remain. For example, a usable item
			// with a count of 0 is greyed with a red count.
			for(int i = 0; i < c_ItemSlotMax; i++ ){
				m_Thumb[i].setButtonSE( ePermanentlySE.None );
				eMobileItem targetID = MobileItemList.getID( i );
				if( eMobileItem.None == targetID ){
					//空欄
					m_Thumb[i].setItem( null, eItemThumbType.None );
					m_Thumb[i].setEmpty_noPlus();
					m_Thumb[i].setButtonMode(eBtnInputMode.Grayout);
					m_itemEffectRanges[i] = eMobileItemEffectRange.None;
				}
				else{
					int itemCount = MobileItemList.getCount(i);
					cItem setItem = new cItem( eItemCategory.Mobile, (uint)targetID, itemCount );
					m_Thumb[i].setItem( setItem, eItemThumbType.None );

					cMobileItemData itemData = Calc.getMobileItemData( targetID );
					m_itemEffectRanges[i] = ( itemData == null ) ? eMobileItemEffectRange.None : itemData.Range;

					bool canUse = m_Calc.getItemUsable(itemData);
					bool isEnable = (MobileItemList.getCount(i) > 0);

					if( canUse && isEnable ){
						m_Thumb[i].setButtonMode(eBtnInputMode.Enable);
					}
					else{
						m_Thumb[i].setButtonMode(eBtnInputMode.Grayout);
						if( !canUse ){
							if( itemData.getPermission(eItemPermission.UseField) ){
								// 戦闘中に使用不可
								m_Thumb[i].setOnlyUseFieldText();
							}
							else if( itemData.getPermission( eItemPermission.UseBattle ) ){
								// フィールドで使用不可
								m_Thumb[i].setOnlyUseBattleText();
							}
						}
						if( !isEnable ){
							//数量を赤表示にする
							m_Thumb[i].setCountColorZero();
						}
					}
				}
			}
		}

		private void updatePressedIndex(){
			// A selection outside slots 0 to 4 counts as no target.
			if( m_Select < 0 || m_Select >= c_ItemSlotMax ){
				m_pressedIndex = -1;
				return;
			}
			switch( m_itemEffectRanges[m_Select] ){
				case eMobileItemEffectRange.None:
					m_pressedIndex = -1;
					break;

				case eMobileItemEffectRange.PartySingle:
					//ダイアログ側で判定
					m_pressedIndex = m_Dialog.CheckMember();
					break;

				case eMobileItemEffectRange.PartyAll:
					// A party-wide use reports 0 once the dialog's use-all press is seen.
					m_pressedIndex = ( m_Dialog.PressAll ) ? 0 : -1;
					break;
			}
		}

		public void ShowNoUseMes(bool play_se = true){
			cDeck deck = cGameManager.GetInstance().ParamManager.Player.Deck;
			// Returns silently when any member in range would benefit. Otherwise it clears the
			// target and shows one of three messages: blank slot, none left, or no effect.
			if(isEffectiveSelectItem_ForAll( deck.Samurai ) ){ return; }

			m_pressedIndex = -1;
			if(play_se){
				SoundManager.PlaySE( ePermanentlySE.se006_TapBuzzer );
			}

			if(MobileItemList.getItem(m_Select) != null){
				if( MobileItemList.getCount(m_Select) <= 0 ){
					GenericUI.ShowLineMessage(Text.Get("CommonUseItemZero"));
				}
				else{
					GenericUI.ShowLineMessage(Text.Get("CommonUseItemNoEffective"));
				}
			}
			else{
				GenericUI.ShowLineMessage(Text.Get("CommonUseItemBlank"));
			}
		}


		private void SetContinueItem(){
			// The continue-item counter is shown only in multiplayer mode.
			CSTransform.SetSafeActive(m_ContinueItem, m_isMulti);
			if( m_isMulti ){
				int itemNum = ParamManager.Player.MultiPlayContinueItem;
				m_ContinueItemNum.text = itemNum.ToString();
			}
		}

		/// <summary>
		/// 使用するスロットに合わせてセットアップ
		/// </summary>
		/// <param name="slot">選択したスロット番号</param>
		private void setSelected(int slot, bool show_mes = false){
			// Every marker is turned off before the chosen one is turned on; slot must be 0 to 4.
			foreach( var temp in m_SelectObj ){
				CSTransform.SetSafeActive(temp, false);
			}
			GenericUI.HideLineMessage();

			m_Select = slot;
			CSTransform.SetSafeActive(m_SelectObj[slot], true);

			setItemDescription(slot);

			// Members become pickable only when items can be used and some member benefits: one by
			// one for single-target items, all at once for party-wide ones.
			bool is_Single = (m_itemEffectRanges[slot] == eMobileItemEffectRange.PartySingle && m_canUseItem);
			bool is_All = (m_itemEffectRanges[slot] == eMobileItemEffectRange.PartyAll && m_canUseItem);
			bool is_exist_heal_target = isEffectiveSelectItem_ForAll( ParamManager.Player.Deck.Samurai );
			if( is_Single && is_exist_heal_target ){
				m_Dialog.SetSelectableAll(false);
				setActiveSamurai(true);
			}
			else if( is_All && is_exist_heal_target ){
				m_Dialog.SetSelectableAll(true);
				setActiveSamurai(false);
			}
			else{
				m_Dialog.SetUnselectable();
			}

			// ShowNoUseMes still returns without a message whenever some member in range would
			// benefit.
			if(show_mes){
				bool is_item_null = (MobileItemList.getItem(m_Select) == null);
				bool is_count_invalid = true;
				if( !is_item_null ){
					is_count_invalid = MobileItemList.getCount(m_Select) <= 0;
				}
				if( !is_exist_heal_target || is_item_null || is_count_invalid ){
					ShowNoUseMes(false);
				}
			}
		}

		/// <summary>
		/// 武士がアイテム効果対象かどうかの判定をし、その結果を反映させます
		/// </summary>
		/// <param name="flag">個別に選択可能にするか</param>
		private void setActiveSamurai(bool flag) {
			// In battle only the first RegularMax members are considered.
			int loopCount;
			if(m_Calc.Situation == eUseMobileItemSituation.Field){
				loopCount = cDeck.SamuraiMax;
			}
			else{
				loopCount = cDeck.RegularMax;
			}
			for (int i = 0; i < cDeck.SamuraiMax; i++) {
				cPrefabControllerCommonUIItemTargetOne targetOne = m_Dialog.getMember(i);

				if (targetOne == null) { continue; }
				// Empty, dead or out-of-range members get no cursor and cannot be picked. The rest
				// get a cursor if the item affects them, and can be picked only when flag is true.
				if (targetOne.Samurai == null || targetOne.Samurai.IsDead || i >= loopCount) {
					targetOne.SetSelectable(false);
					targetOne.SetCursor(false);
					continue;
				}

				bool isEffective = isEffectiveSelectItem(targetOne.Samurai);
				targetOne.SetSelectable(isEffective && flag);
				targetOne.SetCursor(isEffective);
				m_isShow_UseEffect[i] = isEffective;
			}
		}

		public bool isEffectiveSelectItem_ForAll(cSamurai[] sam) {
			// Checks seven members in the field and four in battle, capped at the array length.
			// For example, a seven-member array in battle is checked up to index 3; the first
			// member who benefits returns true.
			int loopCount;
			if(m_Calc.Situation == eUseMobileItemSituation.Field){
				loopCount = 7;
			}
			else{
				loopCount = 4;
			}
			int sam_len = sam.Length;
			if(loopCount > sam_len){ loopCount = sam_len; }
			for (int i = 0; i < loopCount; i++) {
				if(isEffectiveSelectItem(sam[i])){
					return true;
				}
			}
			return false;
		}

		public bool isEffectiveSelectItem(cSamurai sam) {
			// Members who are missing or at 0 HP never benefit, and neither does anyone when the
			// slot is empty or items can't be used. Healing needs damage, curing needs a bad
			// status, and every other effect counts.
			if (sam == null || sam.HP == 0) { return false; }

			cItem item = MobileItemList.getItem(m_Select);
			if(item == null){
				return false;
			}
			if( !m_canUseItem ){ return false; }
			switch (item.MobileItem.Effect) {
				case eMobileItemEffect.HealHp:
					if( sam.isNoDamage() ){ return false; }
					break;

				case eMobileItemEffect.CureBadStatus:
					if( !sam.checkBattleStatusNegative() ){ return false; }
					break;

				case eMobileItemEffect.BoostAtk:
				case eMobileItemEffect.BoostDef:
				case eMobileItemEffect.BoostMAtk:
				case eMobileItemEffect.BoostMDef:
				case eMobileItemEffect.BoostElementDamage:
				case eMobileItemEffect.ReduceElementDamage:
					return true;
			}

			return true;
		}


		/// <summary>
		/// アイテム説明の表示
		/// </summary>
		private void setItemDescription( int slot ){
			cMobileItemData mdata = Calc.getMobileItemData(slot);
			// Missing data hides the panel and leaves the earlier label text in place.
			if(mdata == null){
				showDescription( false );
				return;
			}
			m_DescriptionTitle.text = mdata.Name;
			m_DescriptionText.text  = mdata.Flavor;
		}

		/// <summary>
		/// アイテム説明の表示
		/// </summary>
		private void showDescription(bool show, float delay = 0.0f){
			// Does nothing when the description object or its in/out animation is absent.
			if( m_Description == null ){ return; }
			var anim = m_Description.GetComponent<cMbUIInOutAnimationSimple>();
			if( anim != null ){
				if( show ){
					anim.Show(delay);
				}
				else{
					anim.Hide(delay);
				}
			}
		}

		/// <summary>
		/// アイテム所持数を更新する
		/// </summary>
		private void RefreshItem() {

			// Updates counts on non-empty slots. A slot that reaches zero is greyed with a red
			// count, and if it is selected SetItemUsable(false) re-runs setSelected; a count that
			// rises again is not re-enabled here.
			for( int i = 0; i < c_ItemSlotMax; i++ ){
				eMobileItem targetID = MobileItemList.getID( i );
				if( eMobileItem.None == targetID ){
					//空欄
					continue;
				}
				int itemCnt = MobileItemList.getCount( i );
				if(m_Thumb[i] != null){
					m_Thumb[i].setCount( itemCnt );
				}
				if(itemCnt <= 0){
					if(m_Thumb[i] != null){
					m_Thumb[i].setButtonMode( eBtnInputMode.Grayout );
					m_Thumb[i].setCountColorZero();
					}
					if(m_Select == i){
						SetItemUsable(false);
					}
				}
			}
		}

		private bool waitTime() {

			// Returns true for every frame of the wait, including the one that reaches zero. For
			// example, 1.0 seconds at 0.016 seconds per frame lasts about 63 frames, and at zero
			// the panel ends if Calc reports a battle use.
			if( m_WaitTime > 0.0f ){
				m_WaitTime -= Time.deltaTime;
				if( m_WaitTime <= 0.0f ){
					m_WaitTime = 0.0f;
					if( m_Calc.getUsedOnBattle() ){
						m_End = true;
					}
				}
				return true;
			}
			return false;
		}


		public void SetItemUsable( bool enable, bool show_mes = false ){
			m_canUseItem = enable;
			setSelected(m_Select, show_mes);
		}


		/// <summary>
		/// Shared by startLoadAtlas and releasAtlas, so releasAtlas can wait for loads that started
		/// earlier.
		/// </summary>
		private ArrayList m_CoroutineList_LoadAtlas = new ArrayList();

		public void startLoadAtlas(){
			for( int i = 0; i < m_Thumb.Length; i ++ ){
				cCoroutine.Pool(m_Thumb[i].loadAtlas(), m_CoroutineList_LoadAtlas);
			}
			// Advanced once here; releasAtlas runs the list until every load is done before
			// releasing.
			cCoroutine.Run(m_CoroutineList_LoadAtlas);
		}

		/// <summary>
		/// Waits for the atlas loads to finish, then releases every thumb's atlas together.
		/// </summary>
		public IEnumerator releasAtlas(){
			while( cCoroutine.Run(m_CoroutineList_LoadAtlas) ){
				yield return null;
			}
			ArrayList corList = new ArrayList();
			for( int i = 0; i < m_Thumb.Length; i ++ ){
				cCoroutine.Pool(m_Thumb[i].releaseAtlas(), corList);
			}
			while( cCoroutine.Run(corList) ){
				yield return null;
			}
		}
	}
}
