/*
 * Drives one slot in a party-edit member list. Awake finds the slot's child objects by name,
 * SetSamurai fills the slot from a samurai or turns it into a gray, disabled blank, and Update
 * samples the slot button and any attached command buttons each frame so callers can read Press,
 * Hold and CommandIndex afterwards. SetSamurai takes a thumbnail atlas reference on the samurai,
 * and ResetSamurai gives it back; ResetSamurai runs at the start of every SetSamurai and in
 * OnDestroy, so each reference taken is released once. To animate the slot, assign MoveTarget,
 * which records the current position as the start, then call Move with t rising from 0 to 1.
 */
using System;

using UnityEngine;

using Samurai.UI;

//========================================
// カスタム
//----------------------------------------
// 編成・仲間変更: 侍
//========================================
namespace Samurai.App.Common
{
	/// <summary>
	/// 編成・仲間変更用の侍項目
	/// </summary>
	public class cPrefabControllerCommonUIMemberChangeOne : aPrefabController
	{
		//------------------------------
		// 固定
		//------------------------------
		private const int		ComMax		= 4;
		/// <summary>
		/// Background sprite names: BaseSub is used for a sub member and for an empty slot,
		/// BaseMain for a filled main slot.
		/// </summary>
		private const string	BaseMain	= "base_samurai";
		private const string	BaseSub		= "base_samurai_gray";

		//------------------------------
		// プロパティ
		//------------------------------
		public bool Press
		{
			// True only on a frame where Update saw the button in its Release state; it is
			// recomputed on every frame.
			get { return m_Press; }
		}

		public bool Hold
		{
			get { return m_Hold; }
		}

		public int CommandIndex
		{
			// Set to -1 when no command button is pressed; if several report Press on the same
			// frame, the highest slot index wins because the loop overwrites it.
			get { return m_CommandIndex; }
		}

		public cSamurai Samurai
		{
			get { return m_Samurai; }
		}

		public bool Sub
		{
			get { return m_Sub; }
			// The background is restyled only when the value really changes and a samurai is set,
			// so an empty slot keeps the gray look that SetSamurai gave it.
			set
			{
				if(m_Sub != value){
					m_Sub = value;
					if(m_Samurai != null){
						m_Base.spriteName = m_Sub ? BaseSub : BaseMain;
						m_Base.color      = Color.white;
					}
				}
			}
		}

		public Vector3 MoveTarget
		{
			get { return m_MoveTarget; }
			set
			{
				m_MoveTarget = value;
				// The start point is the world position at the moment the target is assigned, so
				// Move(0) puts the slot back where it stood then, not where it began earlier.
				m_MoveNow    = Object.transform.position;
			}
		}

		//------------------------------
		// 内部変数
		//------------------------------
		private cMbUIControlButton	m_Button;
		private GameObject			m_Select;
		private GameObject			m_Disable;
		private GameObject			m_Thumbnail;
		private GameObject          m_Blank;
		private GameObject          m_HPMP;
		/// <summary>
		/// One anchor per command slot, 0 to 3, filled from the children Com1 to Com4.
		/// </summary>
		private GameObject[]		m_Com = new GameObject[ComMax];
		private UISprite			m_Figure;
		private UISprite			m_Leader;
		private UISprite			m_Base;
		private UISprite            m_Element;
		private UILabel             m_HPNow;
		private UILabel             m_HPMax;
		private UILabel             m_MPNow;
		private UILabel             m_MPMax;

		private cSamurai m_Samurai;
		private cUIAtlas m_Atlas;

		private Vector3					m_MoveNow;
		private Vector3					m_MoveTarget;
		/// <summary>
		/// Entries stay null until SetCommand fills them; Update skips null entries.
		/// </summary>
		private cPrefabControllerCommonUICommandSkillButton[]	m_Command = new cPrefabControllerCommonUICommandSkillButton[ComMax];

		private bool	m_Sub;
		private bool	m_Press;
		private bool	m_Hold;
		private int		m_CommandIndex;

		//------------------------------
		// コンストラクタ
		//------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerCommonUIMemberChangeOne( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// 最初の呼び出し
		/// </summary>
		public override void Awake()
		{
			// オブジェクト取得
			cMbUIControlIndexer indexer	= Object.GetComponent<cMbUIControlIndexer>();
			m_Button      = indexer.getGameObject( "Button"   ).GetComponent<cMbUIControlButton>();
			m_Figure      = indexer.getGameObject( "Figure"   ).GetComponent<UISprite>();
			m_Leader      = indexer.getGameObject( "Leader"   ).GetComponent<UISprite>();
			m_Element     = indexer.getGameObject( "Element"  ).GetComponent<UISprite>();
			m_Base        = indexer.getGameObject( "Base"     ).GetComponent<UISprite>();
			m_Select      = indexer.getGameObject( "Select"   );
			m_Disable     = indexer.getGameObject( "Disable"  );
			m_Thumbnail   = indexer.getGameObject( "Thumbnail"  );
			m_Blank       = indexer.getGameObject( "Blank"  );
			m_HPMP        = indexer.getGameObject( "HPMP"  );
			m_Com[0]      = indexer.getGameObject( "Com1"     );
			m_Com[1]      = indexer.getGameObject( "Com2"     );
			m_Com[2]      = indexer.getGameObject( "Com3"     );
			m_Com[3]      = indexer.getGameObject( "Com4"     );
			m_HPNow       = indexer.getGameObject( "HPNow"    ).GetComponent<UILabel>();
			m_MPNow       = indexer.getGameObject( "MPNow"    ).GetComponent<UILabel>();
			m_HPMax       = indexer.getGameObject( "HPMax"    ).GetComponent<UILabel>();
			m_MPMax       = indexer.getGameObject( "MPMax"    ).GetComponent<UILabel>();

			// Both overlays start hidden; SetSamurai shows Disable again for a samurai that cannot
			// be switched.
			CSTransform.SetSafeActive( m_Select, false );
			CSTransform.SetSafeActive( m_Disable, false );

			ShowInit();
		}

		/// <summary>
		/// 描画前処理
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize ){ return; }
			if( IsPlaying ){ return; }

			// Hold and Press come from the same state value, so they are never true on the same
			// frame.
			m_Hold			= (m_Button.State==eBtnState.Hold);
			m_Press			= (m_Button.State==eBtnState.Release);
			// Reset each frame so a press from an earlier frame does not linger.
			m_CommandIndex	= -1;
			for( int i=0; i<ComMax; i++ ){
				if( m_Command[i] != null ){
					if( m_Command[i].Press ){ m_CommandIndex = i; }
				}
			}
		}

		public override void OnDestroy()
		{
			// Releases the thumbnail atlas reference before the base class tears the object down.
			ResetSamurai();
			base.OnDestroy();
		}

		/// <summary>
		/// コンポーネント設定
		/// </summary>
		/// <param name="ofs"></param>
		public void MoveDepth( int ofs )
		{
			// Adds to the current panel depth, so calls add up: depth 10 with ofs 5 gives 15, and
			// a second call with 5 gives 20.
			int depth = Object.GetComponent<UIPanel>().depth;
			            Object.GetComponent<UIPanel>().depth = ofs + depth;
		}

		/// <summary>
		/// 侍の設定
		/// </summary>
		/// <param name="sam"></param>
		/// <param name="sub"></param>
		public void SetSamurai( cSamurai sam, bool sub=false )
		{
			// Releases the previous samurai's atlas first, so refilling a slot does not keep an
			// extra reference.
			ResetSamurai();

			bool set = (sam!=null);

			CSTransform.SetSafeActive( m_Thumbnail, set );
			CSTransform.SetSafeActive( m_Blank, !set );
			CSTransform.SetSafeActive( m_HPMP, set );

			// Written to the field, not through Sub, because the property only restyles on a
			// change and with a samurai set; the background is styled below instead.
			m_Sub = sub;

			// 空項目設定
			if(!set){
				// An empty slot gets input disabled, no leader icon and a gray BaseSub background,
				// and m_Samurai stays null after ResetSamurai.
				m_Button.Mode = eBtnInputMode.Disable;
				CSTransform.SetSafeActive( m_Leader.gameObject, false );
				m_Base.spriteName = BaseSub;
				m_Base.color      = Color.gray;
				return;
			}

			m_Samurai = sam;
			// The reference is taken before the atlas is handed to m_Figure; ResetSamurai clears
			// m_Figure.atlas before releasing it.
			m_Samurai.AddReferenceThumbAtlas();

			m_Figure.atlas      = m_Samurai.getThumbAtlas();
			m_Figure.spriteName = "thumbnail";
			m_HPNow.text        = sam.HP.ToString();
			m_MPNow.text        = sam.MP.ToString();
			m_HPMax.text        = "/" + sam.HPMax.ToString();
			m_MPMax.text        = "/" + sam.MPMax.ToString();
			m_Element.spriteName= Utility.getElementIconName( sam.Element );
			// Current HP or MP is drawn in red when it is zero or below.
			m_HPNow.color       = ( sam.HP <= 0 ) ? Color.red : Color.white;
			m_MPNow.color       = ( sam.MP <= 0 ) ? Color.red : Color.white;

			bool leader=true;
			// Only one icon is shown, chosen in order guest, friend, deck leader; if none of these
			// applies the icon is hidden.
			if     ( sam.Guest  ){ m_Leader.spriteName = "wi_i_pticon_guest";  }
			else if( sam.Friend ){ m_Leader.spriteName = "wi_i_pticon_friend"; }
			else if( sam == ParamManager.Player.Deck.getLeaderSamurai() ){ m_Leader.spriteName = "wi_i_pticon_leader"; }
			else{ leader = false; }
			CSTransform.SetSafeActive( m_Leader.gameObject, leader );

			// A samurai that cannot be switched shows the Disable overlay and its button takes no
			// input.
			bool switchable = sam.isSwitchable();
			CSTransform.SetSafeActive( m_Disable, !switchable );
			m_Button.Mode     = switchable ? eBtnInputMode.Enable : eBtnInputMode.Disable;

			m_Base.spriteName = m_Sub ? BaseSub : BaseMain;
			m_Base.color      = Color.white;
		}

		/// <summary>
		/// 侍の削除
		/// </summary>
		private void ResetSamurai()
		{
			if(m_Samurai != null){
				m_Figure.atlas = null;
				m_Samurai.releaseThumbAtlas();
				m_Samurai = null;
			}
		}

		/// <summary>
		/// 選択貼り付け
		/// </summary>
		/// <param name="sel"></param>
		public void Select( bool sel )
		{
			CSTransform.SetSafeActive( m_Select, sel );
		}

		/// <summary>
		/// 位置変更
		/// </summary>
		/// <param name="t"></param>
		public void Move( float t )
		{
			// Vector3.Lerp clamps t to 0..1: t 0 is the recorded start, 1 is MoveTarget, 0.5 is
			// halfway.
			Object.transform.position = Vector3.Lerp( m_MoveNow, m_MoveTarget, t );
		}

		/// <summary>
		/// コマンドのセット
		/// </summary>
		/// <param name="index"></param>
		/// <param name="prefab"></param>
		public void SetCommand( int index, cPrefabControllerCommonUICommandSkillButton prefab )
		{
			// An index outside 0..3 is ignored and the prefab is left untouched.
			if( index<0 || index>=ComMax ){ return; }
			// The button becomes a child controller, then sits at the Com anchor's origin at unit
			// scale, so it takes the anchor's placement.
			AddChildPrefabController( prefab );
			prefab.Object.transform.parent        = m_Com[index].transform;
			prefab.Object.transform.localPosition = Vector3.zero;
			prefab.Object.transform.localScale    = Vector3.one;

			// Stored so Update can poll its Press flag.
			m_Command[index] = prefab;
		}

		/// <summary>
		/// コマンドの位置取得
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Vector3 getCommandPosition( int index )
		{
			// The index must be 0 to 3; unlike SetCommand, nothing checks it here.
			return m_Com[index].transform.position;
		}
	}
}
