/*
 * Shows the player's weapons in a virtual grid for the smith's base-selection phases and reports
 * which one is tapped or held. CreateItem filters the weapon list, wraps each weapon in a
 * parameter object, creates only as many thumbnails as the grid shows at once, marks each
 * parameter selectable for the phase, fills the count and money labels, creates the sort dialog
 * once and hands the parameters to the grid. Awake must have resolved the indexed objects first.
 * ChangeSort lets the user pick a sort type, and RepositionItem reorders the parameters and
 * redraws the grid.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;
using Samurai.App.Field;
using EQUIP_COMM_API = Samurai.App.Common.cWeaponThumbGridItemParam;

namespace Samurai.App.Home
{
    //--------------------------------------------------
    // 武器リストの表示を担当する
	//--------------------------------------------------
    public class cPrefabControllerHomeUIFacilitySmithBaseWeaponList : aPrefabController
    {
        /// <summary>
        /// Each value indexes both TBL and m_Obj; None holds place 0 and Max sizes the array, so a
        /// new entry needs its tag at the same position in TBL.
        /// </summary>
        private enum eObj
        {
            None = 0,

            BtnSort,
            BtnArrow,
            TxtSort,
            Draggable,
            ScrollView,
            Grid,
            Money,
            ItemCount,
            ItemCountMax,
            ListNothing,

            Max,
        };

        // サムネイルのスケール値
        private const float THUMB_SCALE = 0.9f;

        private cMbUIControlIndexer m_Indexer;

		// 入力を保持する
        private cMbUIControlButton  m_SortButton;
		private bool				m_PressSort;

        // 道具サムネ1個1個はItemThumb継承クラスです。
        private cThumbAtlasManager   m_ThumbManager = null;
		/// <summary>
		/// Pooled thumbnail controllers; at most the grid's GridItemMax exist, and the virtual grid
		/// reuses them across the entries in m_ThumbListParam.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_ThumbList = null;

        private List<cWeapon>       m_List = new List<cWeapon>();

        private cWeaponSortManager              m_SortManager;          // ソート管理
        private cPrefabControllerCommonUISortDialog       m_SortDialog;   // ソート選択ダイアログ

		// 可変長リスト
		private cMbUIVirtualGrid                    m_VGrid;            // 仮想グリッド
        /// <summary>
        /// One weapon parameter per listed weapon; this list is what the grid displays and what
        /// applySort reorders.
        /// </summary>
        private ArrayList                           m_ThumbListParam = new ArrayList();
		private cMbUICommonScrollViewController		m_ScrollController;

        private string[] TBL = 
        {
            null,

            "SortButton",
            "ArrowButton",
            "SortText",
			"Draggable",
            "ScrollView",
            "Grid",
            "Money",
            "ItemCount",
            "ItemCountMax",
            "ListNothing",
        };
        private GameObject[] m_Obj = new GameObject[(int)eObj.Max];

        private UILabel                             m_Label_Sort;

        private eHomeSmithPhase                     m_Phase;

        // コンストラクタ
        public cPrefabControllerHomeUIFacilitySmithBaseWeaponList(aSceneController parentScene)
            : base(parentScene)
        {
        }

		//--------------------------------------------------
		// プレハブ生成メソッド.
		//--------------------------------------------------
        public IEnumerator Create()
        {
            cResourceManager resourceManager = ParentScene.ResourceManager;

            cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIFacilitySmithBaseWeaponList", false);

            while (assetBundle.IsLoading == true)
            {
                yield return null;
            }

            resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI);

            assetBundle.Unload(false);

        }

        public IEnumerator CreateItem(eHomeSmithPhase phase)
        {
            // 一覧取得.
            m_List = GameManager.ParamManager.Player.WeaponList.Where(x => x.Data.CharacterType == global::Samurai.App.Common.eCharacterType.No002 && !x.Data.IsMaterial).ToList();

            m_ThumbListParam.Clear();
            // Thumbnails from an earlier call are removed before new ones are created.
            ClearCellItem();
            for (int j = 0; j < m_List.Count; j++)
            {
                cWeapon wp = m_List[j];
                m_ThumbListParam.Add(new EQUIP_COMM_API(wp));
            }
            // The grid recycles thumbnails, so only min(GridItemMax, weapon count) are made: 40
            // weapons with a GridItemMax of 20 gives 20 thumbnails serving all 40; no weapons
            // gives an empty array.
            int thumbCreateNum = m_VGrid.GridItemMax;
            if (m_ThumbListParam.Count < thumbCreateNum)
            {
                thumbCreateNum = m_ThumbListParam.Count;
            }
            // サムネイルをその数分作る必要があります。
            m_ThumbList = new cPrefabControllerCommonItemThumb[thumbCreateNum];
            // Fade-in is used only in high-spec mode on platforms other than Android.
            bool fadeInUsed = GameManager.HighSpecMode && Application.platform != RuntimePlatform.Android;
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ThumbList, eLayer.UI, THUMB_SCALE, 10, fadeInUsed));
            // とにかくサムネイルを一通り作ることができました.
            m_ThumbManager = new cThumbAtlasManager();
            m_ThumbManager.add(m_ThumbList, null);
            for (int i = 0; i < m_ThumbList.Length; i++)
            {
                cPrefabControllerCommonItemThumb thumb = m_ThumbList[i];
                thumb.setNew(true, true);
                AddChildPrefabController(thumb);

                // The weapon grid component lets the virtual grid drive each thumbnail from a
                // parameter.
                cMbUICommonWeaponThumbGridItem weaponThumb = cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb(thumb);
                m_VGrid.AddItem(weaponThumb);
            }

            // Phases other than the composite and evolution base phases keep this mode, under
            // which updateButtonMode enables every weapon.
            eSmithIconMode mode = eSmithIconMode.other;

            switch (phase)
            {
                case eHomeSmithPhase.CompositeBaseSelect:      // --> 強化種素材の取得
                case eHomeSmithPhase.CompositeBaseChange:      // --> 強化種素材の選択
                    mode = eSmithIconMode.StreBase;
                    break;
                case eHomeSmithPhase.EvolutionBaseSelect:      // --> 進化素材の取得画面へ移動
                case eHomeSmithPhase.EvolutionBaseChange:      // --> 進化素材の選択
                    mode = eSmithIconMode.EvolBase;
                    break;
            }

            updateButtonMode(mode);

            // The empty-list message shows only when no thumbnail was created, that is, no weapon
            // passed the filter.
            bool nothing = m_ThumbList.Length == 0;

            CSTransform.SetSafeActive(m_Indexer.getGameObject(TBL[(int)eObj.ListNothing]), nothing);

            // Listed count over slot count: 50 weapons with 50 slots uses the over format for the
            // numerator, 49 uses the normal one.
            int bunbo = GameManager.ParamManager.Player.WeaponSlotCount;
            int bunsi = m_List.Count;

            // カウントの部分.
            cUtility.searchIndexAndSetupComponent(m_Indexer, TBL[(int)eObj.ItemCount], (UILabel text) =>
            {
                if (bunsi >= bunbo)
                {
                    text.text = string.Format(Text.Get("CommonNumeratorOver"), bunsi);
                }
                else
                {
                    text.text = string.Format(Text.Get("CommonNumerator"), bunsi);
                }
            });

            cUtility.searchIndexAndSetupComponent(m_Indexer, TBL[(int)eObj.ItemCountMax], (UILabel text) =>
            {
                text.text = string.Format(Text.Get("CommonDenominator"), bunbo);
            });

            UpdateMoney();

            // Created on the first call only and reused later; the coroutine waits until the
            // dialog reports it is initialized.
            if (m_SortManager == null)
            {
                m_SortManager = new cWeaponSortManager(cWeaponSortComparer.eSortScene.WeaponList);
                m_SortDialog = new cPrefabControllerCommonUISortDialog(ParentScene);
                yield return cGameManager.StartCoroutine(m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI));

                while (!m_SortDialog.IsInitialize)
                {
                    yield return null;
                }
            }

            // Parameters reach the grid last, after their button modes are set.
            m_VGrid.SetParam(m_ThumbListParam);

        }

        public void UpdateMoney()
        {
            cUtility.searchIndexAndSetupComponent(m_Indexer, TBL[(int)eObj.Money], (UILabel text) =>
            {
                text.text = GameManager.ParamManager.Player.Money.ToString();
            });
        }

        /// <summary>
        /// Starts the manager's coroutine without waiting on it; CreateItem must have created the
        /// manager.
        /// </summary>
        public void StartThumbManager()
        {
            cGameManager.StartCoroutine(m_ThumbManager.execute());
        }

		//--------------------------------------------------
		// サムネ１つ１つの解放.
		// 取ったイメージ系の解放です。
		//--------------------------------------------------
        public IEnumerator FinishThumbManager()
        {
            yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
        }

        //-----------------------------------------------
        /// <summary> リストアイテム Destroy </summary>
        //-----------------------------------------------
        private void ClearCellItem()
        {
            // Does nothing before the first CreateItem. Every thumbnail leaves the thumbnail
            // manager, but only those still parented to the grid object are taken out of the grid
            // and destroyed.
            if (m_ThumbList == null) return;
            for (int i = 0; i < m_ThumbList.Length; i++)
            {
                cPrefabControllerCommonItemThumb item = m_ThumbList[i];
                if (item == null) continue;
                m_ThumbManager.remove(item);
                if (CSTransform.GetParent(item.Object) == m_Obj[(int)eObj.Grid])
                {
                    m_VGrid.RemoveItem(item.Object);
                    item.Destroy(true);
                }
            }
        }

        // ソートBOX
       //-----------------------------------------------
        /// <summary> 終了(子GameObject群のDestroy)</summary>
        //-----------------------------------------------
        public override void OnDestroy()
        {
            // ソートダイアログ Destroy
            DestroySortDialog();
        }
        //-----------------------------------------------
        /// <summary> ソートダイアログ Destroy</summary>
        //-----------------------------------------------
        private void DestroySortDialog()
        {
            // Returns early when CreateItem never created the dialog.
            if (m_SortDialog == null) return;
            m_SortDialog.Destroy(true);
        }

        // 並び替えが有った時に呼び出します。
        // またスクロールを最初に戻します。
        public void RepositionItem(bool resetScroll = false)
        {
            // 子を一回クリアする.
            m_VGrid.Clear();

            // ソートしたりする.
            applySort();

            // Clearing first and refreshing after the sort makes the grid rebuild from the
            // reordered parameters.
            m_VGrid.Refresh();
            m_VGrid.ForceUpdate();

            // true jumps back to the start of the list; false only updates the scroll view at its
            // current position.
            if (resetScroll)
            {
                m_ScrollController.ResetScroll(true);
            }
            else
            {
                m_ScrollController.UpdateScroll();
            }

        }

        // ソートを反映させる
        public void applySort()
        {
            // Before CreateItem has made the sort manager, the label and order stay unchanged.
            if (m_SortManager == null)
            {
                return;
            }

            m_Label_Sort.text = m_SortManager.SortText;
            // Each thumbnail gets the sort type, and the parameters are sorted with a comparer
            // built from the same manager.
            for (int i = 0; i < m_ThumbList.Length; i++)
            {
                m_ThumbList[i].SortType = m_SortManager.SortType;
            }

            m_ThumbListParam.Sort(new EQUIP_COMM_API.cComparer(m_SortManager));
        }

        //---------------------------------------------------
        /// <summary> ソートボタン押下判定 </summary>
        //---------------------------------------------------
        public bool PressSort
        {
            get { return m_PressSort; }
        }

		private void updateButtonMode(eSmithIconMode mode)
		{
			// StreBase disables broken or material weapons, StreMaterial disables equipped or
			// favorite ones, EvolBase disables broken ones and those whose ProgressWeapon is None;
			// any other mode enables all.
			for (int i = 0; i < m_ThumbListParam.Count; ++i)
			{
                EQUIP_COMM_API param = ((EQUIP_COMM_API)m_ThumbListParam[i]);
				bool isSelectable = true;

				switch(mode)
				{
					case eSmithIconMode.StreBase:
						if (param.Weapon.Break || param.Weapon.Data.IsMaterial)
						{
							isSelectable = false;
						}
						break;
					case eSmithIconMode.StreMaterial:
						if (param.Weapon.Equip || param.Weapon.Favo)
						{
							isSelectable = false;
						}
						break;
					case eSmithIconMode.EvolBase:
						if (param.Weapon.Data.ProgressWeapon == eWeapon.None || param.Weapon.Break)
						{
							isSelectable = false;
						}
						break;
				}

				if (isSelectable)
				{
                    param.ButtonMode = eBtnInputMode.Enable;
				}
				else
				{
                    param.ButtonMode = eBtnInputMode.TapDisable;
				}
			}
		}

        /// <summary>
        /// Returns the weapon of the first thumbnail reporting Press, or null when none does;
        /// m_ThumbList must exist.
        /// </summary>
        public cWeapon TapItem()
        {
            cWeapon result = null;

			for(int i=0;i<m_ThumbList.Length;++i)
			{
                cPrefabControllerCommonItemThumb item = m_ThumbList[i];

                if (item.Press)
                {
                    result = item.Weapon;
                    break;
                }
			}

			return result;
        }

        /// <summary>
        /// Like TapItem but for a hold; the found thumbnail's hold is reset so the same hold is
        /// reported once.
        /// </summary>
        public cWeapon HoldItem()
        {
            cWeapon result = null;

            for (int i = 0; i < m_ThumbList.Length; ++i)
            {
                cPrefabControllerCommonItemThumb item = m_ThumbList[i];

                if (item.Hold)
                {
                    item.ResetHold();
                    result = item.Weapon;
                    break;
                }
            }

            return result;
        }

        // リストアイテムが生成されているかどうか
        public bool isCreatedListItem()
        {
            // True once CreateItem has allocated the array, even when it is empty.
            return m_ThumbList != null;
        }

		//--------------------------------------------------
		// 生成.
		//--------------------------------------------------
        public override void Awake()
        {
            //--------------------------------------------------
            // 子非活性にさせないフラグオン.
            //--------------------------------------------------
            m_childHideOff = true;
            
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            // Index 0 is None and has no tag, so the loop starts at 1.
            for (int i = 1; i < (int)eObj.Max; i++)
            {
                m_Obj[i] = m_Indexer.getGameObject(TBL[i]);
            }

            // このクラスがアタッチしているゲームオブジェクトにあるコンポーネントの参照を取得.
            m_SortButton= m_Obj[(int)eObj.BtnSort].GetComponent<cMbUIControlButton>();
            m_VGrid       = m_Obj[(int)eObj.Grid].GetComponent<cMbUIVirtualGrid>();
            m_ScrollController = m_Obj[(int)eObj.ScrollView].GetComponent<cMbUICommonScrollViewController>();

            m_Label_Sort = m_Obj[(int)eObj.TxtSort].GetComponent<UILabel>();

            
            ShowInit();
        }

		//--------------------------------------------------
		// 初期化.
		//--------------------------------------------------
        public override void Start()
        {
            InitializeEnd();
        }

		//--------------------------------------------------
		// 毎フレーム更新
		//--------------------------------------------------
        public override void Update()
        {
            // イニシャライズ待ち.
            if (!IsInitialize)
                return;

            // プレイ中.
            if (IsPlaying)
                return;

			// Latched: a Release sets the flag, which stays set across frames until the button
			// state returns to None or ChangeSort clears it.
			m_PressSort |= m_SortButton.State == eBtnState.Release;
			m_PressSort &= m_SortButton.State != eBtnState.None;
        }

		//--------------------------------------------------
		// ソートボタンを押した時の処理.
		//--------------------------------------------------
        public IEnumerator ChangeSort()
        {
            // 多重が呼ばれないように
            m_SortButton.Reset();
            // Clearing the latched flag stops the same press from opening the dialog again.
            m_PressSort = false;

            // The dialog opens focused on the current sort type and the loop waits until it
            // reports ClosePress.
            m_SortDialog.UpdateFocus(m_SortManager.SortType);
            m_SortDialog.Show(0f);
            while (true)
            {
                yield return null;
                if (m_SortDialog.ClosePress)
                {
                    break;
                }
            }

            // Only the manager's sort type changes here; the list is reordered when applySort or
            // RepositionItem runs afterwards.
            m_SortManager.ChangeSort(m_SortDialog.SortWeaponType);

            m_SortDialog.Hide(0f);
        }


    }
}
