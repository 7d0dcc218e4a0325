/*
 * Drives one command icon in the UI. Awake finds the child sprites and labels by name. The two
 * setIconData overloads then bind either a cCommandActionData (with an optional cSamurai) or a
 * cKunoichiCommandData (with an optional cKunoichi), and each call refreshes the cost panel, the
 * usage-count panel and, when needed, the icon image. Getters such as Icon, Cost and CommandName
 * read whichever data object is set, checking the command-action data first. The cost and usage
 * checks write m_EnoughMPHP and m_UsageCountLimit, which together with isEnable decide isUseable
 * and so whether the Fade overlay darkens the icon.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{

    public class cPrefabControllerCommonUIHexIcon : aPrefabControllerCommonUIActor2DIcon
    {
        /// <summary>
        /// Fade-in registration returned by the UIWidgetFadeInManager for m_iconSprite. loadAtlas
        /// removes the previous registration before adding a new one, so this field tracks at most
        /// one registration.
        /// </summary>
        private Samurai.App.UICommon.cUIWidgetFadeIn m_iconSpriteFadeIn;

        protected UISprite m_backSprite;
        protected UISprite m_iconSprite;
        protected UISprite m_banSprite;
        protected UISprite m_lockSprite;
        /// <summary>
        /// Not looked up in Awake; it is only set through setMultiNext, and SetDepth draws it above
        /// every other widget.
        /// </summary>
        protected UISprite m_MultiNext;
        protected UISprite m_FadeSprite;
        protected UISprite m_ChangeSprite;
        protected GameObject m_CostRoot;
        protected UILabel m_CostTitleLabel;
        protected UILabel m_CostLabel;
        protected UISprite m_CostBG1;
        protected UISprite m_CostBG2;
        protected GameObject m_CountRoot;
        protected UILabel m_CountValue;
        protected UILabel m_CountTitle;
        protected UISprite m_CountBG;

        protected GameObject m_CollaboRoot;
        protected UILabel m_CollaboTitle;
        protected UISprite m_CollaboBG;

        /// <summary>
        /// True only while the loadAtlas coroutine runs.
        /// </summary>
        private bool m_IsLoading;
        /// <summary>
        /// Last base depth given to SetDepth, kept so setMultiNext can re-layer a newly attached
        /// sprite with the same base.
        /// </summary>
        private int m_Depth;

        /// <summary>
        /// Affordability result of the last cost check. It is true whenever m_isQuest is false, and
        /// setEmpty, setBlank and setIconDataFull force it to true.
        /// </summary>
        protected bool m_EnoughMPHP;
        private bool m_GaugeDisp;
        /// <summary>
        /// Position of the bound command in the samurai's command list, or -1 until a samurai is
        /// bound. Cost only uses it when a samurai is set and the value is 0 or more.
        /// </summary>
        private int m_IconIndex = -1;
        private cCommandActionData m_IconData;
        private cKunoichiCommandData m_IconDataKunoichi;
		/// <summary>
		/// Starts true. setBanStatus can only clear it; only this property's setter sets it back.
		/// </summary>
		private bool m_isEnable                = true;
        /// <summary>
        /// Opaque value for callers; nothing in this class reads it.
        /// </summary>
        private int m_UserData;
        private cSamurai m_Samurai;
        private cKunoichi m_Kunoichi;
        /// <summary>
        /// When false, the cost check always counts as affordable and the usage-count panel stays
        /// hidden.
        /// </summary>
        private bool m_isQuest;
        private bool m_ShowCost;
        /// <summary>
        /// Set by updateCount when the remaining usage count has reached zero or below. It makes
        /// isUseable false.
        /// </summary>
        protected bool m_UsageCountLimit = false;


        /// <summary>
        /// The base controller receives a new cCommonUIHexIcon instance.
        /// </summary>
        public cPrefabControllerCommonUIHexIcon(aSceneController parentScene) :
            base( parentScene, new cCommonUIHexIcon() )
        {
        }

        public bool IsLoading
        {
            get
            {
                return m_IsLoading;
            }
        }

        public bool GaugeDisp
        {
            get
            {
                return m_GaugeDisp;
            }
            set
            {
                m_GaugeDisp = value;
            }
        }

        public cCommandActionData IconData
        {
            get
            {
                return m_IconData;
            }
        }
        public cKunoichiCommandData IconDataKunoichi
        {
            get
            {
                return m_IconDataKunoichi;
            }
        }
        public bool isEnable
        {
            get
            {
                return m_isEnable;
            }
            set
            {
                m_isEnable = value;
                // Changing enablement re-evaluates whether the Fade overlay is shown.
                this.updateExtraIconColor();
            }
        }
        /// <summary>
        /// All three conditions must hold. For example, an icon that is enabled and affordable but
        /// out of uses is not usable.
        /// </summary>
        public bool isUseable
        {
            get
            {
                return isEnable && m_EnoughMPHP && ( !m_UsageCountLimit );
            }
        }
        public int UserData
        {
            get
            {
                return m_UserData;
            }
            set
            {
                m_UserData = value;
            }
        }
        public bool isUsageCountLimit
        {
            get
            {
                return m_UsageCountLimit;
            }
            set
            {
                m_UsageCountLimit = value;
                // The Fade overlay depends on isUseable, so it is refreshed here as well.
                this.updateExtraIconColor();
            }
        }


        #region MonoBehaviour

        /// <summary>
        /// If the object has no cMbUIControlIndexer, Awake returns early. Every widget reference
        /// stays null and ShowInit is not called.
        /// </summary>
        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            if( indexer == null )
            {
                return;
            }
            m_backSprite      = indexer.getComponent<UISprite>( "Back" );
            m_iconSprite      = indexer.getComponent<UISprite>( "Icon" );
            m_banSprite       = indexer.getComponent<UISprite>( "Ban" );
            m_lockSprite      = indexer.getComponent<UISprite>( "Lock" );
            m_FadeSprite      = indexer.getComponent<UISprite>( "Fade" );
            m_ChangeSprite    = indexer.getComponent<UISprite>( "Change" );
            m_CostRoot        = indexer.getGameObject( "CostRoot" );
            m_CostLabel       = indexer.getComponent<UILabel>( "CostValue" );
            m_CostBG1         = indexer.getComponent<UISprite>( "CostBG1" );
            m_CostBG2         = indexer.getComponent<UISprite>( "CostBG2" );
            m_CostTitleLabel  = indexer.getComponent<UILabel>( "CostTitle" );

            m_CountRoot       = indexer.getGameObject( "CountRoot" );
            m_CountValue      = indexer.getComponent<UILabel>( "CountValue" );
            m_CountTitle      = indexer.getComponent<UILabel>( "CountTitle" );
            m_CountBG         = indexer.getComponent<UISprite>( "CountBG" );

            m_CollaboRoot     = indexer.getGameObject( "CollaboRoot" );
            m_CollaboTitle    = indexer.getComponent<UILabel>("CollaboTitle");
            m_CollaboBG       = indexer.getComponent<UISprite>("CollaboBG");

            // The lock, change and collaboration overlays start hidden until a caller turns them
            // on.
            dispLock( false );
            dispChange( false );
            dispCollabo( false );

            // 初期化時にはHidePlayしない
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// Apart from the initialization and animation guards, Update does no per-frame work.
        /// </summary>
        public override void Update()
        {
	        if( IsInitialize == false )
	        {
		        return;
	        }

            // アニメーション再生中（開始 or 終了）の場合、処理しない
            if( IsPlaying )
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// The Unity object truth test skips widgets that were not found, so SetDepth tolerates
        /// prefabs that lack some children.
        /// </summary>
        protected void setDepth( UISprite sprite, int depth )
        {
            if( sprite )
            {
                sprite.depth = depth;
            }
        }

        protected void setDepth( UILabel label, int depth )
        {
            if( label )
            {
                label.depth = depth;
            }
        }

        /// <summary>
        /// Stacks the widgets upward from the given base depth, with overlays highest. For base 10:
        /// back 10, icon 12, fade 13, cost and count backgrounds 14 to 15, labels 16, ban 17, lock
        /// 18, multi-next 19. Depth + 1 is left unused, and several backgrounds share depth + 5.
        /// </summary>
        public virtual void SetDepth( int depth )
        {
            m_Depth = depth;
            setDepth( m_backSprite, depth );
            setDepth( m_iconSprite, depth + 2 );
            setDepth( m_FadeSprite, depth + 3 );
            setDepth( m_CostBG1, depth + 4 );
            setDepth( m_CostBG2, depth + 5 );
            setDepth( m_CountBG, depth + 5 );
            setDepth( m_CollaboBG, depth + 5 );
            setDepth( m_ChangeSprite, depth + 5 );

            setDepth( m_CostLabel, depth + 6 );
            setDepth( m_CollaboTitle, depth + 6 );
            setDepth( m_CostTitleLabel, depth + 6 );
            setDepth( m_CountValue, depth + 6 );
            setDepth( m_CountTitle, depth + 6 );

            setDepth( m_banSprite, depth + 7 );
            setDepth( m_lockSprite, depth + 8 );
            setDepth( m_MultiNext, depth + 9 );
        }
        
        public bool EnoughMP
        {
            get
            {
                return m_EnoughMPHP;
            }
            set
            {
                m_EnoughMPHP = value;
            }
        }

        /// <summary>
        /// Falls back to Item when no data is bound.
        /// </summary>
        public eCommandActionIcon Icon
        {
            get
            { 
                if ( m_IconData != null )
                {
                    return m_IconData.Icon;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return m_IconDataKunoichi.Icon;
                }
                return eCommandActionIcon.Item;
            }
        }

        /// <summary>
        /// Returns 11 when no data is bound. Callers cast the result to eCommandActionIcon and use
        /// Icon instead when it equals Empty.
        /// </summary>
        public int ExtraIcon
        {
            get
            { 
                if ( m_IconData != null )
                {
                    return m_IconData.ExtraIcon;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return m_IconDataKunoichi.ExtraIcon;
                }
                return 11;
            }
        }

        public string CommandName
        {
            get
            {
                if ( m_IconData != null )
                {
                    return m_IconData.Name;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return m_IconDataKunoichi.Name;
                }
                return string.Empty;
            }
        }

        public string CommandFlavor
        {
            get
            {
                if ( m_IconData != null )
                {
                    return m_IconData.Flavor;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return m_IconDataKunoichi.Flavor;
                }
                return string.Empty;
            }
        }

        public eAttackRange CommandRange
        {
            get
            {
                if ( m_IconData != null )
                {
                    return m_IconData.Range;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return m_IconDataKunoichi.Range;
                }
                return eAttackRange.None;
            }
        }

        public eElement CommandElement
        {
            get
            {
                if ( m_IconData != null )
                {
                    return m_IconData.Element;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return m_IconDataKunoichi.Element;
                }
                return eElement.None;
            }
        }

        /// <summary>
        /// Only command-action data carries an attack type. Kunoichi data and the unbound case both
        /// give None, so setBanStatus handles them in its default branch.
        /// </summary>
        public eAttackType AttackType
        {
            get
            {
                if ( m_IconData != null )
                {
                    return m_IconData.AttackType;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return eAttackType.None;
                }
                return eAttackType.None;
            }
        }
        
        /// <summary>
        /// Checks sources in priority order: the samurai's per-command MP looked up by m_IconIndex,
        /// then the MP on the command data, then the MP on the kunoichi data, and finally 0.
        /// </summary>
        public int Cost
        {
            get
            { 
                if( ( m_Samurai != null ) && ( 0 <= m_IconIndex ) )
                {
                    return m_Samurai.getCommandMp( m_IconIndex );
                }
                if ( m_IconData != null )
                {
                    return m_IconData.MP;
                }
                if ( m_IconDataKunoichi != null )
                {
                    return m_IconDataKunoichi.MP;
                }
                return 0;
            }
        }

        /// <summary>
        /// Kunoichi commands and unbound icons always report false.
        /// </summary>
        public bool FlagHPCommand
        {
            get
            {
                if( m_IconData == null )
                {
                    return false;
                }
                return m_IconData.FlagHP;
            }
        }

        /// <summary>
        /// MP of whichever owner is bound, the samurai first; 0 when neither is bound.
        /// </summary>
        public int OwnerMP
        {
            get
            {
                if( m_Samurai != null )
                {
                    return m_Samurai.MP;
                }
                if( m_Kunoichi != null )
                {
                    return m_Kunoichi.MP;
                }
                return 0;
            }
        }
        
        public int OwnerHP
        {
            get
            {
                if( m_Samurai != null )
                {
                    return m_Samurai.HP;
                }
                if( m_Kunoichi != null )
                {
                    return m_Kunoichi.MP;
                }
                return 0;
            }
        }

        /// <summary>
        /// エクストラアイコンの有効・無効で色を変更（黒く表示するだけ）
        /// </summary>
        private void updateExtraIconColor()
        {
            // Resolves the icon the same way as updateExtraIcon. Physical and Guard never show the
            // overlay. Leave and Item show it only when disabled, ignoring MP and usage limits.
            // Every other icon shows it whenever it is not usable.
            eCommandActionIcon icon = (eCommandActionIcon)ExtraIcon;
            if (icon == eCommandActionIcon.Empty)
            {
                icon = Icon;
            }
	        switch ( icon )
	        {
		        default:
			        CSTransform.SetSafeActive( m_FadeSprite.gameObject, !isUseable );
			        break;
		        case eCommandActionIcon.Physical:
		        case eCommandActionIcon.Guard:
			        CSTransform.SetSafeActive( m_FadeSprite.gameObject, false );
			        break;
		        case eCommandActionIcon.Leave:
		        case eCommandActionIcon.Item:
			        CSTransform.SetSafeActive( m_FadeSprite.gameObject, !isEnable );
			        break;
	        }
        }


        /// <summary>
        /// エクストラアイコンを表示する
        /// </summary>
        private void updateExtraIcon()
        {
            // The four built-in actions use fixed sprite names. Every other icon is hidden and its
            // atlas is loaded asynchronously by loadAtlas, which re-activates the icon sprite when
            // loading succeeds.
            eCommandActionIcon icon = (eCommandActionIcon)ExtraIcon;
            if( icon == eCommandActionIcon.Empty )
            {
                icon = Icon;
            }
            string iconString = null;
            switch( icon )
            {
                case eCommandActionIcon.Physical:
                    iconString = "co_main_m01";
                    break;
                case eCommandActionIcon.Guard:
                    iconString = "co_main_m02";
                    break;
                case eCommandActionIcon.Leave:
                    iconString = "command_icon_010";
                    break;
                case eCommandActionIcon.Item:
                    iconString = "command_icon_011";
                    break;
            }
            if( iconString != null )
            {
                // The built-in sprites are taken from the same atlas as the back sprite, so no
                // loading is needed.
                m_iconSprite.atlas = m_backSprite.atlas;
                m_iconSprite.spriteName = iconString;
            }
            else
            {
                // The icon stays hidden until loadAtlas assigns the loaded atlas. If loading
                // fails, it stays hidden.
                CSTransform.SetSafeActive( m_iconSprite.cachedGameObject, false );
                cGameManager.StartCoroutine( loadAtlas() );
            }
            // Run in both branches so the overlay matches the newly chosen icon.
            updateExtraIconColor();
        }

        public bool IsShowCost
        {
            // Reflects the cost root's own active flag, which updateCost sets on every path that
            // has an owner.
            get { return m_CostRoot.activeSelf; }
        }

        /// <summary>
        /// Computes affordability and fills the cost panel. The cost type comes from
        /// IconData.CostType, is CP for kunoichi data, and is None otherwise.
        /// </summary>
        private void updateCost()
        {
            eCommandActionIcon icon = (eCommandActionIcon)this.ExtraIcon;
            if( icon == eCommandActionIcon.Empty )
            {
                icon = this.Icon;
            }
            
            // With no owner bound, the panel is hidden and m_EnoughMPHP keeps its previous value.
            if( ( m_Samurai == null ) && ( m_Kunoichi == null ) )
            {
                //消費MPの表示を無効にする
                CSTransform.SetSafeActive( m_CostRoot, false );
                return;
            }

	        eCommandCostType costType = eCommandCostType.None;
	        if (IconData != null)
	        {
		        costType = IconData.CostType;
	        }
	        else if (IconDataKunoichi != null)
	        {
		        costType = eCommandCostType.CP;
	        }


            // Even when the cost is hidden, affordability is still computed. For the None cost
            // type val stays 0, so in quest mode any positive cost counts as unaffordable.
            // Example: quest mode, CP type, OwnerMP 5, Cost 8 gives false.
            if( m_ShowCost == false )
            {
                int val		= 0;
                switch ( costType )
                {
	                case eCommandCostType.CP:
		                val = OwnerMP;
		                break;
	                case eCommandCostType.HP:
		                val = OwnerHP;
		                break;
	                case eCommandCostType.KunoichiCP:
		                val = ParamManager.Player.Kunoichi.MP;
		                break;
                }

                m_EnoughMPHP = ( !m_isQuest ) || (  !( val < Cost ) );

                CSTransform.SetSafeActive( m_CostRoot, false );
                return;
            }
            
            // The built-in actions never show a cost and always count as affordable, whatever
            // their data says.
            switch( icon )
            {
                //防御は消費MPの表示を無効にする
                case eCommandActionIcon.Guard:
                //逃げるは消費MPの表示を無効にする
                case eCommandActionIcon.Leave:
                //アイテムは消費MPの表示を無効にする
                case eCommandActionIcon.Item:
                //通常攻撃は消費MPの表示を無効にする
                case eCommandActionIcon.Physical:
                    //消費MPの表示を無効にする
                    CSTransform.SetSafeActive( m_CostRoot, false );
                    m_EnoughMPHP = true;
                    return;
            }

            //消費MPの表示を有効にする
            CSTransform.SetSafeActive( m_CostRoot, true );

            var	cost	= Cost;

	        // For the None cost type no case matches. The panel is shown but its labels and
	        // m_EnoughMPHP keep their previous values.
	        switch ( costType )
	        {
		        case eCommandCostType.CP:
		        {
			        // For CP, an equal amount is enough. MP 8 against cost 8 is affordable.
			        m_EnoughMPHP = ( !m_isQuest ) ||
			                       ( !( OwnerMP < cost ) );
			        if ( m_EnoughMPHP )
			        {
				        // Single-digit costs use the _Space format keys and larger costs use the
				        // plain keys. Cost 7 uses CommandMPCostFormat_Space; cost 12 uses
				        // CommandMPCostFormat.
				        var	formatID	= cost < 10 ? "CommandMPCostFormat_Space" : "CommandMPCostFormat";
				        m_CostLabel.text = string.Format( Text.Get( formatID ), cost );
			        }
			        else
			        {
				        var	formatID	= cost < 10 ? "CommandMPCostFormatNotEnough_Space" : "CommandMPCostFormatNotEnough";
				        m_CostLabel.text = string.Format( Text.Get( formatID ), cost );
			        }
			        m_CostTitleLabel.text = Text.Get( "CommonMPTitle" );
		        }
			        break;
		        case eCommandCostType.HP:
		        {
			        // For HP the comparison is strict. HP 20 against cost 20 is not enough; HP 21
			        // is.
			        m_EnoughMPHP = ( !m_isQuest ) ||
			                       ( OwnerHP > cost );
			        if ( m_EnoughMPHP )
			        {
				        var	formatID	= cost < 10 ? "CommandHPCostFormat_Space" : "CommandHPCostFormat";
				        m_CostLabel.text = string.Format( Text.Get( formatID ), cost );
			        }
			        else
			        {
				        var	formatID	= cost < 10 ? "CommandHPCostFormatNotEnough_Space" : "CommandHPCostFormatNotEnough";
				        m_CostLabel.text = string.Format( Text.Get( formatID ), cost );
			        }
			        m_CostTitleLabel.text = Text.Get( "CommonHPTitle" );
		        }
			        break;
		        case eCommandCostType.KunoichiCP:
		        {
			        // Reads the player's kunoichi MP from ParamManager, not the bound owner.
			        m_EnoughMPHP = ( !m_isQuest ) ||
			                       ( !( ParamManager.Player.Kunoichi.MP < cost ) );
			        if ( m_EnoughMPHP )
			        {
				        var	formatID	= cost < 10 ? "CommandMPCostFormat_Space" : "CommandMPCostFormat";
				        m_CostLabel.text = string.Format( Text.Get( formatID ), cost );
			        }
			        else
			        {
				        var	formatID	= cost < 10 ? "CommandMPCostFormatNotEnough_Space" : "CommandMPCostFormatNotEnough";
				        m_CostLabel.text = string.Format( Text.Get( formatID ), cost );
			        }
			        // The title is a fixed literal, not a localized text lookup.
			        m_CostTitleLabel.text = "KCP";
		        }
			        break;
	        }
        }

        /// <summary>
        /// Resets the usage limit first, so every early return leaves the icon unrestricted. The
        /// count panel is shown only for a bound samurai in quest mode, an icon other than the four
        /// built-in actions, and command data with a positive UsageCount.
        /// </summary>
        private void updateCount()
        {
            eCommandActionIcon icon = (eCommandActionIcon)this.ExtraIcon;
            if( icon == eCommandActionIcon.Empty )
            {
                icon = this.Icon;
            }
            m_UsageCountLimit = false;
            if( ( m_Samurai == null ) || ( m_isQuest == false ) )
            {
                CSTransform.SetSafeActive( m_CountRoot, false );
                return;
            }
            
	        switch ( icon )
	        {
		        case eCommandActionIcon.Guard:
		        case eCommandActionIcon.Leave:
		        case eCommandActionIcon.Item:
		        case eCommandActionIcon.Physical:
			        //使用回数の表示を無効にする
			        CSTransform.SetSafeActive( m_CountRoot, false );
			        return;
	        }

            //使用回数の表示を有効にする
            CSTransform.SetSafeActive( m_CountRoot, true );

	        // This path assumes m_IconData is non-null whenever a samurai is bound. Its ID selects
	        // the samurai's runtime command, which holds the remaining uses.
	        cSamuraiCommand samuraiCommand = m_Samurai.getCommand( m_IconData.ID );

	        var	iconData	= m_IconData;
	        // The data's UsageCount decides only whether counting applies. A value of 0 or below
	        // hides the panel and leaves the limit off.
	        var	count	= iconData.UsageCount;
	        m_UsageCountLimit = false;
	        if ( count <= 0 )
	        {
		        CSTransform.SetSafeActive( m_CountRoot, false );
		        return;
	        }
	        CSTransform.SetSafeActive( m_CountRoot, true );
	        var	usageCount	= samuraiCommand.getUsageCount();
	        // Example: a remaining count of 0 sets the limit, switches to the red format, and
	        // makes isUseable false.
	        m_UsageCountLimit = ( usageCount <= 0 );
	        var	formatID	= ( false == m_UsageCountLimit ) ? "CommandCountValue" : "CommandCountValue_Red";
	        m_CountValue.text = string.Format( Text.Get( formatID ), usageCount );
        }


        /// <summary>
        /// Resolves the icon ID the same way as updateExtraIcon and waits for the ID-based
        /// loadAtlas. If AtlasAsset is available, it shows that atlas's "icon" sprite and
        /// re-registers the fade-in. Any exception during that step logs a warning and releases the
        /// atlas. m_IsLoading is cleared in every case because the exception is caught.
        /// </summary>
        IEnumerator loadAtlas()
        {
            m_IsLoading = true;

            int iconID = this.ExtraIcon;
            if( iconID == (int)eCommandActionIcon.Empty )
            {
                iconID = (int)this.Icon;
            }

            yield return loadAtlas( iconID );

            try
            {
                if( AtlasAsset != null )
                {
                    m_iconSprite.atlas = AtlasAsset.UIAtlas;
                    m_iconSprite.spriteName = "icon";
                    CSTransform.SetSafeActive( m_iconSprite.cachedGameObject, true );
                    if( m_iconSpriteFadeIn != null )
                    {
                        m_iconSpriteFadeIn.RemoveSprite( m_iconSprite );
                    }
                    // The previous registration was removed just above, so the sprite is only
                    // registered once through this field.
                    m_iconSpriteFadeIn = GameManager.UIWidgetFadeInManager.AddSprite( m_iconSprite );
                }
            }
            catch( System.Exception )
            {
                Debug.LogWarning( "cPrefabControllerCommonUIHexIcon.loadAtlas() failed!" );
                releaseAtlas();
            }

            m_IsLoading = false;
        }


        /// <summary>
        /// The image reloads only when the command data or the samurai differs from the current
        /// binding, and noUpdateIcon suppresses even that. A samurai requires a non-null iconData,
        /// because its ID is read for m_IconIndex.
        /// </summary>
        public void setIconData( cCommandActionData iconData, cSamurai samurai = null, bool is_quest = false, bool show_cost = true, bool noUpdateIcon = false )
        {
            bool doUpdate = ( iconData != m_IconData ) || ( m_Samurai != samurai );
            if( noUpdateIcon )
            {
                doUpdate = false;
            }

            CSTransform.SetSafeActive( m_iconSprite.gameObject, true );
            m_backSprite.spriteName = "command_icon_bg";
            m_backSprite.color = Color.white;

            // The fields are assigned before updateCost and updateCount because both read them.
            m_IconData = iconData;
            m_Samurai = samurai;
            if( m_Samurai != null )
            {
                // m_IconIndex is only refreshed when a samurai is given. With no samurai, Cost
                // ignores it.
                m_IconIndex = m_Samurai.getCommandActionIndex( m_IconData.ID );
            }
            m_isQuest = is_quest;
            m_ShowCost = show_cost;

            // The kunoichi binding is cleared so the getters cannot fall through to stale kunoichi
            // data.
            m_Kunoichi = null;
            m_IconDataKunoichi = null;
            updateCost();
            updateCount();
            if( doUpdate )
            {
                this.updateExtraIcon();
            }
        }

        /// <summary>
        /// Unlike the command-action overload, this one always refreshes the image. m_Samurai is
        /// cleared, so updateCount always hides the count panel. The back sprite type is set to
        /// Simple, replacing the Sliced type left by setEmpty or setBlank.
        /// </summary>
        public void setIconData( cKunoichiCommandData iconData, cKunoichi kunoichi = null, bool is_quest = false, bool show_cost = true )
        {
            CSTransform.SetSafeActive( m_iconSprite.gameObject, true );
            m_backSprite.spriteName = "command_icon_bg";
            m_backSprite.color = Color.white;
            m_backSprite.type = UIBasicSprite.Type.Simple;

            m_IconData = null;
            m_isQuest = is_quest;
            m_ShowCost = show_cost;

            m_IconDataKunoichi = iconData;
            m_Kunoichi = kunoichi;
            m_Samurai = null;
            updateCost();
            updateCount();
            this.updateExtraIcon();
        }


        /// <summary>
        /// Binds in non-quest mode with the cost shown, sets the lock overlay, and then forces the
        /// icon to count as affordable. setGray(false) still shows the overlay if isEnable or the
        /// usage limit makes it unusable.
        /// </summary>
        public void setIconDataFull( cCommandActionData iconData, cSamurai samurai, bool isLock = false )
        {
            setIconData( iconData, samurai, false, true, false );
            dispLock( isLock );
            m_EnoughMPHP = true;
            this.setGray( false );
        }


        /// <summary>
        /// Clears both data bindings, hides the icon, cost and count, and shows the sliced blank
        /// base in a dark tint. It also marks the icon affordable. The owner fields and isEnable
        /// are left untouched.
        /// </summary>
        public void setEmpty()
        {
            m_IconData = null;
            m_IconDataKunoichi = null;
            CSTransform.SetSafeActive( m_iconSprite.gameObject, false );
            CSTransform.SetSafeActive( m_CostRoot, false );
            CSTransform.SetSafeActive( m_CountRoot, false );
            m_backSprite.spriteName = "co_blank_base";
            m_backSprite.color = new Color( 0.156f, 0.156f, 0.156f );
            m_backSprite.type = UIBasicSprite.Type.Sliced;
            m_EnoughMPHP = true;
        }

        /// <summary>
        /// Performs the same steps as setEmpty.
        /// </summary>
        public void setBlank()
        {
            m_IconData = null;
            m_IconDataKunoichi = null;
            CSTransform.SetSafeActive( m_iconSprite.gameObject, false );
            CSTransform.SetSafeActive( m_CostRoot, false );
            CSTransform.SetSafeActive( m_CountRoot, false );
            m_backSprite.spriteName = "co_blank_base";
            m_backSprite.color = new Color( 0.156f, 0.156f, 0.156f );
            m_backSprite.type = UIBasicSprite.Type.Sliced;
            m_EnoughMPHP = true;
        }


        public void dispLock( bool disp )
        {
            CSTransform.SetSafeActive( m_lockSprite.gameObject, disp );
        }


        public void dispChange( bool disp )
        {
            CSTransform.SetSafeActive( m_ChangeSprite.gameObject, disp );
        }


        public void dispBan( bool disp )
        {
            CSTransform.SetSafeActive( m_banSprite.gameObject, disp );
        }


        /// <summary>
        /// A null samurai only hides the ban overlay and leaves isEnable unchanged. Otherwise the
        /// samurai's three battle-status checks are passed to the overload.
        /// </summary>
        public void setBanStatus( cSamurai samurai )
        {
            if( samurai == null )
            {
                CSTransform.SetSafeActive( m_banSprite.gameObject, false );
                return;
            }
            setBanStatus( samurai.checkBattleStatusIncapacitate(), samurai.checkBattleStatusBanPhysical(), samurai.checkBattleStatusBanMagic() );
        }

        /// <summary>
        /// Physical commands are banned by a physical ban or incapacitation, and magic commands by
        /// a magic ban or incapacitation. All others, including kunoichi commands, are banned only
        /// by incapacitation.
        /// </summary>
        public void setBanStatus(bool isIncapacitate, bool isBanPhysical, bool isBanMagic)
        {
            if ((m_IconData == null) && (m_IconDataKunoichi == null))
            {
                CSTransform.SetSafeActive(m_banSprite.gameObject, false);
                return;
            }

            bool disp = false;
            switch (this.AttackType)
            {
                case eAttackType.Physical:
                    disp = isBanPhysical ? true : isIncapacitate;
                    CSTransform.SetSafeActive(m_banSprite.gameObject, disp);
                    break;
                case eAttackType.Magic:
                    disp = isBanMagic ? true : isIncapacitate;
                    CSTransform.SetSafeActive(m_banSprite.gameObject, disp);
                    break;

                default:
                    disp = isIncapacitate;
                    CSTransform.SetSafeActive(m_banSprite.gameObject, disp);
                    break;
            }
            // This can only turn isEnable off. A false disp keeps the current value, so lifting a
            // ban needs the isEnable setter.
            this.isEnable = this.isEnable && (!disp);
        }

        public void dispCollabo( bool disp )
        {
            CSTransform.SetSafeActive( m_CollaboRoot, disp );
        }

        /// <summary>
        /// Gray forces the overlay on. Otherwise the overlay follows isUseable alone, unlike
        /// updateExtraIconColor, which exempts the built-in actions.
        /// </summary>
        public void setGray( bool gray )
        {
            if( gray )
            {
                CSTransform.SetSafeActive( m_FadeSprite.gameObject, true );
            }
            else
            {
		        CSTransform.SetSafeActive( m_FadeSprite.gameObject, false == isUseable );
            }
        }


        /// <summary>
        /// Depth is reapplied so the new sprite is layered at base depth + 9.
        /// </summary>
        public void setMultiNext( UISprite sprite )
        {
            m_MultiNext = sprite;
            SetDepth( m_Depth );
        }
        public void SetMax( bool isUseable )
        {
        }
    }
}
