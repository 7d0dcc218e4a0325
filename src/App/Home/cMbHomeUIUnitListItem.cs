/*
 * One recycled cell of a virtual samurai grid. Awake hooks OnChangeParam, OnRefresh and OnClear
 * into the grid item, and the grid calls them with a list of cListItemParam and an index. SetParam
 * fills badges, button mode, stock counts and equipment icons at once, but only requests a
 * thumbnail reload through m_RqThumbUpdate. OnClear requests a release through m_RqThumbClear.
 * Update turns these requests into atlas release and load calls on the thumbnail controller,
 * waiting while it is suspended. SetSamuraiThumb must be called before any params are applied,
 * since SetParam does nothing without a thumbnail and a scene.
 */
namespace Samurai.App.Home {
	using System;
	using System.Collections;
	using UnityEngine;

	using Samurai.UI;

	using Samurai.App.Common;

	/// <summary>
	/// 侍一覧 アイテム.
	/// </summary>
	public class cMbHomeUIUnitListItem : aMb {
		/// <summary>
		/// Per-row data. SelectedNo and Max decide the button mode, SelectedNo also feeds the check
		/// marks, and Serial is copied to the thumbnail as an int.
		/// </summary>
		public class cListItemParam {
			public bool Selectable;
			public int SelectedNo;
			public UInt32 Serial;
			public cSamurai Samurai;
			public bool Max;
		}


		private const int AccessoryMax = 6;

		[SerializeField] private GameObject m_ThumbParent;
		[SerializeField] private UISprite[] m_AccessorySprite;
		[SerializeField] private GameObject m_GradeUpContainer;
		[SerializeField] private GameObject m_CompleteContainer;
		[SerializeField] private GameObject m_FeedTypeContainer;
		[SerializeField] private UISprite m_FeedTypeSprite;
		[SerializeField] private cMbUIVirtualGridItem m_GridItem;
		[SerializeField] private cMbUIControlButton m_Button;
		[SerializeField] private GameObject m_LoadingFilter;
		[SerializeField] private UISprite m_BadgeRankup;
		private UIFont m_MaterialValueFont;

		bool m_RqThumbUpdate = false;
		bool m_RqThumbClear = false;

		cSceneControllerHomeUnitGrowthDetail m_ParentScene;
		cPrefabControllerHomeUICellItem m_ThumbController;
		cSamurai m_Samurai;
		
		public cMbUIControlButton Button {
			get { return m_Button; }
		}

		public cMbUIVirtualGridItem GridItem {
			get { return m_GridItem; }
		}

		public int ParamIndex {
			get { return m_GridItem.ParamIndex; }
		}
		
		public bool IsSellMode { get; set;}

		public bool IsDisassemblyMode {get; set;}

		public cSceneControllerHomeUnitGrowthDetail ParentScene {
			get { return m_ParentScene; }
		}

		public cPrefabControllerHomeUICellItem Thumb {
			get { return m_ThumbController; }
		}

		public override void Awake() {
			this.initialize();
		}

		public void SetSamuraiThumb(cPrefabControllerHomeUICellItem thumb, cSceneControllerHomeUnitGrowthDetail scene) {
			m_ThumbController = thumb;
			// Re-parented with zeroed local position and unit scale, so the thumbnail sits at the
			// cell's anchor.
			CSTransform.SetParent(m_ThumbController.Object, m_ThumbParent, true);
			m_ThumbController.Object.transform.localPosition = Vector3.zero;
			m_ThumbController.Object.transform.localScale = Vector3.one;
			m_ParentScene = scene;
		}
		
		private void applyListItemParam()
		{
			m_ThumbController.setSamurai(m_Samurai, eSamuraiThumbType.Full);
			m_ThumbController.setNew(true, true);
		}

		private void SetParam(cListItemParam itemparam, bool thumbUpdate = true) {
			cSamurai samurai = itemparam.Samurai;

			if (m_ParentScene == null || m_ThumbController == null) {
				return;
			}

			// A different samurai always forces a thumbnail reload, even from OnRefresh, which
			// passes false.
			if (m_Samurai != samurai) {
				thumbUpdate = true;
			}

			m_Samurai = samurai;


			// With a reload, the thumbnail is set in Update after the atlas work; otherwise it is
			// updated here at once.
			if (thumbUpdate) {
				m_RqThumbUpdate = true;
			} else {
				this.applyListItemParam();
			}

			m_ThumbController.Serial = (int)itemparam.Serial;

			#region Mode
			if (itemparam.Selectable) {
				// Selectable rows with no selection, or with Max set, use Normal, and other
				// selected rows keep the release fixed. Unselectable rows ignore taps.
				this.Button.Mode = (itemparam.SelectedNo == 0 || itemparam.Max == true) ? eBtnInputMode.Normal : eBtnInputMode.NormalAndReleaseFixed;
			} else {
				this.Button.Mode = eBtnInputMode.TapDisable;
			}
			#endregion

			#region 昇格
			bool rankupEnable = false;
			if (!this.IsSellMode) {
				// The rank-up badge is always hidden in sell mode.
				rankupEnable = m_Samurai.Temporary.RankupEnable;
			}
			CSTransform.SetSafeActive(m_BadgeRankup.cachedGameObject, rankupEnable);
			#endregion

			#region 強化状況
			string feedTypeSpriteName = string.Empty;
			bool feedTypeContainerView = false;
			switch (m_Samurai.Data.FeedType) {
				case eFeedType.None: {
						feedTypeSpriteName = string.Empty;
                        // The spa mark shows only on non-selectable rows whose samurai is the one
                        // in the player's spa state.
                        if (itemparam.Selectable)
                        {
                            m_ThumbController.SetSpa(false);
                        }
                        else
                        {
                            cPlayer player = cGameManager.GetInstance().ParamManager.Player;
                            m_ThumbController.SetSpa(player.SpaState.Samurai == m_Samurai.UniqueId);
                        }
                    }
					break;
				case eFeedType.Progress: {
						feedTypeSpriteName = "sm_list_tx3";
						feedTypeContainerView = true;
					}
					break;

				default: {
						feedTypeSpriteName = "sm_list_tx2";
						feedTypeContainerView = true;
					}
					break;
			}
			CSTransform.SetSafeActive(m_FeedTypeContainer, feedTypeContainerView);
			m_FeedTypeSprite.spriteName = feedTypeSpriteName;

			#endregion

			#region サムライ本体を使用できるか
			m_ThumbController.setStock(samurai.HasMatrial, samurai.Count);
			// Without material stock, the selection count goes to the check mark. With stock, it
			// goes to the material counter and the check is cleared.
			if (!samurai.HasMatrial) {
				m_ThumbController.check(itemparam.SelectedNo);
				m_ThumbController.checkMaterial(false, 0);
			} else {
				m_ThumbController.check(0);
				m_ThumbController.checkMaterial((itemparam.SelectedNo > 0), itemparam.SelectedNo);
			}			
			#endregion

			#region Accessory
			// Stays true only if every slot has an item and each one is currently equipped. Any
			// empty, equippable, synthesizable or blocked slot clears it, and with no accessory
			// sprites it stays true.
			bool isEquipFlag = true;
			for (int i = 0; i < m_AccessorySprite.Length; i++) {
				UISprite sprite = m_AccessorySprite[i];

				eEquipItem equipItem = m_Samurai.getEquipItem(i, false);
				cItem equipIdentifyItem = null;
				if (equipItem == eEquipItem.NONE) {
					sprite.spriteName = string.Empty;
					isEquipFlag = false;
					continue;
				}

				if (m_Samurai.getEquipItem(i, true) != eEquipItem.NONE) {
					// 装着中
					sprite.spriteName = "ic_eq3";
				} else {
					if (cSynthUtil.canEquip(m_Samurai, i, ref equipIdentifyItem)) {
						// 装着可能.
						sprite.spriteName = "ic_eq2";
						isEquipFlag = false;
					} else if (cSynthUtil.canSynthEquip(m_Samurai, i)) {
						// 合成可能
						sprite.spriteName = "ic_eq1";
						isEquipFlag = false;						
					} else {
						// 装着不可能
						sprite.spriteName = "ic_eq0";
						isEquipFlag = false;
					}
				}
			}
			
			bool isEquipGradeUp = false;
			bool isEquipCompleteX = false; 
			
			// With all slots equipped, isEquipCompMax picks between the complete and grade-up
			// markers; otherwise both are hidden.
			if (isEquipFlag) {
				// 装備完成.
				isEquipCompleteX = m_Samurai.isEquipCompMax;
				isEquipGradeUp = !isEquipCompleteX;
			}
			
			CSTransform.SetSafeActive(m_GradeUpContainer, isEquipGradeUp);
			CSTransform.SetSafeActive(m_CompleteContainer, isEquipCompleteX);

			for (int i = 0; i < m_AccessorySprite.Length; i++) {
				UISprite sprite = m_AccessorySprite[i];
				// Icons are grayed out once every slot is equipped.
				sprite.color = !isEquipFlag ? Color.white : Color.gray;
			}
			#endregion
		}
		
		#region Virtual Grid Item delegate
		public void OnChangeParam(ArrayList array, int index) {
			// An index outside the list clears the cell instead of showing stale data.
			if (0 <= index && index < array.Count) {
				cListItemParam listItemParam = (cListItemParam)array[index];
				CSTransform.SetSafeActive(this.gameObject, true);
				this.SetParam(listItemParam);
			} else {
				this.OnClear();
			}
		}

		public void OnClear() {
			if (m_ThumbController != null) {
				// Cancels a pending reload so that Update releases first. A following SetParam can
				// set the reload flag again.
				m_RqThumbClear = true;
				m_RqThumbUpdate = false;
				this.m_ThumbController.hideFigure();
				CSTransform.SetSafeActive(m_LoadingFilter, true);

			}

			for (int i = 0; i < m_AccessorySprite.Length; i++) {
				UISprite sprite = m_AccessorySprite[i];
				sprite.spriteName = string.Empty;
			}

			// Unity stops calling Update while the object is inactive. The pending clear is
			// therefore processed only after OnChangeParam reactivates the cell.
			CSTransform.SetSafeActive(this.gameObject, false);
		}

		public void OnRefresh(ArrayList array, int index) {
			if (0 <= index && index < array.Count) {
				cListItemParam listItemParam = (cListItemParam)array[index];
				this.SetParam(listItemParam, false);
			} else {
				this.OnClear();
			}
		}
		#endregion

		private void initialize() {
			m_GridItem.OnChangeParam = OnChangeParam;
			m_GridItem.OnClear = OnClear;
			m_GridItem.OnRefresh = OnRefresh;
		}
		
		public void Update() {
			if (m_ThumbController != null) {
				bool bAtlasCheck = m_ThumbController.Atlas != null;
				bool bSuspendCheck = m_ThumbController.checkState(cPrefabControllerHomeUICellItem.eState.LoadSuspended) | m_ThumbController.checkState(cPrefabControllerHomeUICellItem.eState.ReleaseSuspended);
				bool bLoadingCheck = m_ThumbController.checkState(cPrefabControllerHomeUICellItem.eState.Loading);
				bool bLoadedCheck = m_ThumbController.checkState(cPrefabControllerHomeUICellItem.eState.Loaded | cPrefabControllerHomeUICellItem.eState.ForceRelease);

				// Nothing is done while loading or releasing is suspended, and requests stay
				// pending until it resumes.
				if (!bSuspendCheck) {
					// 状態に応じた処理
					if (m_RqThumbClear) {
						// On the clear path, the Loading state is dropped first. Then an existing
						// atlas is force-released, or, with no atlas, the thumbnail is applied and
						// loaded at once. The clear flag is reset either way.
						if (bLoadingCheck) {
							m_ThumbController.offState(cPrefabControllerHomeUICellItem.eState.Loading);
						}
						if (bAtlasCheck) {
							// With an atlas present, a pending reload is left for a later frame's
							// update branch.
							m_ThumbController.requestForceRelease();
						} else {
							if (m_RqThumbUpdate) {
								this.applyListItemParam();
								CSTransform.SetSafeActive(m_LoadingFilter, false);
								if (m_ThumbController.requestLoad()) {
									m_RqThumbUpdate = false;
								}
							}
						}
						m_RqThumbClear = false;
					} else if (m_RqThumbUpdate && !bLoadedCheck) {
						if (bAtlasCheck) {
							Debug.Log("err.");
						}

						this.applyListItemParam();
						CSTransform.SetSafeActive(m_LoadingFilter, false);
						// If requestLoad returns false, the flag stays set and the load is retried
						// next frame.
						if (m_ThumbController.requestLoad()) {
							m_RqThumbUpdate = false;
						}
					}
				}
			}
		}
	}
}
