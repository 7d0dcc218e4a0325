/*
 * A confirmation dialog for using skip tickets on a quest, offering one skip or a multi-skip.
 * Create builds the stamina gauge and item thumbnail children, then the dialog prefab, and
 * attaches the children to slots found in Awake. SetUp finds the player's matching ticket, fills
 * the labels and works out the multi-skip count and button state. Execute shows the dialog and
 * polls the press flags set by Update until a choice is made. Choosing stamina cure opens the
 * stamina shortage dialog and reruns SetUp. The result goes into SkipCount (0 means cancel). The
 * call order is Create, SetUp, then Execute.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIQuestSkipTicketConfirmDlg : aPrefabController
	{
		private const int TICKET_COST_ONE_SKIP = 1;
		private const int SKIP_COUNT_ONE_SKIP = 1;
		private const int TICKET_COST_MAX = 10;
		private const int SKIP_COUNT_MAX = 10;
		private const int SKIP_COUNT_MULTI_SKIP_MIN = 2;
		/// <summary>
		/// Only a starting value; SetUp replaces it with a count between 2 and 10 whenever the
		/// multi button is shown.
		/// </summary>
		private int m_MultiSkipCount = SKIP_COUNT_MAX;

		private Common.cPrefabControllerCommonItemThumb m_ItemThumb;
		private Common.cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;
		private GameObject m_StaminaParent;

		private Samurai.UI.cMbUIControlButton m_CloseButton;
		private bool m_PressClose;

		private Samurai.UI.cMbUIControlButton m_BackFilterButton;
		private bool m_PressBackFilter;

		private UILabel m_ItemName;
		private UILabel m_ItemCount;
		private GameObject m_ThumbRoot;
		private UILabel m_DlgText;

		private Samurai.UI.cMbUIControlButton m_ExecOneButton;
		private bool m_PressExecOne;
		private UILabel m_ExecOneTicketCost;
		private UILabel m_ExecOneSkipCount;
		private UILabel m_ExecOneStaminaCost;
		private Vector3 m_ExecOneObjPos;

		private Samurai.UI.cMbUIControlButton m_ExecMultiButton;
		private bool m_PressExecMulti;
		private UILabel m_ExecMultiTicketCost;
		private UILabel m_ExecMultiSkipCount;
		private UILabel m_ExecMultiStaminaCost;

		/// <summary>
		/// When true, releasing the multi button means buy stamina rather than skip; PressExecMulti
		/// and PressStaminaCure split the same press on this flag.
		/// </summary>
		private bool m_StaminaCureEnable;
		private GameObject m_StaminaCureText;

		/// <summary>
		/// True from the start of HideAndReleaseAtlas until the thumbnail atlas has been released;
		/// a following Execute waits on it.
		/// </summary>
		private bool m_IsHidePlaying;

		private int m_SkipCount;
		/// <summary>
		/// Close also counts the backdrop filter and the base class's back button.
		/// </summary>
		public bool PressClose{ get{ return m_PressClose || m_PressBackFilter || this.BackButton; } }
		public bool PressExecOne{ get{ return m_PressExecOne; } }
		public bool PressExecMulti { get { return m_PressExecMulti && (! m_StaminaCureEnable); } }
		public bool PressStaminaCure { get { return m_PressExecMulti && m_StaminaCureEnable; } }
		public bool IsHidePlaying { get { return m_IsHidePlaying; } }
		public int SkipCount { get { return m_SkipCount; } }

		private Common.cQuestInfomation m_QuestInfo;
		private Common.eQuestDifficulty m_Difficulty;
		private Common.cFriend m_Friend;

		public cPrefabControllerHomeUIQuestSkipTicketConfirmDlg( aSceneController parentScene ) : base( parentScene ) {}

		public System.Collections.IEnumerator Create()
		{
			m_UIStaminaGauge = new Common.cPrefabControllerCommonUIStaminaGauge( ParentScene );
			// The children are created before the dialog prefab, but they can only be parented
			// after it exists, because their slot objects are found in Awake.
			yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create( false, false, eLayer.UI_Over ) );

			m_ItemThumb = new Common.cPrefabControllerCommonItemThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_ItemThumb.create(eLayer.UI_Over));

			cResourceManager rm = ParentScene.ResourceManager;

			// プレハブの読み込みです
			cAssetBundle prefab_data_bundle = rm.Load( "UI/Home/UIQuestSkipTicketConfirmDlg", false );
			while( prefab_data_bundle.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( prefab_data_bundle.Object, this, eLayer.UI_Over );
			prefab_data_bundle.Unload( false );

			// The gauge is registered as a child, moved under the stamina slot and reset to the
			// slot's origin at 1:1 scale.
			AddChildPrefabController( m_UIStaminaGauge );
			m_UIStaminaGauge.Object.transform.parent = m_StaminaParent.transform;
			m_UIStaminaGauge.Object.transform.localPosition = Vector3.zero;
			m_UIStaminaGauge.Object.transform.localScale = Vector3.one;

			// The thumbnail is attached under ThumbRoot and its local transform is reset before it
			// is registered as a child.
			m_ItemThumb.setRootObject(m_ThumbRoot, false, true);
			m_ItemThumb.Object.transform.localPosition=Vector3.zero;
			m_ItemThumb.Object.transform.localScale = Vector3.one;
			AddChildPrefabController( m_ItemThumb );
		}

		public System.Collections.IEnumerator SetUp( Common.cQuestInfomation info, Common.eQuestDifficulty difficulty, Common.cFriend friend )
		{
			m_QuestInfo = info;
			m_Difficulty = difficulty;
			m_Friend = friend;

			Common.cItem ticket = null;
			Common.cPlayer player = GameManager.ParamManager.Player;
			System.Collections.Generic.List< Common.cItem > ticket_list = player.ItemList.getCategoryList(Common.eItemCategory.SkipTicket);
			// Takes the first ticket in the player's SkipTicket items whose ID matches the quest;
			// the lines below dereference ticket, so the player must hold a matching one.
			for( int i = 0; i < ticket_list.Count; ++i )
			{
				if( ticket_list[i].SkipTicket.ID == info.SkipTicket )
				{
					ticket = ticket_list[i];
					break;
				}
			}

			m_ItemThumb.setItem( ticket, Common.eItemThumbType.Simple );
			m_ItemThumb.setButtonMode(eBtnInputMode.NoInput);
			yield return cGameManager.StartCoroutine( m_ItemThumb.loadAtlas() );

			m_ItemName.text = ticket.Name;
			m_ItemCount.text = ticket.Count.ToString();

			// Having a friend selects a different dialog text.
			if( m_Friend == null ) {
				m_DlgText.text = Text.Get( "HomeQuestSkipConfirmDlgText" );
			} else {
				m_DlgText.text = Text.Get( "HomeQuestSkipConfirmDlgText_new" );
			}

			int ap_cost = info.getAP( difficulty );
			int entry_max = info.getEntryLimit( difficulty );
			// With entry_max 0 the remaining count comes out zero or negative; the limit test
			// below skips it, which treats 0 as no entry limit.
			int entry_remain = entry_max - info.getEntryCount( difficulty );

			string num_format = Text.Get( "HomeQuestSkipConfirmDlgNumFormat" );
			string num_format_red = Text.Get( "HomeQuestSkipConfirmDlgNumFormat_Red" );

			// 一回だけの場合
			m_ExecOneSkipCount.text = string.Format( Text.Get( "HomeQuestSkipConfirmDlgSkipCountFormat" ), SKIP_COUNT_ONE_SKIP );
			m_ExecOneTicketCost.text = string.Format( num_format, TICKET_COST_ONE_SKIP );
			m_ExecOneStaminaCost.text = string.Format( num_format, ap_cost);


			// With exactly one entry left, the one-skip button is centred at x 0 on its original y
			// and the multi-skip row is hidden. This early exit leaves m_MultiSkipCount and
			// m_StaminaCureEnable from any previous SetUp, but the hidden button cannot be
			// pressed.
			if( entry_remain == SKIP_COUNT_ONE_SKIP )
			{
				CSTransform.GetParent(m_ExecOneButton.gameObject).transform.localPosition = new Vector3( 0.0f, m_ExecOneObjPos.y );
				// スキップ回数１のときは複数スキップボタンを非表示にする
				CSTransform.SetSafeActive( CSTransform.GetParent(m_ExecMultiButton.gameObject ), false );
				yield return null;
				yield break;
			}

			// Puts the one-skip button back at its original position captured in Awake and shows
			// the multi-skip row again.
			CSTransform.GetParent(m_ExecOneButton.gameObject).transform.localPosition = m_ExecOneObjPos;
			CSTransform.SetSafeActive( CSTransform.GetParent(m_ExecMultiButton.gameObject), true );

			// 	複数回スキップの回数がチケット数を超えないように調整します
			int skip_count_min = SKIP_COUNT_MAX;
			if( ticket.Count < skip_count_min )
			{
				skip_count_min = ticket.Count;
			}

			// 残り回数以下で調整します
			if( entry_max > 0 && entry_remain < skip_count_min )
			{
				skip_count_min = entry_remain;
			}
			int tmp_skip_count_min = skip_count_min;

			// スタミナが足りて、できる最大を計算する
			for( int i = tmp_skip_count_min; i > 0; i-- )
			{
				if( player.Ap >= i * ap_cost )
				{
					skip_count_min = i;
					break;
				}
			}

			// 1 回しかスキップできない場合
			if( skip_count_min < SKIP_COUNT_MULTI_SKIP_MIN )
			{
				skip_count_min = SKIP_COUNT_MULTI_SKIP_MIN;
			}
			m_MultiSkipCount = skip_count_min;

			// 複数スキップ情報
			bool is_enough_ticket = true;
			bool is_enough_ap = true;
			if( ticket.Count < m_MultiSkipCount )
			{ 
				is_enough_ticket = false; 
			}
			if( player.Ap < ap_cost*m_MultiSkipCount )
			{
				is_enough_ap = false;
			}
			m_ExecMultiSkipCount.text = string.Format( Text.Get( "HomeQuestSkipConfirmDlgSkipCountFormat" ), m_MultiSkipCount );

			string format = !is_enough_ticket ? num_format_red : num_format;
			m_ExecMultiTicketCost.text = string.Format( format, m_MultiSkipCount );

			format = !is_enough_ap ? num_format_red : num_format;
			m_ExecMultiStaminaCost.text = string.Format( format, ap_cost * m_MultiSkipCount);

			// Too few tickets disables the button outright; tickets but too little stamina greys
			// it out and shows the cure text, so a press opens stamina purchase; otherwise it is a
			// plain multi-skip.
			if( !is_enough_ticket )
			{
				// スキップチケットが足りない
				m_ExecMultiButton.Mode = eBtnInputMode.Disable;
				CSTransform.SetSafeActive( m_StaminaCureText.gameObject, false );
			}
			else if( !is_enough_ap )
			{
				// スタミナ回復が必要
				m_ExecMultiButton.Mode = eBtnInputMode.Grayout;
				CSTransform.SetSafeActive( m_StaminaCureText.gameObject, true );
			}
			else
			{
				m_ExecMultiButton.Mode = eBtnInputMode.Enable;
				CSTransform.SetSafeActive( m_StaminaCureText, false );
			}
			// Set from stamina alone, so it is also true when tickets are short; the disabled
			// button keeps it from being acted on.
			m_StaminaCureEnable = !is_enough_ap;
			yield return null;
		}

		public System.Collections.IEnumerator Execute()
		{
			// 非表示中は終わるまで待つ
			while( m_IsHidePlaying )
			{
				yield return null;
			}

			Show(0);
			SoundManager.PlaySE( "se009");

			// 表示終わるまで待つ
			while( IsPlaying )
			{
				yield return null;
			}

			// Flags are checked once per frame in a fixed order: close first, then one skip,
			// multi-skip and stamina cure.
			while( true )
			{
				if( PressClose )
				{
					m_SkipCount = 0;
					break;
				}

				if( PressExecOne )
				{
					m_SkipCount = SKIP_COUNT_ONE_SKIP;
					break;
				}

				if( PressExecMulti )
				{
					m_SkipCount = m_MultiSkipCount;
					break;
				}

				// スタミナ買うよー
				if( PressStaminaCure )
				{
					// After the stamina shortage dialog closes, SetUp runs again with the stored
					// arguments so the count, colours and button state reflect the new stamina.
					yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg( ParentScene, true ) );
					yield return cGameManager.StartCoroutine( SetUp( m_QuestInfo, m_Difficulty, m_Friend ) );
				}

				yield return null;
			}

			// A positive count plays the confirm sound; close or back leaves 0 and plays the
			// cancel sound.
			if( 0 < m_SkipCount )
			{
				// 決定
				SoundManager.PlaySE( "se563" );
			}
			else
			{
				// キャンセル
				SoundManager.PlaySE( "se003" );
			}
			// The hide is started without being awaited, so Execute returns while the dialog is
			// still closing; callers can watch IsHidePlaying.
			cGameManager.StartCoroutine( HideAndReleaseAtlas() );
		}

		public IEnumerator HideAndReleaseAtlas()
		{
			m_IsHidePlaying = true;
			Hide(0);

			// 表示終わるまで待つ
			while( IsPlaying )
			{
				yield return null;
			}

			// The thumbnail atlas is released only after the hide animation, so the icon stays
			// visible while the dialog fades.
			yield return cGameManager.StartCoroutine(m_ItemThumb.releaseAtlas());

			m_IsHidePlaying = false;
		}

		public override void Awake()
		{
			base.m_childHideOff = true;
			Samurai.UI.cMbUIControlIndexer base_control = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			m_CloseButton = base_control.getComponent<Samurai.UI.cMbUIControlButton>( "CloseButton" );
			m_BackFilterButton = base_control.getComponent<Samurai.UI.cMbUIControlButton>( "BackFilter" );

			m_ItemName = base_control.getComponent<UILabel>( "ItemName" );
			m_ItemCount = base_control.getComponent<UILabel>( "ItemCount" );
			m_ThumbRoot = base_control.getGameObject( "ThumbRoot" );

			m_ExecOneButton = base_control.getComponent<Samurai.UI.cMbUIControlButton>( "ExecOneButton" );
			m_ExecOneTicketCost = base_control.getComponent<UILabel>( "ExecOneTicketCost" );
			m_ExecOneSkipCount = base_control.getComponent<UILabel>( "ExecOneSkipCount" );
			m_ExecOneStaminaCost = base_control.getComponent<UILabel>( "ExecOneStaminaCost" );

			m_ExecMultiButton = base_control.getComponent<Samurai.UI.cMbUIControlButton>( "ExecMultiButton" );
			m_ExecMultiTicketCost = base_control.getComponent<UILabel>( "ExecMultiTicketCost" );
			m_ExecMultiSkipCount = base_control.getComponent<UILabel>( "ExecMultiSkipCount" );
			m_ExecMultiStaminaCost = base_control.getComponent<UILabel>( "ExecMultiStaminaCost" );

			// The one-skip button's original position is stored so SetUp can restore it after
			// centring it for a single remaining entry.
			m_ExecOneObjPos = CSTransform.GetParent(m_ExecOneButton.gameObject).transform.localPosition;

			m_StaminaParent = base_control.getGameObject("StaminaParent");
			m_StaminaCureText = base_control.getGameObject( "StaminaCure" );
			m_DlgText = base_control.getComponent<UILabel>( "DlgText" );

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// 初期化を待ち
			if(!IsInitialize){ return; }
			// 表示前
			if(IsPlaying){ return; }

			// Each flag is true only on the frame its button is released; none of them is updated
			// while the dialog is animating.
			m_PressClose = m_CloseButton.State == eBtnState.Release;
			m_PressBackFilter = m_BackFilterButton.State == eBtnState.Release;
			m_PressExecOne = m_ExecOneButton.State == eBtnState.Release;
			m_PressExecMulti = m_ExecMultiButton.State == eBtnState.Release;

		}
	}
}
