/*
 * Shows a confirmation dialog listing the samurai to be consumed as upgrade material and records
 * whether the player agreed. Execute runs Create, which builds one cell item per FeedData entry,
 * loads their atlases, and instantiates the dialog prefab. Create then moves the items into the
 * dialog's grid and raises an apply request, and Update writes the info text once the dialog is
 * initialized and idle. Execute shows the dialog, waits until Yes, No or back is pressed, hides it
 * and releases the atlases. Result becomes true only through Yes.
 */
using System.Collections;

namespace Samurai.App.Home
{
    using UnityEngine;
    using Samurai.UI;

    /// <summary>
    /// UIFusionUpgradeConfirmDlg のコントロールクラスです。
    /// </summary>
    public class cPrefabControllerHomeUIFusionUpgradeConfirmDlg : aPrefabController
    {
        /// <summary>侍サムネのスケール</summary>
        private const float THUMBSCALE = 0.75f;

        /// <summary>演算ベース</summary>
        private cFusionUpgradeCalc m_UpgradeCalc;
        /// <summary>インデックサ</summary>
        private cMbUIControlIndexer m_Indexer;

        /// <summary>アイテム配置用グリッド</summary>
        private UIGrid m_Grid;

        /// <summary>説明UIラベル</summary>
        private UILabel m_Info;

        /// <summary>操作ボタン</summary>
        private cMbUIControlButton m_BtnYes, m_BtnNo;

        /// <summary>素材表示アイテム</summary>
        private cPrefabControllerHomeUICellItem[] m_Items;

        /// <summary>適用要求フラグ</summary>
        private bool m_rqApply;

        /// <summary>operation result</summary>
        private bool m_Result;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public cPrefabControllerHomeUIFusionUpgradeConfirmDlg( aSceneController parentScene, cFusionUpgradeCalc calc ) : base( parentScene )
        {
            m_UpgradeCalc = calc;
        }

        /// <summary>
        /// Awake です。
        /// </summary>
        public override void Awake()
        {
            m_childHideOff = true;

            ShowInit();
        }

        /// <summary>
        /// インデックサを初期化します。
        /// </summary>
        private void initIndex()
        {
            // Called from Create only after the dialog prefab has been instantiated, because the
            // indexer lives on that object.
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Grid = m_Indexer.getComponent<UIGrid>("Grid");
            m_Info = m_Indexer.getComponent<UILabel>("Info");
            m_BtnNo = m_Indexer.getComponent<cMbUIControlButton>("BtnNo");
            m_BtnYes = m_Indexer.getComponent<cMbUIControlButton>("BtnYes");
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

            if ( m_rqApply == true )
            {
                this.apply();
            }
        }

        /// <summary>
        /// リソースを作成します。
        /// </summary>
        public IEnumerator Create() 
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = null;

            // カードアイテムを準備します。

            int matcount = m_UpgradeCalc.FeedData.Count;
            // One item per feed entry. With no entries the array is empty and the dialog lists
            // nothing.
            m_Items = new cPrefabControllerHomeUICellItem[ matcount ];
            yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICellItem.createCellItemArray( this.ParentScene, m_Items, eLayer.UI_Over, THUMBSCALE ) );
            
            System.Collections.ArrayList coroutineList = new System.Collections.ArrayList();
            for ( int i = 0; i < matcount; ++i )
            {
                cPrefabControllerHomeUICellItem item = m_Items[i];
                Common.cSamurai sam = m_UpgradeCalc.FeedData[i];
                item.setSamurai( sam, Common.eSamuraiThumbType.Full );
                // Items are display-only; input is disabled on them.
                item.setButtonMode( eBtnInputMode.NoInput );

                // Atlas loads are only pooled here; the loop below drives them together until
                // cCoroutine.Run returns false.
                cCoroutine.Pool( item.loadAtlas(), coroutineList, false );
            }
            // 安全のためループを分けて、非同期読み込みするようにしている。
            while ( cCoroutine.Run( coroutineList, 50 ) ) { yield return null; }


            // ダイアログを読み込む

            ab = rm.Load( "UI/Home/UIFusionUpgradeConfirmDlg", false );
            while ( ab.IsLoading == true ) yield return null;
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, "" );
            ab.Unload( false );

            // ダイアログにアイテムを配置してリスト化

            initIndex();
            for ( int i = 0; i < matcount; ++i )
            {
                cPrefabControllerHomeUICellItem itm = m_Items[i];
                // The items were instantiated before the dialog existed, so they are moved into
                // its grid and registered as child controllers here.
                m_Grid.AddChild( itm.Object.transform );
                this.AddChildPrefabController( itm );
            }

            // The info text is written later by Update, once the dialog has finished initializing.
            m_rqApply = true;
        }

        /// <summary>
        /// アトラスを解放します。
        /// </summary>
        private System.Collections.IEnumerator ReleaseAtlas() 
        {
            System.Collections.ArrayList coroutineList = new System.Collections.ArrayList();
            foreach ( cPrefabControllerHomeUICellItem itm in m_Items )
            {
                cCoroutine.Pool( itm.releaseAtlas(), coroutineList, false );
            }

            while ( cCoroutine.Run( coroutineList, 50 ) ) { yield return null; }
        }

        /// <summary>
        /// 内容を適用します。
        /// </summary>
        private void apply()
        {
            string msg = null;
            // The warning text is used when checkRare finds a Gold or higher material; otherwise
            // the plain confirmation is shown.
            if ( this.checkRare() == true )
            {
                msg = string.Format( Text.Get("HomeSynthConfirm02"), 3 );   // 注意文
            }
            else
            {
                msg = Text.Get( "HomeSynthConfirm01" );
            }

            // If the label was not found, the request stays raised and apply runs again on each
            // idle Update.
            if ( m_Info != null ) 
            {
                m_Info.text = msg;
                m_rqApply = false;
            }
        }

        /// <summary>
        /// 追加したアイテムをリポジションします。
        /// </summary>
        private void repositionItems()
        {
            m_Grid.Reposition();
        }

        /// <summary>
        /// 実行処理です。
        /// </summary>
        public IEnumerator Execute() 
        {
            yield return cGameManager.StartCoroutine( Create() );
            while ( this.IsInitialize == false ) yield return null;

            Show( 0.0f );
            // The grid is repositioned after Show so the added items are laid out.
            this.repositionItems();
            this.ParentScene.GenericUI.FadeIn( 0.0f );
            while ( this.checkButton() == true ) yield return null;
            Hide( 0.0f );
            while ( IsPlaying == true ) yield return null;

            yield return cGameManager.StartCoroutine( ReleaseAtlas() );
        }

        /// <summary>
        /// operation result
        /// </summary>
        public bool Result { get { return m_Result; } }

        /// <summary>
        /// チェックフェーズで行うボタン処理です。
        /// </summary>
        private bool checkButton()
        {
            // Missing buttons keep the wait going, because checkButton returns true.
            if ( m_BtnNo == null ) return true;
            if ( m_BtnYes == null ) return true;

            bool ret = false;
            // No and back are checked before Yes, so if both are released in the same frame, the
            // dialog closes with Result unchanged.
            if ( m_BtnNo.State == eBtnState.Release || this.BackButton == true )
            {
                return ret;
            }
            else if ( m_BtnYes.State == eBtnState.Release )
            {
                m_Result = true;
                return ret;
            }
            return true;
        }

        /// <summary>
        /// レア素材チェッククを行います。
        /// </summary>
        private bool checkRare()
        {
            bool ret = false;
            foreach ( cPrefabControllerHomeUICellItem item in m_Items )
            {
                if ( item.Samurai == null ) continue;
                // Every item is checked, and any one at Gold rarity or above makes the result
                // true; items without a samurai are skipped.
                if ( (int)item.Samurai.Rare >= (int)Common.eRare.Gold )
                {
                    ret = true;
                }
            }
            return ret;
        }
    }
}
