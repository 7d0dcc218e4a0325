/*
 * Lets the player step one character through its rarity variants and rank levels and shows the
 * resulting stats. SetupSamurai fills an eight-slot array, indexed by rarity, with fresh copies
 * raised to their max rank. Update records which of the four buttons was tapped, and the owner
 * then calls CheckInputAndChangeSamurai, which moves the rank or rarity, redraws the display and
 * enables or disables the buttons. Awake must run before setup, because every stat change is
 * pushed to the rank component that Awake resolves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Home {
	// ユニット成長詳細カタログ情報
	public class cPrefabControllerHomeUIUnitGrowthDetailCatalogInfo : aPrefabController {
		public enum eInput {
			None = 0,
			RankUp,
			RankDown,
			RarityUp,
			RarityDown,
		};

		public eInput Input { get { return m_Input;} }

		// 武将
		private App.Common.cSamurai m_SamuraiOrigin = null;
		private App.Common.cSamurai m_SamuraiCurrent = null;
		/// <summary>
		/// One entry per rarity value, indexed by (int)Rare; an empty slot means there is no
		/// variant of that rarity.
		/// </summary>
		private App.Common.cSamurai[] m_SamuraiView = new App.Common.cSamurai[8];

		private cMbUICommonStatusRank m_mbRank = null;
		private cMbUICommonRarity m_mbRarity = null;

		private cMbUIControlButton m_BtnRankUp = null;
		private cMbUIControlButton m_BtnRankDown = null;
		private cMbUIControlButton m_BtnRarityUp = null;
		private cMbUIControlButton m_BtnRarityDown = null;
		private eInput m_Input = eInput.None;

		private int m_Rarity = 1;
		private int m_Rank = 0;
		/// <summary>
		/// Passed to setMax on every recalculation.
		/// </summary>
		private bool m_ParamUp = true;	// パラメータ回数を増やす処理

		// 構築
		public cPrefabControllerHomeUIUnitGrowthDetailCatalogInfo(aSceneController parentScene) : base(parentScene) {
		}

		public App.Common.cSamurai Current{
			get{
				// Falls back to the lowest filled slot when the current rarity has no variant. For
				// example, with slots 2 and 4 filled and m_Rarity 3, slot 2 is returned. The
				// result is null only when every slot is empty.
				var sam = m_SamuraiView[m_Rarity];
				if(sam != null){
					return sam;
				}

				for(var i = 0; i < m_SamuraiView.Length; ++i){
					if(m_SamuraiView[i] != null){
						return m_SamuraiView[i];
					}
				}
				
				return null;
			}
		}
		
		// 入力の可否を調べる
		public bool CheckInputAndChangeSamurai() {
			var oldRarity = m_Rarity;
			var oldRank = m_Rank;

			// Consumes the input captured by checkButton in the latest Update; None changes
			// nothing and returns false.
			switch(m_Input) {
				case eInput.RankUp: rankUp(); break;
				case eInput.RankDown: rankDown(); break;
				case eInput.RarityUp: rarityUp(); break;
				case eInput.RarityDown: rarityDown(); break;
			}

			// The display and button states are refreshed only on a real change, so taps at a
			// limit are ignored.
			if(m_Rarity != oldRarity || m_Rank != oldRank) {
				Apply();
				refreshButton();
				return true;
			}

			return false;
		}

		// 初期化完了待ち
		public override void Awake () {
			var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_mbRank = indexer.getComponent<cMbUICommonStatusRank>("mbRank");
			m_mbRarity = indexer.getComponent<cMbUICommonRarity>("mbRarity");

			m_BtnRankUp = indexer.getComponent<cMbUIControlButton>("BtnRankUp");
			m_BtnRankDown = indexer.getComponent<cMbUIControlButton>("BtnRankDown");
			m_BtnRarityUp = indexer.getComponent<cMbUIControlButton>("BtnRarityUp");
			m_BtnRarityDown = indexer.getComponent<cMbUIControlButton>("BtnRarityDown");

			ShowInit();
		}

		// Use this for initialization
		public override void Start () {
			InitializeEnd();
		}
	
		// Update is called once per frame
		public override void Update () {
			if(IsInitialize == false) return;

			if(IsPlaying == true) return;

			checkButton();
		}

		public void checkButton() {
			// Only one input is kept per frame, checked in the order rank up, rank down, rarity
			// up, rarity down; without a tap the input resets to None.
			if(m_BtnRankUp.SafeCheckTap())	m_Input = eInput.RankUp;
			else if(m_BtnRankDown.SafeCheckTap())	m_Input = eInput.RankDown;
			else if(m_BtnRarityUp.SafeCheckTap())	m_Input = eInput.RarityUp;
			else if(m_BtnRarityDown.SafeCheckTap())	m_Input = eInput.RarityDown;
			else m_Input = eInput.None;
		}

		private void rankUp() {
			var cur = Current;
			var cRank = cur.SamuraiPartsLevel;
			var rankMaxSize = cur.PrivateSamuraiPartsLevelMax;
			// Starts from the variant's own level rather than m_Rank, and stops at its
			// PrivateSamuraiPartsLevelMax.
			if(cRank >= rankMaxSize) return;

			m_Rank = cRank+1;
			calc(cur, m_Rank);
		}

		private void rankDown() {
			var cur = Current;
			var cRank = cur.SamuraiPartsLevel;
			if(cRank <= 0) return;

			m_Rank = cRank-1;
			calc(cur, m_Rank);
		}

		private void rarityUp() {
			// Moves to the nearest higher filled slot, skipping gaps, and resets that variant to
			// its max rank. With no higher slot, m_Rarity stays as it is and only m_Rank is
			// re-read.
			for(var i=m_Rarity+1; i<m_SamuraiView.Length; ++i) {
				var sam = m_SamuraiView[i];
				if(sam == null) continue;

				m_Rarity = i;
				calc(sam, sam.PrivateSamuraiPartsLevelMax);
				break;
			}
			m_Rank = Current.SamuraiPartsLevel;
		}

		private void rarityDown() {
			for(var i=m_Rarity-1; i>=0; --i) {
				var sam = m_SamuraiView[i];
				if(sam == null) continue;

				m_Rarity = i;
				calc(sam, sam.PrivateSamuraiPartsLevelMax);
				break;
			}
			m_Rank = Current.SamuraiPartsLevel;
		}


		public System.Collections.IEnumerator Create(App.Common.cSamurai sam) {
			cResourceManager resouceManager = ParentScene.ResourceManager;
			
			cAssetBundle assetBundle = null;
			
			assetBundle = resouceManager.Load("UI/Home/UIUnitGrowthDetailCatalogInfo", false);
			while(assetBundle.IsLoading == true){
				yield return null;
			}
			resouceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI_Over, string.Empty);
			assetBundle.Unload(false);
		}

		private void refreshButton() {
			var min = 0;
			var max = Current.PrivateSamuraiPartsLevelMax;

			// Starting from opposite ends leaves down at the lowest and up at the highest filled
			// rarity. For example, with slots 2, 3 and 5 filled, m_Rarity 3 enables both rarity
			// buttons, while m_Rarity 5 disables rarity up.
			var down = 8;
			var up = 0;
			for(var i = 0; i < m_SamuraiView.Length; ++i) {
				var sam = m_SamuraiView[i];
				if(sam == null) continue;

				if(up < i) up = i;
				if(down > i) down = i;
			}

			m_BtnRankUp.Mode = (m_Rank >= max) ? eBtnInputMode.Disable : eBtnInputMode.Enable;
			m_BtnRankDown.Mode = (m_Rank <= min) ? eBtnInputMode.Disable : eBtnInputMode.Enable;
			m_BtnRarityUp.Mode = (m_Rarity >= up) ? eBtnInputMode.Disable : eBtnInputMode.Enable;
			m_BtnRarityDown.Mode = (m_Rarity <= down) ? eBtnInputMode.Disable : eBtnInputMode.Enable;
		}

		public void SetupSamurai(App.Common.cSamurai samOrigin) {
			clearSamurai();

			// The initial rarity is the origin's, so Current shows that variant if one is found.
			m_Rarity = (int)samOrigin.Rare;
			m_SamuraiOrigin = samOrigin;

			var paramMgr = ParamManager;
			var orgSortNo = m_SamuraiOrigin.Data.SortNo;
			// Gathers every data entry that shares the origin's SortNo and has a positive
			// DeckCost; a later entry with the same rarity replaces an earlier one.
			for(var i = 1; i < App.Common.cSamuraiData.Count; ++i){
				var eSamurai = (App.Common.eSamurai)i;
				var data = paramMgr.getSamuraiData(eSamurai);
				if(data == null) continue;
				if(data.SortNo != orgSortNo) continue;
				if(data.DeckCost <= 0) continue;

				var rare = (int)data.Rare;
				m_SamuraiView[rare] = makeSamurai(data);
			}

			Apply();
			m_Rank = Current.SamuraiPartsLevel;

			refreshButton();
		}

		public void SetupSamurai(App.Common.cSamurai[] samurais) {
			clearSamurai();

			// Starts at 1 and ends at the highest rarity among the non-null entries, so the top
			// variant is shown first.
			m_Rarity = 1;
			foreach(var sam in samurais){
				if(sam == null) continue;

				var rare = (int)sam.Rare;
				m_SamuraiView[rare] = makeSamurai(sam.Data);
				
				if(m_Rarity < rare) m_Rarity = rare;
			}

			Apply();
			m_Rank = Current.SamuraiPartsLevel;

			refreshButton();
		}

		private void clearSamurai(){
			for(var i = 0; i < m_SamuraiView.Length; ++i){
				m_SamuraiView[i] = null;
			}
		}

		private App.Common.cSamurai makeSamurai(App.Common.cSamuraiData data){
			if(data == null){
				return null;
			}

			// Each view is a new instance built with 0u and raised to its rank max, so the stat
			// changes apply to this copy only.
			var samurai = new App.Common.cSamurai(data, 0u);
			var rankMax = samurai.PrivateSamuraiPartsLevelMax;
			calc(samurai, rankMax);

			return samurai;
		}

		#region パラメータ
		private void calc(App.Common.cSamurai sam, int rank) {
			sam.setMax(rank, m_ParamUp);
			m_mbRank.Apply(sam);
		}
		#endregion
		
		#region 反映
		public void Apply() {
			var cur = Current;
			m_mbRarity.SetRarity(cur.Rare, cur.getRareMax(), 0);
			m_mbRank.Apply(cur);
		}
		#endregion
	}
}
