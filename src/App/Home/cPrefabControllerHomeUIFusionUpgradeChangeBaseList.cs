/*
 * Runs the screen that lists samurai to choose as the upgrade base. Execute loads the list prefab
 * and builds thumbnails plus grid data for every samurai whose FeedType is None. It then polls
 * input each frame: the sort button, a held thumbnail (detail popup) or the detail base's menu
 * button are handled in place, and the loop ends when a thumbnail is tapped, the exit button is
 * pressed, or the menu yields a next scene. The virtual grid owns a fixed pool of thumbnail
 * controllers, while m_ThumbParam holds one parameter per listed samurai. Sorting reorders those
 * parameters, and the grid rebinds them. Afterwards the caller reads SelectSamurai and NextScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// cUIUpgradeChangeBaseList.prefab コントローラクラス
	/// </summary>
	public class cPrefabControllerHomeUIFusionUpgradeChangeBaseList : aPrefabController
	{
		/// <summary>
		/// Set only by executeGenericMenu. Execute uses it to leave the input loop and to choose a
		/// fade-out exit over a plain hide.
		/// </summary>
		private string m_NextScene;

        /// <summary>
        /// Pool of thumbnail controllers, sized to the smaller of the grid's item maximum and the
        /// number of listed samurai.
        /// </summary>
        private Common.cPrefabControllerCommonSamuraiThumb[] m_Thumb;

        private UICommon.cMbUICommonScrollViewController m_ScrollController;
        private UILabel m_Money;
        private cMbUIControlButton m_SortButton;

        private cSamuraiSortManager m_SortManager;
        private Common.cPrefabControllerCommonUISortDialog m_SortDialog;

        private cPrefabControllerHomeUIUnitGrowthDetailBase m_GrowthDetailBase;
        private UILabel m_Label_Sort;
        private UILabel m_Label_NumMax;
        private UILabel m_Label_NumNow;
        private cMbUIVirtualGrid m_VGrid;
        private Common.cSamurai m_SelectSamurai;

        /// <summary>
        /// One cSamuraiThumbGridItemParam per listed samurai. It can hold more entries than
        /// m_Thumb, is handed to the grid by SetParam and is sorted in place by applySort.
        /// </summary>
        private ArrayList m_ThumbParam = new ArrayList();
        private List<Common.cSamurai> m_Samurailist;
        private Common.cThumbAtlasManager m_ThumbManager;
        
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public cPrefabControllerHomeUIFusionUpgradeChangeBaseList( aSceneController parentScene ) : base( parentScene ) { }

        /// <summary>
        /// 遷移先シーンを取得します。
        /// </summary>
        public string NextScene { get { return m_NextScene; } }
        /// <summary>
        /// Null until a thumbnail is tapped during Execute. It is cleared at the start of each
        /// Execute.
        /// </summary>
        public Common.cSamurai SelectSamurai { get { return m_SelectSamurai; } }
        
        /// <summary>
        /// 作成を試みる処理です。
        /// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			// The bundle is unloaded once the prefab has been instantiated into this controller.
			cAssetBundle ab = rm.Load( "UI/Home/UIFusionUpgradeChangeBaseList", false );
			while ( ab.IsLoading == true ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, "" );
			ab.Unload( false );
		}

        /// <summary>
        /// 指定侍アイテムにデータを入れていきます。
        /// </summary>
        public IEnumerator CreateItem()
        {
            m_Samurailist = GameManager.ParamManager.Player.SamuraiList;

            m_ThumbParam.Clear();
            // Thumbnails from a previous call are removed and destroyed first, so repeated calls
            // do not pile up thumbnails in the grid.
            ClearCellItem();

            for (var i = 0; i < m_Samurailist.Count; i++)
            {
                var sam = m_Samurailist[i];

                //除外
                if (sam.Data.FeedType == Common.eSamuraiFeedType.None)
                {
                    // Only samurai whose FeedType is None are listed; every other samurai is left
                    // out of both the parameters and the counter.
                    m_ThumbParam.Add(new Common.cSamuraiThumbGridItemParam(sam));
                }
            }
            
            int thumbCreateNum = m_VGrid.GridItemMax;
            // For example, a grid maximum of 20 with 7 listed samurai creates 7 thumbnails. With
            // 50 listed it creates 20, and the grid still receives all 50 parameters through
            // SetParam.
            if (m_ThumbParam.Count < thumbCreateNum) thumbCreateNum = m_ThumbParam.Count;

            m_Thumb = new Common.cPrefabControllerCommonSamuraiThumb[thumbCreateNum];
            yield return cGameManager.StartCoroutine(
                Common.cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_Thumb, eLayer.UI, 0.9f, true)    //カメラで検出するのでtrue
                );

            m_ThumbManager = new Common.cThumbAtlasManager();
            // Thumbnails are registered with the atlas manager here. Its execute coroutine is
            // started in Execute, and its finish coroutine runs at the end of Execute.
            m_ThumbManager.add(m_Thumb, null);

            for (var i = 0; i < m_Thumb.Length; i++)
            {
                var thumb = m_Thumb[i];
                thumb.setNew(true, true);
                AddChildPrefabController(thumb);

                var item = Common.cMbUICommonSamuraiThumbGridItem.AddComponentToSamuraiThumb(thumb);
                m_VGrid.AddItem(item);
            }
         
            // Button modes are set on the parameters, not on the thumbnails, so every listed
            // samurai gets one whether or not it currently has a thumbnail.
            updateButtonMode();

            int bunbo = GameManager.ParamManager.Player.SamuraiSlotCount;
            int bunsi = m_ThumbParam.Count;
            // The counter switches to the over-limit format once the listed count reaches the slot
            // count; for example, 30 listed with 30 slots uses CommonNumeratorOver.
            if (bunsi >= bunbo)
            {
                m_Label_NumNow.text = string.Format(Text.Get("CommonNumeratorOver"), bunsi);
            }
            else
            {
                m_Label_NumNow.text = string.Format(Text.Get("CommonNumerator"), bunsi);
            }

            m_Label_NumMax.text = string.Format(Text.Get("CommonDenominator"), bunbo);
            m_Money.text = ParamManager.Player.Money.ToString();

            // The sort manager and dialog are created only on the first call. Later calls reuse
            // them, so the chosen sort order carries over.
            if (m_SortManager == null)
            {
                m_SortManager = new cSamuraiSortManager(Common.cSamuraiSortComparer.eSortScene.SamuraiList);

                m_SortDialog = new Common.cPrefabControllerCommonUISortDialog(ParentScene);
                yield return cGameManager.StartCoroutine(m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI_Over));
                while (m_SortDialog.IsInitialize == false) yield return null;
            }

            // Parameters are handed to the grid last, after all thumbnails have been added as grid
            // items.
            m_VGrid.SetParam(m_ThumbParam);
        }

        /// <summary>
        /// アイテム（マテリアル画像部分）を破棄します。
        /// </summary>
        private void ClearCellItem()
        {
            if (m_Thumb == null) return;

            for (var i = 0; i < m_Thumb.Length; i++)
            {
                var thumb = m_Thumb[i];
                if (thumb == null) continue;

                // Each thumbnail is taken out of the atlas manager before it can be destroyed.
                m_ThumbManager.remove(thumb);

                // Only thumbnails still parented to the grid are removed and destroyed; any others
                // are left as they are.
                if (CSTransform.GetParent(thumb.Object) == m_VGrid.gameObject)
                {
                    m_VGrid.RemoveItem(thumb.Object);
                    thumb.Destroy(true);
                }
            }
        }

        /// <summary>
        /// ボタンの状態を変更します。
        /// </summary>
        private void updateButtonMode()
        {
            for (var i = 0; i < m_ThumbParam.Count; i++)
            {
                var parm = (Common.cSamuraiThumbGridItemParam)m_ThumbParam[i];
                if (parm.Samurai == null) continue;

                bool isLimitOver = !(parm.Samurai.checkGrowthLimit());
                // Samurai that pass checkGrowthLimit get Press and Hold, so they can be tapped to
                // select them. The rest get Hold only, so they can still open the detail popup but
                // cannot be chosen.
                parm.ButtonMode = !isLimitOver ? eBtnInputMode.Press | eBtnInputMode.Hold : eBtnInputMode.Hold;
            }
        }

        /// <summary>
        /// ソートを適応します。
        /// </summary>
        public void applySort()
        {
            if (m_SortManager == null) return;
            
            m_Label_Sort.text = m_SortManager.SortText;
            // Every thumbnail is given the current sort type, in addition to the parameters being
            // reordered.
            for (var i = 0; i < m_Thumb.Length; i++)
            {
                m_Thumb[i].SortType = m_SortManager.SortType;
            }

            // Only the parameter list is reordered in place; RepositionItem's Refresh makes the
            // grid show the new order.
            m_ThumbParam.Sort(new Common.cSamuraiThumbGridItemParam.cComparer(m_SortManager));
        }

        /// <summary>
        /// サムライ一覧のカードを並べ直します。
        /// </summary>
        public void RepositionItem(bool resetScroll = false)
        {
			// The grid is cleared before sorting and refreshed after, so it rebuilds from the
			// reordered parameters. ForceUpdate then applies the result immediately.
			m_VGrid.Clear();
            applySort();
            m_VGrid.Refresh();

            m_VGrid.ForceUpdate();

            // Execute passes true on first display to reset the scroll view. After a sort change
            // the default false keeps the current scroll through UpdateScroll.
            if (resetScroll == true)
            {
                m_ScrollController.ResetScroll( true );
            }
            else
            {
                m_ScrollController.UpdateScroll();
            }
        }

        /// <summary>
        /// ソートをします。
        /// </summary>
        /// <returns></returns>
        public IEnumerator ChangeSort()
        {
            // The sort button is reset so the Release that opened the dialog is not seen again by
            // Execute's loop.
            m_SortButton.Reset();
            m_SortDialog.UpdateFocus(m_SortManager.SortType);
            m_SortDialog.Show(0.0f);
            // The dialog is polled once per frame until its close button is pressed. The type
            // selected in it is applied only after that.
            while (true)
            {
                yield return null;
                if (m_SortDialog.ClosePress) break;
            }

            m_SortManager.ChangeSort(m_SortDialog.SortSamuraiType);

            // The list is re-sorted and redrawn before the dialog is hidden.
            RepositionItem();

            m_SortDialog.Hide(0.0f);
        }
		
        /// <summary>
        /// サムライアイテムをタップしているかをチェックします。
        /// </summary>
        /// <returns></returns>
        public Common.cSamurai TapItem()
		{
            Common.cSamurai sam = null;
			for ( int a = 0; a < m_Thumb.Length; a++ )
			{
				Common.cPrefabControllerCommonSamuraiThumb item = m_Thumb[ a ];
                // The first pressed thumbnail in array order wins; null means nothing is pressed.
                if ( item.Press == true ) { sam = item.Samurai; break; }
			}
            return sam;
		}
		
        /// <summary>
        /// サムライアイテムをホールドしているかをチェックします。
        /// </summary>
        /// <returns></returns>
        public Common.cSamurai HoldItem()
		{
            Common.cSamurai sam = null;
			for ( int a = 0; a < m_Thumb.Length; a++ )
			{
				Common.cPrefabControllerCommonSamuraiThumb item = m_Thumb[ a ];
                if ( item.Hold == true ) { sam = item.Samurai; break; }
			}
            return sam;
		}
		
		/// <summary>
        /// 実行します。
        /// </summary>
		public IEnumerator Execute() 
		{
            // Cleared so a selection from an earlier run is not reported if this run ends by exit
            // or scene change.
            m_SelectSamurai = null;
            yield return cGameManager.StartCoroutine(Create());
			yield return cGameManager.StartCoroutine(CreateItem());
			while ( IsInitialize == false ) yield return null;

            // Not yielded on: the atlas manager runs alongside the input loop until finish is
            // awaited at the end.
            cGameManager.StartCoroutine(m_ThumbManager.execute());

			Show( 0.0f );
            RepositionItem(true);

            if ( GenericUI.IsNotCalledFadeIn == true ) GenericUI.FadeIn( 0.0f );
			while ( true )
			{
				// Only one branch runs per frame, in this order, so the sort button takes priority
				// over a tap, and a tap over a hold.
				if ( m_SortButton.State == eBtnState.Release )
				{
					yield return cGameManager.StartCoroutine( ChangeSort() );
				}
                else if ( TapItem() != null )
				{
                    m_SelectSamurai = TapItem();
					break;
				}
				else if ( HoldItem() != null )
				{
					// The popup coroutine is awaited, so input polling pauses until the popup
					// closes.
					yield return cGameManager.StartCoroutine( Common.cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp( HoldItem(), this.ParentScene, eLayer.UI_Over,true, false, false, false ) );
				}
				else if ( m_GrowthDetailBase != null &&
				          m_GrowthDetailBase.BtnExit == true )
				{
					break;
				}
                else if (m_GrowthDetailBase != null &&
                        m_GrowthDetailBase.BtnMenu == true)
                {
                    yield return cGameManager.StartCoroutine(executeGenericMenu());
                    //遷移が決まったらぬける
                    if(!string.IsNullOrEmpty(m_NextScene)) break;
                }

                yield return null;
			}
			
            // With a next scene, the screen fades out and waits for the fade, then hides without
            // waiting. Otherwise it hides and waits for the hide to finish playing.
            if ( !string.IsNullOrEmpty( m_NextScene ) )
			{
				GenericUI.FadeOut( 0.0f );
                while (GenericUI.IsFadePlaying == true ) yield return null;
				Hide( 0.0f );
			}
			else
			{
				Hide( 0.0f );
				while ( IsPlaying == true ) yield return null;
			}

            // The atlas manager is finished last, after the screen is no longer shown.
            yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}

        /// <summary>
        /// Awake です。
        /// </summary>
        public override void Awake()
        {
            m_childHideOff = true;

            // Every UI part is looked up by name through the indexer on the instantiated prefab,
            // so these names must match that prefab.
            cMbUIControlIndexer index = Object.GetComponent<cMbUIControlIndexer>();

            m_Label_Sort = index.getComponent<UILabel>("SortLabel");
            m_Label_NumMax = index.getComponent<UILabel>("NumMax");
            m_Label_NumNow = index.getComponent<UILabel>("NumNow");

            m_VGrid = index.getComponent<cMbUIVirtualGrid>("VGrid");
            m_ScrollController = index.getComponent<UICommon.cMbUICommonScrollViewController>("ScrollView");
            m_SortButton = index.getComponent<cMbUIControlButton>("Btn_Sort");
            m_Money = index.getComponent<UILabel>("Money");
            ShowInit();
        }

		/// <summary>
        /// Start です。
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// Update です。
        /// </summary>
        public override void Update()
        {
            if ( IsInitialize == false ) return;

            if ( IsPlaying == true ) return;
        }

        /// <summary>
        /// Must be called before Execute for the exit and menu buttons to be handled.
        /// </summary>
        public void SetDetailBase(cPrefabControllerHomeUIUnitGrowthDetailBase detailBase)
        {
            m_GrowthDetailBase = detailBase;
        }

        /// <summary>
        /// Opens the generic menu and polls it each frame. It ends with the scene name stored when
        /// the menu returns one, or with nothing stored when the menu closes first.
        /// </summary>
        IEnumerator executeGenericMenu()
        {
			GenericUI.ShowGenericMenu();
			while ( true )
			{
				string next = GenericUI.GetNextSceneName();
				if ( !string.IsNullOrEmpty( next ) ) { m_NextScene = next; break; }
				if ( !GenericUI.IsGenericMenuShow ) break;
				yield return null;
			}
        }
    }
}
