/*
 * Builds and runs a seven-slot hexagonal command menu for battle. Awake gives each slot a Root
 * object from the indexer, a cloned tap button and the loader's hex icon at the same index, then
 * hides every slot. One of three fill methods (samurai skills, kunoichi commands or the
 * multi-player layout) packs its commands into consecutive slots, counts them in m_CommandNum and
 * calls snapBG, which picks the background and the switch-button anchor from that count. Update
 * moves the cursor to a pressed slot, and the Get methods read the icon under m_SelectedIndex.
 * Loader and UIMain must be set before Awake, which reads HexIcon and calls SelectCommand(0).
 */
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	//============================================================
	// コマンドメニュー
	//============================================================
	public class cPrefabControllerBattleUICommandMenu3 : aPrefabController
	{
		//============================================================
		// 定数
		//============================================================
		const int	ICON_NUM = 7;		// アイコン個数

		/// <summary>
		/// Source command index that SetActionCommand treats as the collabo skill; it is blanked
		/// unless the samurai's quest names the player's kunoichi as its collabo partner.
		/// </summary>
		const int	ICON_COLLABO  = 6;		// コラボスキル
		
		/// <summary>
		/// SelectCommand uses the tall height when the selected icon shows a cost (IsShowCost) and
		/// the short one otherwise.
		/// </summary>
		const int		CursorHeight_Tall = 126;
		const int		CursorHeight_Short = 122;
		
		//============================================================
		// 内部クラス
		//============================================================
		private class	cIcon
		{
			/// <summary>
			/// Also becomes the cursor's parent when this slot is selected, so toggling Root shows
			/// or hides the whole slot.
			/// </summary>
			public GameObject		Root;				// ルート=▽アイコンの位置に置く
			/// <summary>
			/// Per-slot clone of the AdditionalSrc template; Awake takes Button from it through its
			/// own indexer.
			/// </summary>
			public	GameObject		Additional;			// つけたし
			/// <summary>
			/// The loader's HexIcon entry at this slot's index, reparented under Root in Awake, so
			/// m_Icon[i].Icon and HexIcon[i] are the same object.
			/// </summary>
			public	cPrefabControllerCommonUIHexIcon	Icon;
			public Samurai.UI.cMbUIControlButton		Button;
			
			/// <summary>
			/// Hide and Show switch the icon and Root together so that a slot's icon never appears
			/// without its button.
			/// </summary>
			public void Hide()
			{
				Icon.Hide();
				CSTransform.SetSafeActive( Root, false );
			}
			public void Show()
			{
				Icon.Show();
				CSTransform.SetSafeActive( Root, true );
			}
		}
		
		//============================================================
		// インスタンス変数
		//============================================================
		
		cIcon[]		m_Icon = new cIcon[ ICON_NUM ];
		
		/// <summary>
		/// Every lookup in Awake goes through this indexer by a string name, so renaming a child
		/// object in the prefab breaks the matching lookup.
		/// </summary>
		Samurai.UI.cMbUIControlIndexer					m_Indexer;
		Samurai.UI.cMbUIParallelogramSprite				m_MPGauge;
		UILabel											m_MPNumber;
		UILabel											m_Title;
		UISprite										m_Cursor;
		
		UISprite										m_SwSprite;
		
		/// <summary>
		/// setKunoichi overwrites this with the kunoichi ID as two digits; the KunoichiMode setter
		/// applies it to m_SwSprite.
		/// </summary>
		string											m_KunoichiSpriteName = "co_switch00";
		
		Samurai.UI.cMbUIControlButton					m_SwButton;
		Samurai.UI.cMbUIControlButton					m_SkipButton;
		/// <summary>
		/// SkipMode keeps exactly one of these two roots active, and snapBG reparents both under
		/// the same anchor.
		/// </summary>
		GameObject										m_SwitchRoot;
		GameObject										m_SkipRoot;
		
		/// <summary>
		/// After snapBG exactly one of the two backgrounds is active, chosen by whether all seven
		/// slots are filled.
		/// </summary>
		GameObject										m_BG;
		GameObject										m_BGCollabo;
		GameObject										m_SwAnchor;
		GameObject										m_SwAnchorCollabo;
		
		private aBattleUIBaseLoader						m_Loader;
		public aBattleUIBaseLoader Loader { get { return m_Loader; } set { m_Loader = value; } }
		
		/// <summary>
		/// Reads through m_Loader on every access, so a null Loader makes any use of HexIcon throw.
		/// </summary>
		private cPrefabControllerCommonUIHexIcon[]		HexIcon { get { return m_Loader.HexIcon; } }
		
		bool	m_kunoichiMode = false;
		public bool KunoichiMode
		{
			get
			{
				return m_kunoichiMode;
			}
			set
			{
				// Besides storing the flag, the setter reapplies the switch sprite and picks the
				// title text by mode, so it must not run before Awake has found m_SwSprite and
				// m_Title.
				m_kunoichiMode = value;
				m_SwSprite.spriteName = m_KunoichiSpriteName;
				m_Title.text = Text.Get( m_kunoichiMode ? "BattleCommandMenuTitleKunoichi" : "BattleCommandMenuTitleSamurai" );
			}
		}
		
		bool	m_SkipMode = false;
		public bool SkipMode
		{
			set
			{
				// true shows the skip root and hides the switch root, false does the reverse;
				// setSwitchEnable can still hide the switch root later.
				m_SkipMode = value;
				
				CSTransform.SetSafeActive( m_SkipRoot, value );
				CSTransform.SetSafeActive( m_SwitchRoot, !value );
			}
			get
			{
				return m_SkipMode;
			}
		}
		
		//============================================================
		// プロパティ
		//============================================================
		int				m_CommandNum = 0;
		/// <summary>
		/// Packed slot index into m_Icon; any value outside 0..6, such as the -1 set by
		/// SetKunoichiCommand, means no selection, and the getters then return null, 0 or false.
		/// </summary>
		int				m_SelectedIndex = 0;
		
		cPrefabControllerBattleUIMain	m_UIMain;
		public cPrefabControllerBattleUIMain	UIMain
		{
			get
			{
				return m_UIMain;
			}
			set
			{
				m_UIMain = value;
			}
		}
		
		//============================================================
		// メソッド
		//============================================================
		public cPrefabControllerBattleUICommandMenu3(aSceneController parentScene) : base(parentScene) {}
		
		//============================================================
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_MPGauge = m_Indexer.getComponent<Samurai.UI.cMbUIParallelogramSprite>("MPGauge");
			m_MPNumber = m_Indexer.getComponent<UILabel>("MPNumber");
			m_Title = m_Indexer.getComponent<UILabel>("Title");
			
			m_SwSprite = m_Indexer.getComponent<UISprite>("SwSprite");
			
			m_SwButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("SwButton");
			m_SkipButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("SkipButton");
			
			m_SwitchRoot = m_Indexer.getGameObject("SwitchRoot");
			m_SkipRoot = m_Indexer.getGameObject("SkipRoot");
			
			m_BG = m_Indexer.getGameObject("BG");
			m_BGCollabo = m_Indexer.getGameObject("BGCollabo");
			
			m_SwAnchor = m_Indexer.getGameObject("SwitchAnchor");
			m_SwAnchorCollabo = m_Indexer.getGameObject("SwitchAnchorCollabo");
			
			// Starts with the switch root visible and the skip root hidden.
			SkipMode = false;
			
			GameObject additionalSrc = m_Indexer.getGameObject("AdditionalSrc");
			
			for( int i = 0; i < ICON_NUM; i ++ )
			{
				cIcon icon = new cIcon();
				icon.Root = m_Indexer.getGameObject("Icon" + i);
				
				// One clone per slot; the template is destroyed after the loop, so only the clones
				// remain in the scene.
				icon.Additional = GameObject.Instantiate(additionalSrc) as GameObject;
				// Keeping the local transform makes the clone sit at Root's position with its
				// prefab offset.
				CSTransform.SetParentNoChangeLocalTransform(icon.Additional, icon.Root, true);
				icon.Additional.name = "Additional";
				
				var additional_indexer = icon.Additional.GetComponent<Samurai.UI.cMbUIControlIndexer>();
				icon.Button = additional_indexer.getComponent<Samurai.UI.cMbUIControlButton>("Button");
				
				// The loader must supply at least ICON_NUM hex icons, or this index throws.
				icon.Icon = HexIcon[i];
				CSTransform.SetParentNoChangeLocalTransform(icon.Icon.Object, icon.Root, true);
				
				// Slots stay hidden until a fill method shows them.
				icon.Hide();
				
				m_Icon[i] = icon;
			}
			GameObject.Destroy(additionalSrc);
			additionalSrc = null;
			
			m_Cursor = m_Indexer.getComponent<UISprite>("Cursor");
			
			// With KunoichiMode still false this calls UIMain.showSkillInfo, so UIMain must
			// already be assigned.
			SelectCommand(0);
			
			ShowInit();
		}
		
		//============================================================
		public override void Start()
		{
			InitializeEnd();
		}
		
		//============================================================
		public override void Update()
		{
			// Slot presses are ignored before Start has called InitializeEnd and while IsPlaying
			// is true.
			if( ! IsInitialize )	return;
			if( IsPlaying )			return;
			
			// Only the lowest-numbered pressed slot is taken in a frame because of the break.
			if( m_UIMain.isShowCommand() == true )
			{
				for( int i = 0; i < ICON_NUM; i ++ )
				{
					if( m_Icon[i].Button.Pressed == true )
					{
						SelectCommand(i);
						break;
					}
				}
			}
		}
		
		//============================================================
		public override void Show( float delay = 0.0f )
		{
			base.Show( delay );
		}

		//============================================================
		public override void Hide( float delay = 0.0f )
		{
			base.Hide( delay );
		}
		
		public void setKunoichi(cKunoichi kunoichi)
		{
			// The format pads to two digits, so an ID of 5 gives "co_switch05".
			m_KunoichiSpriteName = string.Format("co_switch{0:D2}", (int)kunoichi.ID );
			
			// The name is stored first, so calling this before Awake still takes effect once
			// KunoichiMode is set.
			if( m_SwSprite != null )
			{
				m_SwSprite.spriteName = m_KunoichiSpriteName;
			}
		}
		
		public bool isSwitchButtonPressed()
		{
			// Returns false while IsPlaying is true or while setSwitchEnable has disabled the
			// button.
			if (IsPlaying) 		return false;
            
			if( m_SwButton.enabled == false )	return false;
			return m_SwButton.Pressed;
		}

		//============================================================
		// スイッチ可能
		//============================================================
		public void setSwitchEnable(bool enable)
		{
			// Disabling also makes isSwitchButtonPressed return false; the root stays hidden in
			// skip mode even when enabled.
			m_SwButton.enabled = enable;
			CSTransform.SetSafeActive( m_SwitchRoot.gameObject, (enable && (! m_SkipMode )) );
			m_SwSprite.enabled = enable;
		}
		
		//============================================================
		// スキップボタン
		//============================================================
		public bool isSkipButtonPressed()
		{
			if (IsPlaying) 		return false;
            
			if( m_SkipButton.enabled == false )	return false;
			return m_SkipButton.Pressed;
		}
		
		//============================================================
		// なんかボタンが押されてないかチェックするのか...
		//============================================================
		public bool GetAnyCommandPressed()
		{
			// Checks all seven slot buttons without regard to m_CommandNum.
			for( int i = 0; i < ICON_NUM; i ++ )
			{
				if( m_Icon[i].Button.Pressed == true )
				{
					return true;
				}
			}
			return false;
		}
		
		//============================================================
		// コマンドを選択する
		//============================================================
		private void SelectCommand( int index )
		{
			// The index is stored even when out of range; the cursor is then hidden and no info
			// panel is refreshed.
			m_SelectedIndex = index;
			
			if( m_SelectedIndex < ICON_NUM && 0 <= m_SelectedIndex )
			{
				CSTransform.SetSafeActive( m_Cursor.gameObject, true );
				// Parenting the cursor to the slot root makes it appear at that slot.
				CSTransform.SetParentNoChangeLocalTransform( m_Cursor.gameObject, m_Icon[index].Root, true );
				bool isCollabo = m_Icon[index].Icon.IsShowCost;
				// A slot showing a cost gets a cursor height of 126, any other slot 122.
				m_Cursor.height = !isCollabo ? CursorHeight_Short : CursorHeight_Tall;
				
				// The info panel follows the current KunoichiMode flag, not the kind of data in
				// the icon.
				if( KunoichiMode )
				{
					UIMain.showKunoichiCommandInfo();
				}
				else
				{
					UIMain.showSkillInfo();
				}
			}
			else
			{
				CSTransform.SetSafeActive( m_Cursor.gameObject, false );
			}
		}
		
		//============================================================
		public int GetSelectedIndex()
		{
			return m_SelectedIndex;
		}
		
		//============================================================
		public void SetSelectedIndex( int index )
		{
			// Only stores the index; unlike SelectCommand it neither moves the cursor nor
			// refreshes the info panel.
			m_SelectedIndex = index;
		}
		
		//============================================================
		public cCommandActionData	GetActionCommand()
		{
			if( m_SelectedIndex < ICON_NUM && 0 <= m_SelectedIndex )
				return m_Icon[ m_SelectedIndex ].Icon.IconData;
			return null;
		}
		
		//============================================================
		public cKunoichiCommandData	GetKunoichiCommand()
		{
			if( m_SelectedIndex < ICON_NUM && 0 <= m_SelectedIndex )
				return m_Icon[ m_SelectedIndex ].Icon.IconDataKunoichi;
			return null;
		}
		
		//============================================================
		public int GetSamuraiIndexDirect()
		{
			// UserData holds the deck position that SetActionCommandMulti stores for samurai and
			// custom icons.
			if( m_SelectedIndex < ICON_NUM && 0 <= m_SelectedIndex )
				return m_Icon[ m_SelectedIndex ].Icon.UserData;
			return 0;
		}
		
		//============================================================
		public bool isEnableActionCommandDirect()
		{
			if( m_SelectedIndex < ICON_NUM && 0 <= m_SelectedIndex )
				return m_Icon[ m_SelectedIndex ].Icon.isUseable;
			return false;
		}
		
		//============================================================
		public void	ResetActionCommand()
		{
			// Clears every loader hex icon and skips null entries; slot visibility is left
			// unchanged.
			foreach(var icon in HexIcon )
			{
				if( icon == null )	continue;
				
				icon.setEmpty();
			}
		}
		
		//============================================================
		private void SetGaugeDisp( cPrefabControllerCommonUIHexIcon targetIcon , int index )
		{
			// Slots 0 and 1 never show a gauge; from slot 2 the gauge shows and SetMax receives
			// the icon's isUseable flag.
			if( index >= 2 )
			{
				targetIcon.GaugeDisp=true;
				targetIcon.SetMax( targetIcon.isUseable );
			}
			else
			{
				targetIcon.GaugeDisp=false;
			}
		}
		
		//============================================================
		/// SET SKILL
		//============================================================
		public void SetActionCommand(cSamurai samurai)
		{
			m_CommandNum = 0;
			
			cKunoichi		player_kunoichi = ParamManager.Player.Kunoichi;
			
			// The fill ratio is MP over MPMax, so 30 of 120 gives 0.25, and an MPMax of 0 gives 0
			// so that no division by zero happens.
			m_MPGauge.power = (player_kunoichi.MPMax == 0) ? 0.0f : ((float)player_kunoichi.MP / (float)player_kunoichi.MPMax );
			m_MPNumber.text = player_kunoichi.MP.ToString();
			
			// Every slot is hidden first so slots from an earlier fill do not stay visible.
			for( int i = 0; i < 7; i ++ )
			{
				m_Icon[i].Hide();
			}
			
			SkipMode = false;
			
			bool isCollabo = false;
			// Collabo needs quest data whose collabo kunoichi equals the player's kunoichi.
			if( samurai.Data.QuestData != null && samurai.Data.QuestData.CollaboQuestKunoichi == player_kunoichi.ID )
			{
				isCollabo = true;
			}
			
			// Source index i walks all seven commands while pos only advances for shown ones: if
			// command 0 is None, command 1 lands in slot 0 and the next non-None command lands in
			// slot 1.
			for( int i = 0; i < ICON_NUM; i ++ )
			{
				int pos = m_CommandNum;
				if( pos >= m_Icon.Length )	break;		// 配置してはいけない＆ここから下は空アイコン
				
				var icon = m_Icon[ pos ].Icon;           
					eCommandAction		ca = samurai.getCommandAction( i, false );
					
					// The data is looked up before the collabo override and is only used when ca
					// stays non-None.
					cCommandActionData	comm_data = ParamManager.getCommandActionData( ca );
					
					// コラボスキル以外ならNone
					if( i == ICON_COLLABO && ! isCollabo )
					{
						ca = eCommandAction.None;
					}
					
					if( ca != eCommandAction.None )
					{					
						// The usability check takes the source index i, not the packed slot.
						icon.setIconData( comm_data, samurai, true, true );

						if ( i==1 && i==0 ){
							icon.isEnable = true;
						}else{
							icon.isEnable = samurai.checkCommandActionUsable(i);
						}
						// The gauge rule uses the packed slot pos, so a command moved into slot 0
						// or 1 loses its gauge.
						SetGaugeDisp( icon, pos );
						icon.setBanStatus(samurai);

						// Source index 6 (ICON_COLLABO) gets the collabo marker.
						if( i == 6 )
						{
							icon.dispCollabo(true);
						}
						
						m_Icon[ pos ].Show();
						m_CommandNum ++;
					}
			}
			// snapBG runs after m_CommandNum is final; seven shown commands switch to the collabo
			// background.
			snapBG();
			
			
			// The menu opens with packed slot 1 selected, which also refreshes the info panel.
			SelectCommand( 1 );
			
		}
		
		//============================================================
		/// SET FOR KUNOICHI
		//============================================================
		public void SetKunoichiCommand(cKunoichi kunoichi,bool escape,bool aliveLeader, bool tower)
		{
			m_CommandNum = 0;
			
			m_MPGauge.power = (kunoichi.MPMax == 0) ? 0.0f : ((float)kunoichi.MP / (float)kunoichi.MPMax );
			m_MPNumber.text = kunoichi.MP.ToString();
			
			for( int i = 0; i < 7; i ++ )
			{
				m_Icon[i].Hide();
			}
			
			// Source commands are read for every loader hex icon index, and the target slot is the
			// next free one, m_CommandNum.
			for( int i = 0; i < HexIcon.Length; i ++ )
			{   
				eKunoichiCommand	kc = kunoichi.getCommandFromBattle( i );

				// The icon is taken and un-grayed before the None check, so a None command resets
				// the gray state of the next free slot without using it.
				var icon = m_Icon[m_CommandNum].Icon;
				icon.setGray(false);
				
				if( kc != eKunoichiCommand.None )
				{
					cKunoichiCommandData	comm_data = null;
					// The Max command gets a placeholder data object carrying only its ID instead
					// of a table lookup.
					if (kc != eKunoichiCommand.Max){
						comm_data = ParamManager.getKunoichiCommandData( kc );
					} else {
						comm_data = new cKunoichiCommandData(null);
						comm_data.ID = eKunoichiCommand.Max;
						icon.isEnable=!tower;
					}
					icon.setIconData( comm_data, kunoichi, true, true );

					// Source indices from 2 up cost MP: enablement follows aliveLeader and the
					// gauge follows the packed slot; indices 0 and 1 always count as having enough
					// MP and are disabled only in tower mode.
					if( i>=2 ){
						icon.EnoughMP = kunoichi.MP >= comm_data.MP;
						icon.isEnable = aliveLeader;
						icon.GaugeDisp=true;
						SetGaugeDisp( icon , m_CommandNum );
					} else {
						icon.EnoughMP = true;
						icon.isEnable = !tower;
						icon.GaugeDisp=false;
					}
// Command No001 overrides both branches, and its enablement comes from escape alone.
if( kc == eKunoichiCommand.No001 )		icon.isEnable = escape;
					
					// Kunoichi commands get no samurai-based ban state.
					icon.setBanStatus((cSamurai)null);
					
					m_Icon[ m_CommandNum ].Show();
					m_CommandNum ++;
				}
			}
			snapBG();
			
			// 現状は何を選択するという初期値は無いらしい
			SelectCommand( -1 );
		}
		
        private cCommandActionData getCommandActionDataMulti(eCommandAction ca)
        {
            cCommandActionData comm_data = ParamManager.getCommandActionData(ca);
            return comm_data;
        }

        /// <summary>
        /// Fixed layout: slot 0 is escape (No001), slot 1 is command No666, then one command per
        /// non-friend deck samurai and then one custom command per non-friend deck samurai. It
        /// writes HexIcon[index] directly, which is the same object as m_Icon[index].Icon after
        /// Awake.
        /// </summary>
        public void SetActionCommandMulti(cKunoichi kunoichi, bool escape, bool show = true)
        {
            int index=0;

            // 表示するかのフラグはActionCommandも流用しているので
            if (show) for (int i = 0; i < 7; i++) m_Icon[i].Hide();

            bool blindness = false;
            bool banPhysical = false;
            bool banMagic = false;
            // Incapacitate, Confuse or Angry all set the blindness flag; the three flags go to the
            // No666 icon and every samurai icon but not to escape.
            if (kunoichi.BattleStatusMulti != null)
            {
                foreach (cBattleStatus status in kunoichi.BattleStatusMulti)
                {
                    if (status != null)
                    {
                        if (status.ID == eBattleStatus.Incapacitate || status.ID == eBattleStatus.Confuse || status.ID == eBattleStatus.Angry)
                        {// 暗闇
                            blindness = true;
                        }
                        if (status.ID == eBattleStatus.Ban_Physical)
                        {// 物理禁止
                            banPhysical = true;
                        }
                        if (status.ID == eBattleStatus.Ban_Magic)
                        {// 魔法禁止
                            banMagic = true;
                        }
            	    }
                }
            }

            // 逃げる
            HexIcon[index].setIconData(ParamManager.getKunoichiCommandData(eKunoichiCommand.No001), (cKunoichi)null, false, true);
            HexIcon[index].EnoughMP = true;
            HexIcon[index].isEnable = escape;
            HexIcon[index].GaugeDisp = false;
            // Escape is never marked as banned.
            HexIcon[index].setBanStatus(false, false, false);
            m_Icon[index].Show();
            index++;

            // 攻撃
            HexIcon[index].setIconData(getCommandActionDataMulti(eCommandAction.No666), (cSamurai)null, false, true, false);
            HexIcon[index].EnoughMP = true;
            HexIcon[index].isEnable = true;
            HexIcon[index].GaugeDisp = false;
            HexIcon[index].setBanStatus(blindness, banPhysical, banMagic);
            m_Icon[index].Show();
            index++;

            // 侍アイコン
            try {
                // Any exception inside this loop stops the remaining deck positions, is logged,
                // and the custom section still runs.
                for (int i = 0; i < 4; i++)
                {
                    cSamurai samurai = ParamManager.Player.Deck.getSamurai(i);
                    if (samurai == null)
                    {
                        continue;
                    }
                    if (samurai.Friend)
                    {
                        continue;
                    }
                    eCommandAction ca;
                    int commandMultiIndex = samurai.getCommandActionMultiIndex();
                    ca = samurai.getCommandAction(commandMultiIndex, false);
                    cCommandActionData comm_data = getCommandActionDataMulti(ca);

                    if (ca != eCommandAction.None)
                    {
                        HexIcon[index].setIconData(comm_data, (cSamurai)null, false, true, false);
                        // Each icon compares that samurai's own MP with the command cost: MP 20
                        // against a cost of 25 leaves it disabled.
                        HexIcon[index].EnoughMP = samurai.MP >= comm_data.MP;
                        HexIcon[index].isEnable = HexIcon[index].EnoughMP;
                        HexIcon[index].GaugeDisp = true;
                        // Index is at least 2 here, so SetGaugeDisp always turns the gauge on.
                        SetGaugeDisp(HexIcon[index], index);
                        HexIcon[index].setBanStatus(blindness, banPhysical, banMagic);
                        HexIcon[index].dispLock(false);
                        // The deck position is stored for GetSamuraiIndexDirect to return when
                        // this slot is selected.
                        HexIcon[index].UserData = i;

                        m_Icon[index].Show();
                        index++;
                    }
                }
            }
            catch (System.Exception err)
            {
                Debug.LogInfo(err.Message);
            }

            // カスタムアイコン
            try {
                for (int i = 0; i < 4; i++)
                {
                    cSamurai samurai = ParamManager.Player.Deck.getSamurai(i);
                    if (samurai == null)
                    {
                        continue;
                    }
                    if (samurai.Friend)
                    {
                        continue;
                    }
                    eCommandAction ca;
                    int commandMultiCustomIndex = samurai.getCommandActionMultiCustomIndex();
                    ca = samurai.getCommandAction(commandMultiCustomIndex, false);
                    cCommandActionData comm_data = getCommandActionDataMulti(ca);

                    if (ca != eCommandAction.None)
                    {
                        HexIcon[index].setIconData(comm_data, (cSamurai)null, false, true, false);
                        HexIcon[index].EnoughMP = samurai.MP >= comm_data.MP;
                        HexIcon[index].isEnable = HexIcon[index].EnoughMP;
                        HexIcon[index].GaugeDisp = true;
                        SetGaugeDisp(HexIcon[index], index);
                        HexIcon[index].setBanStatus(blindness, banPhysical, banMagic);
                        HexIcon[index].UserData = i;

                        m_Icon[index].Show();
                        index++;
                    }
                }
            }
            catch (System.Exception err)
            {
                Debug.LogInfo(err.Message);
            }

            // 初期化  
            m_CommandNum = index;

            snapBG();
        }
		
		
		/// 技：マルチ戻る用オブジェクトを置く
		public void setMultiStandbyObject( cPrefabControllerBattleUIMainMultiNext multi_standby )
		{
			// A null object is ignored and nothing is shown or hidden.
			if( multi_standby == null )	return;
			
			foreach(var icon in HexIcon )
			{
				if( icon == null )	continue;
				if( icon.IconData == null ) continue;
				
				// The first hex icon carrying command No666 gets the standby object attached and
				// shown; if none carries it, the object is detached and hidden.
				if( icon.IconData.ID == eCommandAction.No666 )
				{
					multi_standby.setParentIcon(icon);
					multi_standby.Show(0.0f);
					return;
				}
				
			}
			multi_standby.setParentIcon(null);
			multi_standby.Hide(0.0f);
			return;
		}
		
		
		/// 技：続行用オブジェクトを配置
		public void setMultiNextObject( cPrefabControllerBattleUIMainMultiNext multi_next )
		{
			// Attaches to the hex icon at the current selection; a null entry leaves multi_next
			// where it was.
			var icon = HexIcon[ m_SelectedIndex ];
			
			if ( icon != null )
			{
				multi_next.setParentIcon(icon);
			}
		}
		
		private void snapBG()
		{
			
			// Fewer than seven commands use the normal background and anchor; exactly seven use
			// the collabo pair, and both roots move together so the skip/switch position matches.
			if( m_CommandNum < 7 ){
				CSTransform.SetSafeActive(m_BG, true );
				CSTransform.SetSafeActive(m_BGCollabo, false );
				
				CSTransform.SetParentNoChangeLocalTransform( m_SwitchRoot, m_SwAnchor, true );
				CSTransform.SetParentNoChangeLocalTransform( m_SkipRoot, m_SwAnchor, true );
				
			}else{
				CSTransform.SetSafeActive(m_BG, false );
				CSTransform.SetSafeActive(m_BGCollabo, true );
				
				CSTransform.SetParentNoChangeLocalTransform( m_SwitchRoot, m_SwAnchorCollabo, true );
				CSTransform.SetParentNoChangeLocalTransform( m_SkipRoot, m_SwAnchorCollabo, true );
			
			}
		
		}
		
	}
}
