/*
 * Drives a debug menu whose UI prefab is loaded and instantiated by Create, with one button per
 * eButton value found by name in Awake, plus ID and count labels and one toggle per samurai type.
 * On each Update it scans the buttons and stores the last one found in the Release state in
 * m_PushButton, or eButton.Max when none is. GetSelectMode turns that stored button into a mode of
 * cPrefabControllerTestUIDebugSelect, and getSamuraiType reports the first checked type toggle.
 */
using UnityEngine;
using System; 
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Test 
{
	/////////////////////////////////////////////////////////////////////////////
	//
	//	Project名前空間
	//	（下層となるライブラリでは、必ず"Samurai." + Project名 を名前空間とする）
	
	/// <summary>
	/// UIデバッグ
	/// </summary>
	public class cPrefabControllerTestUIDebug : aPrefabController
	{
		public const int DemoViewer    = 1;
		public const int PharmacyScene = 2;
		public const int CasinoScene   = 3;

		/// <summary>
		/// Declaration order fixes each button's slot in m_Button, and Max sizes that array. Awake
		/// finds each button by its enum name via ToString, so names below Max must match object
		/// names in the prefab.
		/// </summary>
		private enum eButton
		{
			Samurai = 0,
		    Weapon,
			Gem,
			BoostItem,
			MobileItem,
			EquipItem,
			PartsItem,
			TicketItem,
			MaterialItem,
			WeaponItem,
			GachaPoint,
			Money,
			Kunoichi,
			KunoichiLevel,
			KunoichiCure,
			KunoichiSkin,
			PlayerLevel,
			PlayerMax,
			InviteInit,
			BonusInit,
			LoginDays,
			Friend,
			StockFull,
			SamuraiTrain,
			SamuraiLuck,
			WeaponEffect,
			WeaponBreak,
			ItemCreateReset,
			QuestClearOn,
			QuestClearOff,
			AllQuestClearOn,
			AllQuestClearOff,
			EventItem,
			ContinueItem,
			InheritCode,
			Pharmacy,
			Casino,
			ParamEnable,
			WaveCrawl,
			PvpOpponentSelect,
			DebugQuest,
			Module,
			KunoichiSkinCatalog,
			SamuraiSelect,
			WeaponSelect,
			Exit,
			Demo,
			Max
		};
		/// <summary>
		/// Set on every Update; Max means no button was released this frame.
		/// </summary>
		private eButton m_PushButton;

		/// <summary>
		/// Indexed by (int)eButton.
		/// </summary>
		private cMbUIControlButton[] m_Button;
		private UILabel m_LabelID;
		private UILabel m_LabelCount;
		/// <summary>
		/// Indexed by (int)eSamuraiType and sized by eSamuraiType.Max.
		/// </summary>
		private UIToggle[] m_Types;
		
		private bool m_Yes;
		private cPlayer m_Player;
		
		private int m_Next;
	
		
		public int Next 
		{
			get 
			{ 
				return m_Next; 
			}
		}
		
		#region －－処理－－－

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerTestUIDebug( aSceneController parentScene ) : base ( parentScene ) 
		{
			// Allocated here so Awake can fill them by index.
			m_Button = new cMbUIControlButton[ (int)eButton.Max ];
			m_Types = new UIToggle[ (int)eSamuraiType.Max ];
			m_Player = GameManager.ParamManager.Player;
		}
		
		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator Create() 
		{
			// Loads the UIDebug bundle, yields one frame at a time until loading ends, then
			// instantiates its prefab on the UI layer under this controller.
			cAssetBundle ab = ResourceManager.Load( "UI/Test/UIDebug", false );
			while( ab.IsLoading ) 
			{
				yield return null;
			}

			ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}

		#region 親クラスオーバーライド
		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Awake() 
		{
			// Each slot is filled by searching for the enum name and taking its
			// cMbUIControlButton. Update reads every index below Max, so each slot must be
			// assigned here.
			m_Button[ (int)eButton.Samurai       ] = SearchObjectFromName( eButton.Samurai.ToString()       ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Weapon        ] = SearchObjectFromName( eButton.Weapon.ToString()        ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Gem           ] = SearchObjectFromName( eButton.Gem.ToString()           ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.BoostItem     ] = SearchObjectFromName( eButton.BoostItem.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.MobileItem    ] = SearchObjectFromName( eButton.MobileItem.ToString()    ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.EquipItem     ] = SearchObjectFromName( eButton.EquipItem.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.PartsItem     ] = SearchObjectFromName( eButton.PartsItem.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.TicketItem    ] = SearchObjectFromName( eButton.TicketItem.ToString()    ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.MaterialItem  ] = SearchObjectFromName( eButton.MaterialItem.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.WeaponItem    ] = SearchObjectFromName( eButton.WeaponItem.ToString()    ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.GachaPoint    ] = SearchObjectFromName( eButton.GachaPoint.ToString()    ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Money         ] = SearchObjectFromName( eButton.Money.ToString()         ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Kunoichi      ] = SearchObjectFromName( eButton.Kunoichi.ToString()      ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.KunoichiLevel ] = SearchObjectFromName( eButton.KunoichiLevel.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.KunoichiCure  ] = SearchObjectFromName( eButton.KunoichiCure.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.KunoichiSkin  ] = SearchObjectFromName( eButton.KunoichiSkin.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.PlayerLevel   ] = SearchObjectFromName( eButton.PlayerLevel.ToString()   ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.PlayerMax     ] = SearchObjectFromName( eButton.PlayerMax.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.InviteInit    ] = SearchObjectFromName( eButton.InviteInit.ToString()    ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.BonusInit     ] = SearchObjectFromName( eButton.BonusInit.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.LoginDays     ] = SearchObjectFromName( eButton.LoginDays.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Friend        ] = SearchObjectFromName( eButton.Friend.ToString()        ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.StockFull     ] = SearchObjectFromName( eButton.StockFull.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.SamuraiTrain  ] = SearchObjectFromName( eButton.SamuraiTrain.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.SamuraiLuck   ] = SearchObjectFromName( eButton.SamuraiLuck.ToString()   ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.WeaponEffect  ] = SearchObjectFromName( eButton.WeaponEffect.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.WeaponBreak   ] = SearchObjectFromName( eButton.WeaponBreak.ToString()   ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.ItemCreateReset] = SearchObjectFromName( eButton.ItemCreateReset.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.QuestClearOn  ] = SearchObjectFromName( eButton.QuestClearOn.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.QuestClearOff ] = SearchObjectFromName( eButton.QuestClearOff.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.AllQuestClearOn ] = SearchObjectFromName( eButton.AllQuestClearOn.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.AllQuestClearOff ] = SearchObjectFromName( eButton.AllQuestClearOff.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.EventItem     ] = SearchObjectFromName( eButton.EventItem.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.ContinueItem  ] = SearchObjectFromName( eButton.ContinueItem.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.InheritCode   ] = SearchObjectFromName( eButton.InheritCode.ToString()   ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Pharmacy      ] = SearchObjectFromName( eButton.Pharmacy.ToString()      ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Casino        ] = SearchObjectFromName( eButton.Casino.ToString()        ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.ParamEnable   ] = SearchObjectFromName( eButton.ParamEnable.ToString()   ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.WaveCrawl     ] = SearchObjectFromName( eButton.WaveCrawl.ToString()     ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.PvpOpponentSelect ] = SearchObjectFromName( eButton.PvpOpponentSelect.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.DebugQuest    ] = SearchObjectFromName( eButton.DebugQuest.ToString()   ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Module        ] = SearchObjectFromName( eButton.Module.ToString()   ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.KunoichiSkinCatalog ] = SearchObjectFromName( eButton.KunoichiSkinCatalog.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.SamuraiSelect ] = SearchObjectFromName( eButton.SamuraiSelect.ToString() ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.WeaponSelect  ] = SearchObjectFromName( eButton.WeaponSelect.ToString()  ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Exit          ] = SearchObjectFromName( eButton.Exit.ToString()          ).GetSafeComponent<cMbUIControlButton>();
			m_Button[ (int)eButton.Demo          ] = SearchObjectFromName( eButton.Demo.ToString()          ).GetSafeComponent<cMbUIControlButton>();


			// Both labels are found by path-like names within the instantiated UI.
			m_LabelID = SearchObjectFromName( "ID/Number" ).GetComponent<UILabel>();
			m_LabelCount = SearchObjectFromName( "Count/Number" ).GetComponent<UILabel>();
			
			// Toggles are named "Type" plus the numeric type value, e.g. a type whose value is 2
			// is found as Type2; slots below Attack are not filled.
			for( eSamuraiType i = eSamuraiType.Attack; i < eSamuraiType.Max; ++i ) 
			{
				m_Types[ (int)i ] = SearchObjectFromName( "Type" + (int)i ).GetComponent<UIToggle>();
			}
			
			ShowInit();
		}

		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Start() 
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{  
			if ( !IsInitialize )	{ return; }
			if ( IsPlaying )		{ return; }

			m_PushButton = eButton.Max;

			// The loop never breaks, so when several buttons report Release in one frame, the
			// highest index wins.
			for( int i = 0; i < (int)eButton.Max; ++i ) 
			{
				if( m_Button[ i ].State == eBtnState.Release ) 
				{
					m_PushButton = (eButton)i;
				}
			}
		}
		#endregion	
		
		
		private eSamuraiType getSamuraiType()
		{
			// Returns the first checked toggle from Attack upward, or None when none is checked.
			for( int i = (int)eSamuraiType.Attack; i < (int)eSamuraiType.Max; ++i ) 
			{
				if( m_Types[ i ].value == true ) 
				{
					return (eSamuraiType)i;
				}
			}
			return eSamuraiType.None;
		}
		
		public void setYesNo( bool yes ) 
		{
			m_Yes = yes;
		}

		/// <summary>
		/// 実行
		/// </summary>
		public IEnumerator Execute() 
		{
			yield return null;
		}

		
		/// <summary>
		/// 現在選択されているものを返す
		/// </summary>
		private cPrefabControllerTestUIDebugSelect.Mode GetSelectMode()
		{
			// Only the three select buttons map to their own modes. Every other value, including
			// Max when nothing was pressed, ends at the SamuraiSelect fallback below.
			switch( m_PushButton ) 
			{
				// サムライ選択
				case eButton.SamuraiSelect:
					return cPrefabControllerTestUIDebugSelect.Mode.SamuraiSelect;
					
				// 武器選択
				case eButton.WeaponSelect:
					return cPrefabControllerTestUIDebugSelect.Mode.WeaponSelect;
				
				case eButton.PvpOpponentSelect:
					return cPrefabControllerTestUIDebugSelect.Mode.PvpOpponentSelect;
					
				// These two cases share the default path and so also return SamuraiSelect.
				case eButton.DebugQuest:
				case eButton.KunoichiSkinCatalog:
				default:
					break;
			}
			
			return cPrefabControllerTestUIDebugSelect.Mode.SamuraiSelect;
		}
		#endregion
	}
}
