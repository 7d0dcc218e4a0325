/*
 * Builds and drives the spa entry screen. create loads the screen prefab, then loads the item
 * prefab and places one item under each of three indexed nodes, keeping the items in m_SpaList in
 * spa order. Each item shows its cost, effect text and occupancy, plus a shade that turns its
 * button into a buzzer when the spa is full or a bath would have no effect. Callers read
 * isPressBack and checkSpa, call resetButtonInfoAll after handling a press, and refresh occupancy
 * through updateKunoichiBathing and updateSpaCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;
using Samurai.Sound;

namespace Samurai.App.Home
{
	/******************
	 * ホーム画面
	 ******************/

	// お風呂入室選択 入る画面
	public class cPrefabControllerHomeUISpaSpa : aPrefabController
	{
		/// <summary>
		/// Assigned in Awake. createButton finds its parent nodes through it, so items can only be
		/// placed after Awake has run.
		/// </summary>
		private cMbUIControlIndexer m_Indexer;
		public cPrefabControllerHomeUISpaSpa(aSceneController parentScene) : base(parentScene)
		{
		}

		private cMbUIControlButton m_BackButton;

		/// <summary>
		/// Update sets this while the back button is in Release state and clears it once the button
		/// returns to Idle; any other state leaves it unchanged.
		/// </summary>
		bool m_pressBack;

		public bool isPressBack {
			get { return m_pressBack; }
		}

		/// <summary>
		/// Both targets are written only by checkSpa when it finds a pressed item, and they keep
		/// their last values otherwise.
		/// </summary>
		cPrefabControllerHomeUISpaSpaItem m_TargetSpaItem;
		public cPrefabControllerHomeUISpaSpaItem TargetSpaItem {
			get { return m_TargetSpaItem; }
		}

		eSpa m_TargetSpa;
		public eSpa TargetSpa {
			get { return m_TargetSpa; }
		}

		/**
		 * @brief   初期化
		 */
		public override void Awake()
		{
			// UIのインデクサを取得
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			// ボタンUIコンポーネントへの参照を初期化
			m_BackButton = m_Indexer.getUIController<cMbUIControlButton>("Back");
			this.ShowInit();
		}

		/**
		 * @brief   初期化の最後の処理
		 * プレハブ生成後の初期化：全てのインスタンス済み
		 */
		public override void Start()
		{
			this.InitializeEnd();
		}

		/**
		 * @brief   更新
		 */
		public override void Update()
		{
			// Input is ignored until InitializeEnd has run from Start, and while IsPlaying is
			// true, so the back flag holds its previous value in those frames.
			if (!this.IsInitialize)
				return;

			if (this.IsPlaying)
				return;

			if (m_BackButton.State == eBtnState.Release)
			{
				m_pressBack = true;
			}
			else if (m_BackButton.State == eBtnState.Idle)
			{
				m_pressBack = false;
			}
		}

		/// <summary>
		/// Loads two bundles in sequence, waiting a frame at a time on each. The screen prefab must
		/// be instantiated before the items, because createButton looks up their parent nodes
		/// inside it. isFree is passed through to each item and only affects the cost label.
		/// </summary>
		public IEnumerator create( bool isFree )
		{
			// 読み出し開始
			cAssetBundle ab = ParentScene.ResourceManager.Load("UI/Home/UISpaSpa",false);

			// 読み込み終了までループ
			while (ab.IsLoading)
			{
				yield return null;
			}

			// プレハブをインスタンス化する
			ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

			// アンロード
			ab.Unload(false);

			// 読み出し開始
			ab = ParentScene.ResourceManager.Load("UI/Home/UISpaSpaItem",false);
			// 読み込み終了までループ
			while (ab.IsLoading)
			{
				yield return null;
			}
			// Clearing first keeps one entry per spa if create runs again. Node names "0", "1" and
			// "2" map to No1, No2 and No3, so list index i matches spa No(i+1) as long as every
			// node is found.
			m_SpaList.Clear ();
			createButton (eSpa.No1, isFree, "0", ab);
			createButton (eSpa.No2, isFree, "1", ab);
			createButton (eSpa.No3, isFree, "2", ab);
			// アンロード
			ab.Unload (false);
		}

		List<cPrefabControllerHomeUISpaSpaItem> m_SpaList = new List<cPrefabControllerHomeUISpaSpaItem>();

		/// <summary>
		/// Returns silently when the named node is missing, which leaves m_SpaList shorter.
		/// Otherwise the item is shown at once, parented to the node, snapped to the node's origin
		/// by zeroing localPosition after SetParent, registered as a child and given its spa data.
		/// </summary>
		public void createButton( eSpa spa, bool isFree, string parent_node, cAssetBundle ab )
		{
			GameObject parent_node_ob = m_Indexer.getGameObject (parent_node);
			if(parent_node_ob == null){
				return;
			}
			// プレハブをインスタンス化する
			cPrefabControllerHomeUISpaSpaItem spaui = new cPrefabControllerHomeUISpaSpaItem (ParentScene);
			ParentScene.ResourceManager.InstantiatePrefabUI (ab.Object, spaui, eLayer.UI);
			spaui.Show (0.0f);
			CSTransform.SetParent (spaui.Object, parent_node_ob, true);
			spaui.Object.transform.localPosition = Vector3.zero;
			AddChildPrefabController(spaui);
			spaui.setSpa (spa, isFree);
			m_SpaList.Add (spaui);
		}

		/// <summary>
		/// Scans items in list order and takes the first one whose button is flagged pressed. When
		/// none is pressed it returns false and leaves TargetSpa and TargetSpaItem untouched.
		/// </summary>
		public bool checkSpa()
		{
			bool ret = false;

			foreach (cPrefabControllerHomeUISpaSpaItem ui in m_SpaList) {
				if (ui.isPressSpa) {
					ret = true;
					m_TargetSpaItem = ui;
					m_TargetSpa = ui.Spa;
					break;
				}
			}
			return ret;
		}

		public void resetButtonInfoAll()
		{
			foreach (cPrefabControllerHomeUISpaSpaItem ui in m_SpaList) {
				ui.ResetButton ();
			}
		}

		/// <summary>
		/// Rebuilds every spa's handprint icons from the player's full list: all three items are
		/// cleared first, then each kunoichi is added to the item matching its Spa value. This
		/// requires m_SpaList to hold all three items.
		/// </summary>
		public void updateKunoichiBathing()
		{
			cGameParamManager gmPM = cGameManager.GetInstance().ParamManager;
			cPlayer player = gmPM.Player;

			// 解除してリセット
			m_SpaList [0].clearKunoichiBathing ();
			m_SpaList [1].clearKunoichiBathing ();
			m_SpaList [2].clearKunoichiBathing ();

			for(int i = 0 ; i < player.KunoichiList.Count ; i++)
			{
				registKunoichiBathing (player.KunoichiList [i]);
			}
		}

		public void registKunoichiBathing( cKunoichi kunoichi )
		{
			// A Spa value other than No1 to No3 matches no case, so that kunoichi appears in no
			// item.
			switch(kunoichi.Spa)
			{
			case eSpa.No1:
				m_SpaList [0].registKunoichiBathing (kunoichi);
				break;
			case eSpa.No2:
				m_SpaList [1].registKunoichiBathing (kunoichi);
				break;
			case eSpa.No3:
				m_SpaList [2].registKunoichiBathing (kunoichi);
				break;
			}
		}

		public void updateSpaCount()
		{
			for(int i = 0 ; i < m_SpaList.Count ; i++)
			{
				m_SpaList[i].updateSpaCount();
			}
		}

		/// <summary>
		/// Only stores the kunoichi on each item; the no-effect shade reflects it after the next
		/// updateSpaCount.
		/// </summary>
		public void SetTargetKunoichi( cKunoichi kunoichi )
		{
			for(int i = 0 ; i < m_SpaList.Count ; i++)
			{
				m_SpaList[i].SetTargetKunoichi(kunoichi);
			}
		}
	}

	/// <summary>
	/// One spa entry. m_KunoichiIcon holds up to KUNOICHI_COUNT_MAX icon slots, looked up as
	/// Kunoichi1 to Kunoichi4, and registKunoichiBathing fills them in order.
	/// </summary>
	public class cPrefabControllerHomeUISpaSpaItem : aPrefabController
	{
		const int KUNOICHI_COUNT_MAX = 4; //風呂に入れる最大人数

		eSpa m_Spa;
		public eSpa Spa {
			get { return m_Spa; }
		}
		private cMbUIControlButton m_Button;

		cMbUIControlIndexer m_Indexer;
		bool m_pressButton;
		bool m_Touchable;
		int m_KunoichiCount;
		cKunoichi m_Kunoichi;// 詳細を出しているくの一

		public bool isPressButton {
			get { return m_pressButton; }
		}

		public cPrefabControllerHomeUISpaSpaItem(aSceneController parentScene) : base(parentScene)
		{
		}
		/**
		 * @brief   初期化
		 */
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button = m_Indexer.getUIController<cMbUIControlButton>("Button");

			// A slot whose node is missing stays null; the icon code later checks for null before
			// touching it.
			for (int i = 0; i < m_KunoichiIcon.Length; i++)
			{
				m_KunoichiIcon[i] = m_Indexer.getGameObject("Kunoichi" + (i + 1).ToString());
			}
			m_KunoichiCount = 0;
			this.ShowInit();
		}

		/**
		 * @brief   初期化の最後の処理
		 * プレハブ生成後の初期化：全てのインスタンス済み
		 */
		public override void Start()
		{
			this.InitializeEnd();
		}

		/**
		 * @brief   更新
		 */
		public override void Update()
		{
			if (!this.IsInitialize)
				return;

			if (this.IsPlaying)
				return;

			// Uses the same press latch as the screen's back button: Release sets it, Idle clears
			// it, and other states keep it.
			if (m_Button.State == eBtnState.Release)
			{
				m_pressButton = true;
			}
			else if (m_Button.State == eBtnState.Idle)
			{
				m_pressButton = false;
			}
		}

		// お風呂の説明文を設定する
		public void setSpa( eSpa spa, bool isFree )
		{
			m_Spa = spa;
			cGameParamManager gmPM = cGameManager.GetInstance().ParamManager;
			cFacilitySpa ParamSpa = gmPM.Spa;
			// A capacity of 0 or less marks the spa as unknown. The cost label then shows the
			// unknown text, and updateSpaCount skips the full and no-effect checks.
			int spa_capacity = ParamSpa.getCapacity(m_Spa);

			// Any stone cost switches the icon to the stone variant, matching the cost label,
			// which shows the stone cost ahead of the coin cost.
			string icon_name = "co_i_money";
			if (ParamSpa.getStoneCost(m_Spa) > 0) {
				icon_name = "co_i_moneystone";
			}

			// アイコン
			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "MoneyIcon",
				delegate( UISprite spr )
				{
					spr.spriteName = icon_name;
				});

			string effect_text = Text.Get ("SpaEffect" + (int)m_Spa);
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Effect",
				delegate( UILabel lbl )
				{
					lbl.text = effect_text;
				});

			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Background",
				delegate( UISprite spr )
				{
					switch(m_Spa)
					{
					case eSpa.No1:
						spr.spriteName = "tw_thumbnail_cyoju";
						break;
					case eSpa.No2:
						spr.spriteName = "tw_thumbnail_touji";
						break;
					case eSpa.No3:
						spr.spriteName = "tw_thumbnail_jigoku";
						break;
					}
				});

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Cost",
				delegate( UILabel lbl )
				{
					// Example: capacity 4, stone cost 0 and isFree true give the free text, while
					// isFree false shows getCost. A stone cost of 30 would be shown instead,
					// whatever isFree is.
					if (spa_capacity > 0) {
						if( ParamSpa.getStoneCost(spa) > 0){
							lbl.text = ParamSpa.getStoneCost(spa).ToString();
						} else {
							if(isFree){
								lbl.text = Text.Get("HomeSpaCostFree");
							} else {
								lbl.text = ParamSpa.getCost(spa).ToString();
							}
						}
					} else {
						lbl.text = Text.Get("HomeSpaValueUnknown");
					}
				});

			updateSpaCount();
		}

		// お風呂の入っている数
		public void updateSpaCount()
		{
			cGameParamManager gmPM = cGameManager.GetInstance().ParamManager;
			cFacilitySpa ParamSpa = gmPM.Spa;
			int spa_count = ParamSpa.getCount(m_Spa);
			int spa_capacity = ParamSpa.getCapacity(m_Spa);

			// フルでないかの確認
			bool full = false;
			// 入ってはいけないかの確認
			bool no_effect = false;

			GameObject full_icon = m_Indexer.getGameObject("Full");
			GameObject shade = m_Indexer.getGameObject("Shade");

			// Example: capacity 4 with count 4 shows the Full icon and the full label, and count 2
			// shows 2 of 4. A capacity of 100 or more shows the infinity text instead of numbers.
			if (spa_capacity > 0) {
				if(spa_count >= spa_capacity)
				{
					CSTransform.SetSafeActive (full_icon, true);
					cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Capacity",
						delegate( UILabel lbl )
						{
							lbl.text = string.Format(Text.Get("HomeSpaCapacityFull"), spa_count, spa_capacity);
						});
					full = true;
				} else {
					CSTransform.SetSafeActive (full_icon, false);
					cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Capacity",
						delegate( UILabel lbl )
						{
							if(spa_capacity < 100){
								lbl.text = string.Format(Text.Get("HomeSpaCapacity"), spa_count, spa_capacity);
							} else {
								lbl.text = Text.Get("HomeSpaCapacityInfinity");
							}
						});
				}

				//入ってもエフェクトない場合
				if(isNoEffect()){
					no_effect = true;
				}
			}

			UILabel shade_text = m_Indexer.getComponent<UILabel> ("ShadeText");
			// If the spa is full or a bath would have no effect, the item is shaded and its button
			// set to TapBuzzer. When both hold, the no-effect message wins.
			if (full || no_effect) {
				CSTransform.SetSafeActive (shade, true);
				m_Button.Mode = eBtnInputMode.TapBuzzer;
				if(no_effect){
					shade_text.text = Text.Get ("HomeSpaNoEffect");
				} else {
					shade_text.text = Text.Get ("HomeSpaShadeCapacityFull_1_0_1");
				}
			} else {
				m_Button.Mode = eBtnInputMode.Enable;
				CSTransform.SetSafeActive (shade, false);
			}
		}

		GameObject[] m_KunoichiIcon = new GameObject[KUNOICHI_COUNT_MAX];
		public void clearKunoichiBathing()
		{
			foreach (GameObject ob in m_KunoichiIcon) {
				if (ob != null) {
					CSTransform.SetSafeActive (ob, false);
				}
			}
			m_KunoichiCount = 0;
		}

		/// <summary>
		/// Fills slots in call order and counts up even when a slot's node is null, so a missing
		/// icon still takes a place. Calls after the fourth are ignored until clearKunoichiBathing
		/// resets the count.
		/// </summary>
		public void registKunoichiBathing( cKunoichi kunoichi )
		{
			if (m_KunoichiCount >= KUNOICHI_COUNT_MAX)
					return;

			if (m_KunoichiIcon [m_KunoichiCount] != null) {
				UISprite spr = m_KunoichiIcon [m_KunoichiCount].GetComponent<UISprite> ();
				if (spr != null) {
					// 画像を設定
					// 手形
					spr.atlas = kunoichi.getSpaAtlas();
					// The sprite name is the kunoichi ID padded to three digits, e.g. ID 7 gives
					// tw_tegata_007.
					spr.spriteName = string.Format("tw_tegata_{0:000}",(int)kunoichi.ID);
				}

				CSTransform.SetSafeActive (m_KunoichiIcon [m_KunoichiCount], true);
			}
			// くノ一の数を増やす
			m_KunoichiCount++;
		}

		public bool isPressSpa{
			get{ return isPressButton; }
		}

		public void ResetButton()
		{
			if (m_Button != null) {
				m_Button.Reset ();
			}
		}

		public void SetTargetKunoichi( cKunoichi kunoichi )
		{
			m_Kunoichi = kunoichi;
		}

		// お風呂に入ってもエフェクトがないか
		public bool isNoEffect()
		{
			// Without a target kunoichi, the spa is never treated as no-effect.
			if (m_Kunoichi == null) {
				return false;
			}
			bool ret = false;
			// True only for a kunoichi whose Life equals LifeMax and who is not Tired.
			if (m_Kunoichi.Life == m_Kunoichi.LifeMax && m_Kunoichi.Tired == false) {
				ret = true;
			}
			return ret;
		}
	}
}
