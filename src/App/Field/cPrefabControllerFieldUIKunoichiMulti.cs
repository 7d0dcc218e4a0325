/*
 * Builds and runs a field panel that shows the player's kunoichi stats, the deck leader's skill,
 * deck thumbnails and a grid of multiplayer command icons, with a pop-up command detail. The
 * constructor sizes the arrays. create then loads assets and child controllers and instantiates
 * the prefab. Awake looks up widgets by name and fills the icons from the deck, so it relies on
 * create having built the icons and thumbnails first. execute shows the panel and polls until it
 * closes. Update only records which icon was pressed and whether cancel was pressed, and execute's
 * loop reads those flags on its next frame.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Field{
public class cPrefabControllerFieldUIKunoichiMulti : aPrefabController{
    // コマンドアイコンの総数.
    private int CommandMax{ get{ return cKunoichiData.MultiplayCommandMax + DeckSamuraiMax; } }
    /// <summary>
    /// Number of deck slots Awake builds command icons for, and the number of ComGrid objects; icon
    /// i is parented to grid i % FIELD_SKILL_MAX.
    /// </summary>
    private const int FIELD_SKILL_MAX = 6;

    // 必要なメンバは参照を保持しておく.
    private cKunoichi              m_Kunoichi;
    private cKunoichiParam         m_KunoichiParam;
    private cStatusAilment         m_StatusAilment;
    /// <summary>
    /// One entry per command icon, with the same index as m_UICommandIcon. Awake stores which
    /// samurai and command slot the icon stands for, and execute passes them to the command detail
    /// on a press. Awake sets Samurai only for icons whose action is not None.
    /// </summary>
    private sCommand[]             m_Command;
    
    private GameObject[]                                   m_SamuraiRoot;
    /// <summary>
    /// Created by create through createArray and bound to the Samurai&lt;n&gt; roots in Awake.
    /// </summary>
    private cPrefabControllerCommonSamuraiThumb[]          m_SamuraiThumb;
    
    /// <summary>
    /// Parent grid whose cellWidth gives the horizontal step used to place the command detail.
    /// </summary>
    private UIGrid         m_Commands;
    /// <summary>
    /// One grid per deck slot, found as ComGrid1, ComGrid2 and so on in Awake; create parents the
    /// icons into these.
    /// </summary>
    private UIGrid[]       m_CommandGrid;
    /// <summary>
    /// Created in create before the prefab is instantiated, because Awake calls SetCommandData on
    /// these icons.
    /// </summary>
    private cPrefabControllerCommonUICommandSkillButton[]  m_UICommandIcon;
    
    private UILabel            m_LeaderSkillName;
    private UILabel            m_LeaderSkillText;

    private cMbUIControlButton       m_Button;
    private cPrefabControllerFieldUIKunoichiDetail         m_Detail;
    private cPrefabControllerFieldUICommandDetail          m_CommandDetail;
    private cPrefabControllerBattleUIOrderItem             m_KunoichiItem;

    // 押された時のイベント処理用のフラグ.
    private int        m_CommandIndex;
    private int        m_SkillIndex;
    /// <summary>
    /// Set by Update from the back button or from either detail's cancel; execute treats it the
    /// same as the back button.
    /// </summary>
    private bool       m_Cancel;
    /// <summary>
    /// Set by requestClose and cleared at both the start and the end of execute.
    /// </summary>
    private bool       m_CloaseRequest;

    public struct sCommand
    {
        /// <summary>
        /// Level caption under the icon, found as Com&lt;n&gt;/Level in Awake.
        /// </summary>
        public UILabel Level;
        public cSamurai Samurai;
        public int      CommandIndex;
    };

    /// <summary>
    /// Only allocates arrays. The icons and thumbnails are created later in create, and the widgets
    /// are looked up in Awake.
    /// </summary>
    public cPrefabControllerFieldUIKunoichiMulti( aSceneController parentScene ) : base( parentScene ){

        // Read once here, so execute shows the kunoichi object the deck held when this controller
        // was constructed.
        m_Kunoichi = GameManager.ParamManager.Player.Deck.Kunoichi;

        // 各領域を生成して、参照を持っておく.
        m_Command = new sCommand[ CommandMax ];
        m_CommandGrid = new UIGrid[FIELD_SKILL_MAX]; 
        m_SamuraiRoot = new GameObject[DeckSamuraiMax];
        m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[DeckSamuraiMax];

    }

    /// <summary>
    /// Read from ParamManager on every access. It sizes the thumbnail arrays, the Samurai&lt;n&gt;
    /// root lookups and the column count for placing the command detail.
    /// </summary>
    private int DeckSamuraiMax{ get{ return GameManager.ParamManager.DeckSamuraiMax; } }

    /// <summary>
    /// Depth of the UIPanel on the instantiated prefab, so it is only usable after create has
    /// instantiated it.
    /// </summary>
    public int depth{ get{ return this.Object.GetComponent<UIPanel>().depth; } }
    
    /// <summary>
    /// Icon, thumbnail and detail-dialog creation are pooled in corList and run together, at most
    /// 50 at a time. The prefab is instantiated only after all of them finish, since Awake uses the
    /// created icons and thumbnails.
    /// </summary>
    public IEnumerator create(){

        var rm = this.ParentScene.ResourceManager;
        
        // Command skill button assets are preloaded before the icons are created, and released
        // once the prefab is built.
        var commandPreloader = new cCommandSkillButtonPreloader( cCommandSkillButtonPreloader.eMode.All );
        commandPreloader.StartLoad( rm );
        while( commandPreloader.IsLoading ){ yield return null; }

        var corList = new System.Collections.ArrayList();

        m_UICommandIcon = new cPrefabControllerCommonUICommandSkillButton[CommandMax];
        cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( this.ParentScene, m_UICommandIcon, true, 0.56f, eLayer.UI ), corList, false );
        cCoroutine.Pool( cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_SamuraiThumb, eLayer.UI_Over, 1f, true ), corList, false );

        // This directory supplies the prefabs for both detail dialogs and for this panel; it is
        // unloaded right after the panel is instantiated.
        var ab = rm.LoadDirectory("UI/Field", false, false);
        while (ab.IsLoading) { yield return null; }

        ab.LoadAssetAsync(
            "UIKunoichiDetail",
            "UICommandDetail",
            "UIKunoichiMulti"
        );
        while (ab.IsLoadingAssets) { yield return null; }

        // 各領域を生成して、参照を持っておく.
        m_Detail = new cPrefabControllerFieldUIKunoichiDetail( ParentScene );

        cCoroutine.Pool( m_Detail.create(), corList, false );
        
        m_CommandDetail = new cPrefabControllerFieldUICommandDetail(this.ParentScene);
        cCoroutine.Pool(m_CommandDetail.create(eLayer.UI), corList, false);

        // 同時に走らせるのが大量になりそうなので、Coroutineだけパラメータで走らせる個数を指定できるようにした.
        while (cCoroutine.Run(corList, 50))
            yield return null;
        
        // プレハブにアタッチされているスクリプトを登録 / 削除する場合はここを呼び出す.
        rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIKunoichiMulti" ), this, eLayer.UI, string.Empty );
        ab.Unload(false);
        
        commandPreloader.Release();
            
        {
            // Icon i goes under grid i % FIELD_SKILL_MAX, so a slot's normal, custom and special
            // icons (i, i + 6, i + 12) share one grid; for example, icon 13 goes to grid 1.
            // m_CommandGrid is filled in Awake, so this loop must come after instantiation.
            int i = 0;
            while( i < this.m_UICommandIcon.Length ){
                var icon = this.m_UICommandIcon[ i ];
                var command = this.m_CommandGrid[ i % this.m_CommandGrid.Length ];
                
                this.AddChildPrefabController( icon );
                icon.Object.transform.parent = command.transform;
                
                i++;
            }
        }
        
        // detailだけは別領域なので、個別に調整.
        this.m_Detail.setRootObject( this.Object, false );
        this.m_CommandDetail.setRootObject(this.Object, false);
    }

    /// <summary>
    /// Binds each of the first six deck slots to its thumbnail and loads atlases for occupied slots
    /// together, at most 50 at a time. Only then does it show occupied slots and hide empty ones.
    /// The thumbnails are set to take no input.
    /// </summary>
    private IEnumerator loadSamuraiThumb(){
        var pm = ParamManager;
        var colList = new System.Collections.ArrayList();
        for( int index = 0; index < 6; index++ ){
            var samurai = pm.Player.Deck.getSamurai( index );
            if( samurai != null ){
                m_SamuraiThumb[ index ].setSamurai( samurai );
                cCoroutine.Pool( m_SamuraiThumb[ index ].loadAtlas(), colList, false );
            } else {
                m_SamuraiThumb[ index ].setSamurai( null );
            }
            m_SamuraiThumb[ index ].setButtonMode( eBtnInputMode.NoInput );
        }
        while( cCoroutine.Run(colList, 50) ){ yield return null; }
        // サムネイル表示を開始.
        for( int index = 0; index < 6; index++ ){
            var samurai = pm.Player.Deck.getSamurai( index );
            if( samurai != null ){
                m_SamuraiThumb[ index ].Show( 0.0f );
            } else {
                m_SamuraiThumb[ index ].Hide( 0.0f );
            }
        }
    }

    /// <summary>
    /// Hides every created thumbnail, releases its atlas, and waits until all of the releases
    /// finish.
    /// </summary>
    private IEnumerator releaseSamuraiThumb(){
        var colList = new System.Collections.ArrayList();
        for( int index = 0; index < m_SamuraiThumb.Length; index++ ){
            if( m_SamuraiThumb[ index ] != null ){
                m_SamuraiThumb[ index ].Hide( 0.0f );
                cCoroutine.Pool( m_SamuraiThumb[ index ].releaseAtlas(), colList, false );
            }
        }
        while( cCoroutine.Run(colList, 50) ){ yield return null; }
    }

    //
    // フィールドに表示するくの一UI＆詳細ダイアログ操作制御.
    //
    public IEnumerator execute( aFieldController FieldController = null, cPrefabControllerBattleUIOrderItem KunoichiItem = null  ){
        // Clearing this flag first stops a request left from an earlier run from closing the panel
        // at once. The flag is not cleared when a layer closes, so requestClose closes one open
        // dialog per frame until the loop exits.
        this.m_CloaseRequest    = false;
        m_KunoichiItem = KunoichiItem;

        // くのいちステータス表示の更新.
        var player = cGameManager.GetInstance().ParamManager.Player;
        var battleMain = this.ParentScene as cSceneControllerBattleMain;
        // Outside cSceneControllerBattleMain, calcPlayerStatus receives null instead of the
        // multiplayer battle status.
        var BattleStatus = ( battleMain == null ) ? null : battleMain.getBattleStatusMyselfMulti();
        player.calcPlayerStatus( BattleStatus );

        // くのいちステータス.
        m_KunoichiParam.Name.text = m_Kunoichi.Name;
        
        // 属性アイコンのスプライトも付け替え.
        var element = Utility.getElementIconName( m_Kunoichi.Element );
        m_KunoichiParam.Element.spriteName = element;

        // パラメータ類.
        m_KunoichiParam.Hp.text = player.HP.ToString();

        m_KunoichiParam.Atk.text = player.Atk.ToString();
        m_KunoichiParam.Def.text = player.Def.ToString();
        m_KunoichiParam.Matk.text = player.MAtk.ToString();
        m_KunoichiParam.Mdef.text = player.MDef.ToString();
        m_KunoichiParam.Agi.text = player.Agi.ToString();
        m_KunoichiParam.Luck.text = player.Luck.ToString();

        m_KunoichiParam.Faith.text = player.Faith.ToString();
        m_KunoichiParam.Care.text = player.Care.ToString();

        m_KunoichiParam.AtkCrt.text = player.Sp_Atk_Disp.ToString();
        m_KunoichiParam.DefCrt.text = player.Sp_Def_Disp.ToString();
        m_KunoichiParam.MatkCrt.text = player.Sp_MAtk_Disp.ToString();
        m_KunoichiParam.MdefCrt.text = player.Sp_MDef_Disp.ToString();

        m_KunoichiParam.Pow.text = player.Potential.ToString();
        
        {
            // リーダースキルの説明文
            SetLeaderSkill(this.ParamManager.Player.Deck);
        }
        
        // Index of the command whose detail is open, or -1. Pressing the same icon again closes
        // the detail.
        int currentcommand = -1;

        {
            // Each time the panel opens, this hides every status-ailment icon from Anti_Physical
            // up to Max, which is the same range cStatusAilment filled.
            var id = eBattleStatusIcon.Anti_Physical;
            while (id < eBattleStatusIcon.Max)
            {
                if (m_StatusAilment.StatusIcon[(int)id].activeSelf)
                {
                    CSTransform.SetSafeActive(m_StatusAilment.StatusIcon[(int)id], false);        
                }

                id++;
            }
        }
            
        // UIの描画開始.
        this.Show( 0.0f );

        // 1フレーム待たないと、detailの方で、ParentScene.LoadAtlasなどの処理を呼んだ時に、
        // PrefabControllerのImplementがなくて落ちるので.
        yield return null;

        {
            var icons = this.m_UICommandIcon;
            var iLenCache = icons.Length;
            for( var i = 0; i < iLenCache; ++i ){
                var icon = icons[ i ];
                icon.Show( 0.0f );
            }
        }

        // 仲間画像一覧の描画開始.
        yield return cGameManager.StartCoroutine( this.loadSamuraiThumb() );
        
        // Cached once for the loop. The command detail's x offset is its column times this width.
        var CommandCellWidth = m_Commands.cellWidth;
        
        while(true){

            yield return null;
            
            // An encounter leaves the loop directly and skips the layered closing below.
            if(FieldController != null && FieldController.checkEncount())
                break;
            
            // && binds tighter than ||, so a KunoichiItem press counts only when an item was
            // passed in. The kunoichi detail is closed first, then the command detail, and the
            // panel closes only when neither is open.
            if( this.m_Cancel || this.BackButton || m_CloaseRequest  || m_KunoichiItem != null && m_KunoichiItem.Press ){
                // 否定を出力, おそらく「もどる」を押した.

                // 詳細表示中ならば、閉じる.
                if (m_Detail.IsShow)
                {
                    m_Detail.Hide(0.0f);
                }
                else if (m_CommandDetail.IsShow)
                {
                    m_CommandDetail.Hide(0.0f);
                    // Forgets the open command, so the next press on that icon opens it again
                    // instead of toggling it shut.
                    currentcommand = -1;
                }
                else
                {
                    // このUI自体を閉じる場合のみ、ループから抜ける.
                    break;
                }
            }

            // Stays at -1 unless Update saw an icon pressed.
            if( m_CommandIndex >= 0 ){
                if( currentcommand == m_CommandIndex ){
                    // もう1度押したので、詳細を閉じる.
                    m_CommandDetail.Hide( 0.0f );
                    currentcommand = -1;
                }else{
                    // 詳細が表示されていたら閉じる.
                    if( m_Detail.IsShow ){
                        // くの一詳細ダイアログを閉じる.
                        m_Detail.Hide( 0.0f );
                    }
                
                    currentcommand = m_CommandIndex;
                    
                    if( m_CommandDetail.IsShow == false ) m_CommandDetail.Show( 0.0f );

                    Vector3 pos = this.m_UICommandIcon[currentcommand].Object.transform.localPosition;
                    // Column within a row of DeckSamuraiMax icons, times the cell width. For
                    // example, with DeckSamuraiMax 6 and a cellWidth of 100, command 8 gives x =
                    // 200; y and z come from the icon's own local position.
                    float posMarginX = (currentcommand % this.DeckSamuraiMax) * CommandCellWidth;
                    Vector3 posMargin = new Vector3(posMarginX,pos.y,pos.z);
                    // Passes the samurai and command slot that Awake stored for this icon.
                    m_CommandDetail.setMulti(this.m_Command[currentcommand].Samurai, this.m_Command[currentcommand].CommandIndex, posMargin);
                    if( !m_CommandDetail.IsShow ) m_CommandDetail.Show( 0.0f );
                }
            }
        }

        // サムネイルを非表示.
        yield return cGameManager.StartCoroutine( this.releaseSamuraiThumb() );
        
        // UI非表示.
        this.Hide(0.0f);
        
        // Waits for the hide animation to finish before clearing the close request and returning.
        while(this.IsPlaying){
            yield return null;
        }
        
        this.m_CloaseRequest = false;
    }

    /// <summary>
    /// Deck slot 0 is taken as the leader. With no samurai there, the labels keep their previous
    /// text. With no leader skill, the name shows the none text and the description is cleared.
    /// </summary>
    private void SetLeaderSkill(cDeck deck) {
        var leaderSamurai = deck.getSamurai(0);
        if (leaderSamurai == null)
        {
            return;
        }
            
        var leaderskillid = leaderSamurai.getLeaderSkill();
        if (leaderskillid == eLeaderSkill.None)
        {
            // スキルなし.
            m_LeaderSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
            m_LeaderSkillText.text = string.Empty;
        }
        else
        {
            var data = GameManager.ParamManager.getLeaderSkillData(leaderskillid);
            m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), data.Name);
            m_LeaderSkillText.text = data.Flavor;
        }
    }

    /// <summary>
    /// Stat labels looked up by name once in Awake; execute writes their text each time the panel
    /// opens.
    /// </summary>
    private class cKunoichiParam{
        public readonly UILabel Name;
        public readonly UISprite Element;
        public readonly UILabel Hp;
        public readonly UILabel Atk, Def, Matk, Mdef, Agi, Luck;
        public readonly UILabel Faith, Care, AtkCrt, DefCrt, MatkCrt, MdefCrt;
        public readonly UILabel Pow;
        
        public cKunoichiParam( cMbUIControlIndexer indexer ){
            Name = indexer.getComponent<UILabel>( "Name" );
            Element = indexer.getComponent<UISprite>( "Element" );
            Hp = indexer.getComponent<UILabel>( "Hp" );
            Atk = indexer.getComponent<UILabel>( "Atk" );
            Def = indexer.getComponent<UILabel>( "Def" );
            Matk = indexer.getComponent<UILabel>( "Matk" );
            Mdef = indexer.getComponent<UILabel>( "Mdef" );
            Agi = indexer.getComponent<UILabel>( "Agi" );
            Luck = indexer.getComponent<UILabel>( "Luck" );
            Faith = indexer.getComponent<UILabel>( "Faith" );
            Care = indexer.getComponent<UILabel>( "Care" );
            AtkCrt = indexer.getComponent<UILabel>( "AtkCrt" );
            DefCrt = indexer.getComponent<UILabel>( "DefCrt" );
            MatkCrt = indexer.getComponent<UILabel>( "MatkCrt" );
            MdefCrt = indexer.getComponent<UILabel>( "MdefCrt" );
            Pow = indexer.getComponent<UILabel>( "Pow" );
        }
    }

    /// <summary>
    /// Status-ailment icons indexed by enum value, filled from Anti_Physical up to Max using the
    /// object names from GetStatusIcon2. Any slots below Anti_Physical stay null.
    /// </summary>
    private class cStatusAilment {

        public readonly GameObject[] StatusIcon;

        public cStatusAilment(cMbUIControlIndexer indexer) {
            
            this.StatusIcon = new GameObject[(int)eBattleStatusIcon.Max];
            for (var iconid = eBattleStatusIcon.Anti_Physical; iconid < eBattleStatusIcon.Max; iconid++)
            {
                this.StatusIcon[(int)iconid] = indexer.getGameObject(cBattleUIUtility.GetStatusIcon2(iconid));
            }
        }
    }

    /// <summary>
    /// Looks up every widget and fills each deck slot's three command icons. The icons and
    /// thumbnails must already exist, which create ensures by running its pooled coroutines before
    /// instantiation.
    /// </summary>
    override public void Awake(){
        this.m_childHideOff = true;
        var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

        var pm = ParamManager;

        m_KunoichiParam = new cKunoichiParam( indexer );
        m_LeaderSkillName = indexer.getComponent<UILabel>("LeaderSkillName");
        m_LeaderSkillText = indexer.getComponent<UILabel>("LeaderSkillText");
        
        // ステータス異常.
        m_StatusAilment = new cStatusAilment(indexer);

        // 「もどる」ボタン.
        var front = indexer.getGameObject( "Front" );
        // Update treats this button's Release state as a cancel.
        m_Button = front.GetComponent<cMbUIControlButton>();
        
        {
            for( int index = 0; index < this.DeckSamuraiMax; index++ ){
                // Roots are named Samurai1, Samurai2 and so on, one above the thumbnail index.
                var strBuf = "Samurai" + (index + 1).ToString();
                m_SamuraiRoot[ index ] = indexer.getGameObject( strBuf );
            }
        }
        
        {
            for (int index = 0; index < m_Command.Length; index++)
            {
                string strbuf = "Com" + (index + 1).ToString();
                // Level labels are named Com1/Level, Com2/Level and so on, in icon order.
                m_Command[index].Level = indexer.getGameObject(strbuf + "/Level").GetComponent<UILabel>();
            }
            
            // Format string that takes the level as argument 0.
            var lvTextBase = Text.Get("FieldLvNum");
            for( int i = 0; i < m_CommandGrid.Length; ++i ){
                var strBuf = "ComGrid" + (i + 1);
                m_CommandGrid[ i ] = indexer.getComponent<UIGrid>( strBuf );
            }
            this.m_Commands = indexer.getComponent<UIGrid>( "CommandGrid" );
            
            
            for( int index = 0; index < this.DeckSamuraiMax; index++ ){
                this.m_SamuraiThumb[ index ].setRootObject( this.m_SamuraiRoot[ index ], false );
            }
            
            // Fixed at FIELD_SKILL_MAX slots; three icons are filled per slot.
            for( int index = 0; index < FIELD_SKILL_MAX; ++index ){
                // The normal command icon sits at index, the custom one at index + 6 and the
                // special one at index + 12. Each icon with an action records its samurai and
                // command slot in m_Command and shows its level, while a None action hides the
                // level.
                cSamurai samurai = pm.Player.Deck.getSamurai(index);
                if( samurai != null ){

                    // 通常
                    var commandaction = samurai.getCommandActionMulti(false);
                    // Command slot of the normal action, used to read its level from
                    // samurai.Command.
                    var mixintype = samurai.getCommandActionMultiIndex();
                    var ms = GameManager.ParamManager.getCommandActionData(commandaction);
                    m_UICommandIcon[index].SetCommandData(samurai, ms, mixintype, -1, false, false, true, false);
                    
                    if (commandaction != eCommandAction.None)
                    {
                        var level = samurai.Command[mixintype].Level;
                        CSTransform.SetSafeActive(m_Command[index].Level.gameObject, true);
                        m_Command[index].Level.text = string.Format(lvTextBase, level);
                        m_Command[index].Samurai = samurai;
                        m_Command[index].CommandIndex = mixintype;
                    }
                    else
                    {
                        CSTransform.SetSafeActive(m_Command[index].Level.gameObject, false);
                    }
                    
                    // カスタム. 
                    var iconIndex = index + FIELD_SKILL_MAX;
                    commandaction = samurai.getCommandActionMultiCustom(false);
                    // Command slot of the custom action, used the same way for the custom icon's
                    // level.
                    mixintype = samurai.getCommandActionMultiCustomIndex();
                    ms = GameManager.ParamManager.getCommandActionData(commandaction);
                    m_UICommandIcon[iconIndex].SetCommandData(samurai, ms, mixintype, -1, false, false, true, false);
                    
                    if (commandaction != eCommandAction.None)
                    {
                        var level = samurai.Command[mixintype].Level;
                        CSTransform.SetSafeActive(m_Command[iconIndex].Level.gameObject, true);
                        m_Command[iconIndex].Level.text = string.Format(lvTextBase, level);
                        m_Command[iconIndex].Samurai = samurai;
                        m_Command[iconIndex].CommandIndex = mixintype;
                    }
                    else
                    {
                        CSTransform.SetSafeActive(m_Command[iconIndex].Level.gameObject, false);
                    }
                    
                    // 特殊. CommandLv5.
                    iconIndex += FIELD_SKILL_MAX;
                    // The special icon always uses command slot 5.
                    mixintype = 5; // CommandLv.
                    var commandaction_c = samurai.getCommandActionMultiCustom(false);
                    var commandaction_4 = samurai.getCommandAction(4, false); 
                    // Slot 5's action is shown only when the custom action equals the slot 4
                    // action. Otherwise the icon gets None data and its level is hidden.
                    commandaction = (commandaction_c != commandaction_4) ? eCommandAction.None : samurai.getCommandAction(5, false);
                    ms = GameManager.ParamManager.getCommandActionData(commandaction);
                    m_UICommandIcon[iconIndex].SetCommandData(samurai, ms, mixintype, -1, false, false, true, false);
                    
                    if (commandaction != eCommandAction.None)
                    {
                        var level = samurai.Command[mixintype].Level;
                        CSTransform.SetSafeActive(m_Command[iconIndex].Level.gameObject, true);
                        m_Command[iconIndex].Level.text = string.Format(lvTextBase, level);
                        m_Command[iconIndex].Samurai = samurai;
                        m_Command[iconIndex].CommandIndex = mixintype;
                    }
                    else
                    {
                        CSTransform.SetSafeActive(m_Command[iconIndex].Level.gameObject, false);
                    }
                }else{
                    // Empty deck slot: the normal and custom icons get null data and all three
                    // level labels are hidden, while the special icon's data is left as created.
                    m_UICommandIcon[index].SetCommandData( null, null, -1, -1, false, false, true, false);
                    m_UICommandIcon[index+FIELD_SKILL_MAX].SetCommandData( null, null, -1, -1, false, false, true, false);
                    CSTransform.SetSafeActive(m_Command[index].Level.gameObject, false);
                    CSTransform.SetSafeActive(m_Command[index+FIELD_SKILL_MAX].Level.gameObject, false);
                    CSTransform.SetSafeActive(m_Command[index+FIELD_SKILL_MAX*2].Level.gameObject, false);
                }
            }
        }
        
        // 初期状態はOFF.
        this.ShowInit();
    }
    
    override public void Start(){
        this.InitializeEnd();
    }
    
    /// <summary>
    /// Input is skipped while the panel animates. m_CommandIndex is reset each frame, and the first
    /// pressed icon ends the scan, so in a frame with an icon press m_Cancel keeps its old value.
    /// The non-short-circuit | reads all three cancel sources.
    /// </summary>
    override public void Update(){
        if( !this.IsInitialize ){
            return;
        }
        if( this.IsPlaying ){
            return;
        }

        // 選択フラグ初期化.
        this.m_CommandIndex = -1;

        // コマンドアイコンボタン.
        for (int i = 0; i < m_Command.Length; ++i)
        {
            if (this.m_UICommandIcon[i].Press)
            {
                m_CommandIndex = i;
                return;
            }
        }

        //先にキャンセルをチェックすると、モバイルで戻る動作をした時に、詳細表示中なのに消えてしまう.
        this.m_Cancel = ( this.m_Button.State == eBtnState.Release ) 
            | this.m_Detail.Cancel 
            | this.m_CommandDetail.Cancel;
    }

    /// <summary>
    /// execute's loop sees this on its next frame and closes one layer per frame until the panel
    /// hides.
    /// </summary>
    public void requestClose(){
        this.m_CloaseRequest = true;
    }
}
}
