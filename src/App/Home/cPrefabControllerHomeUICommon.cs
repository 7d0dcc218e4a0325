/*
 * Drives the home screen's shared header. Create loads the UICommon prefab, either from a bundle
 * passed in or from the UI/Home directory bundle that it loads and later unloads itself. Awake
 * finds the labels and the experience gauge by name and fills them from the player data. A title
 * can be set before the prefab exists: setTitle stores the text in m_titletxt, and applyParam
 * copies it onto the labels once they are found. UpdateShowMoney refreshes only the money label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

// 共通ＵＩ
namespace Samurai.App.Home
{
	// ホーム画面の共通ＵＩ
	public class cPrefabControllerHomeUICommon : aPrefabController
	{
		/** タイトル種別(モジュール区分) */
		public enum eTitle : int
		{
			None = 0,
			Main,
			Town,
			PartyOrganization,
			
			/// <summary>
			/// Max bounds both the valid range in setTitle and the second dimension of its key
			/// table, so a new title needs a matching key column there.
			/// </summary>
			Max,
		}
		
		private UILabel			m_Title1;			// 統合時のタイトル
		private UILabel			m_Title2;			// 左上のタイトル
		private UILabel			m_Name;				// プレイヤー名
		private UILabel			m_Money;			// 所持金
		private UILabel			m_Gem;				// 黄巾
		private UILabel			m_Level;			// レベル
		private UILabel			m_Remain;			// 次の経験値
		private UISprite		m_Exp;				// ゲージ

		/// <summary>
		/// Keeps the two title strings so that a title set before Awake is applied when the labels
		/// appear; a null entry leaves that label unchanged.
		/// </summary>
		private string[]		m_titletxt = new string[2];

		/* ================================================================ */
		/* constructor                                                      */
		/* ================================================================ */
		/** コンストラクタ */
		public cPrefabControllerHomeUICommon( aSceneController parentScene ) : base( parentScene )
		{
		}

		/**
		 * 初期化直後の系統に依存しない処理
		 */
		public override void Awake()
		{
			m_Title1 = this.SearchComponent<UILabel>( "Title1" );
			m_Title2 = this.SearchComponent<UILabel>( "Title2" );
			m_Name = this.SearchComponent<UILabel>( "Name" );
			m_Level = this.SearchComponent<UILabel>( "Level" );
			m_Money = this.SearchComponent<UILabel>( "Money" );
			m_Gem = this.SearchComponent<UILabel>( "Gem" );
			m_Remain = this.SearchComponent<UILabel>( "Remain" );
			m_Exp = this.SearchComponent<UISprite>( "Exp" );
			// Fills the labels before ShowInit so the first display already shows the player's
			// data.
			applyParam();
			ShowInit();
		}

		/** 初期化 */
		public override void Start()
		{
			InitializeEnd();
		}
		/** 更新 */
		public override void Update()
		{
			// 初期化まち
			if( IsInitialize == false )
			{
				return;
			}
			// 待機中か調べる
			if( IsPlaying == true )
			{
				return;
			}
		}
		/* ================================================================ */
		/* IEnumerator                                                      */
		/* ================================================================ */
		/**
		 * 生成時の専用ローダー
		 */
		public IEnumerator Create( cAssetBundle ab = null )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			// Records whether this method loaded the bundle itself, since only that bundle is
			// unloaded at the end.
			bool localLoad = false;
			if( ab == null )
			{
				ab = rm.LoadDirectory( "UI/Home", false, false );
				// バンドルのロード(ローカル)
				while( ab.IsLoading )
				{
					yield return( null );
				}
				localLoad = true;
			}
			// Only the UICommon asset is requested from the directory bundle, then looked up by
			// the same name once loading ends.
			ab.LoadAssetAsync( new string[1]{"UICommon"} );
			// バンドルのロード(ローカル)
			while( ab.IsLoadingAssets )
			{
				yield return( null );
			}
			rm.InstantiatePrefabUI( ab.GetObjectFromName( "UICommon" ) , this, eLayer.UI, string.Empty );
			// A bundle supplied by the caller is left loaded for the caller to manage.
			if( localLoad == true ){	ab.Unload( false );	}
		}
		
		/* ================================================================ */
		/* function                                                         */
		/* ================================================================ */
		/** ユーザー情報表示内容の更新処理 */
		private void applyParam()
		{
			cGameParamManager mgr = cGameManager.GetInstance().ParamManager;
			cPlayer player = mgr.Player;

			int level = player.Level;
		
			int expMax = mgr.ExpTable.getPlayerExpCurrentMax( level ); //今のレベルの経験値ゲットしてね
			int exp = player.Exp;
			int remain = 0;
			float expRate = 1.0f;
			// Negative maxima are clamped to 0. When the maximum is 0 the gauge stays full with 0
			// remaining. With expMax 100 and exp 30, remain is 70 and the rate is 0.3.
			if( expMax < 0 ){	expMax = 0;	}
			if( expMax > 0 )
			{
				remain = expMax - exp;
				expRate = (float)exp / (float)expMax;
			}
			
			m_Name.text = player.Name;
			m_Level.text = level.ToString();
			m_Money.text = player.Money.ToString();
			m_Remain.text = string.Format( Text.Get( "HomeCommonExpRemain" ), remain );
			m_Gem.text = player.Gem.ToString();
			// The gauge fill is shown by scaling the sprite's x axis by the rate.
			m_Exp.transform.localScale = new Vector3( expRate, 1.0f );

			if( m_titletxt[0] != null )
			{
				m_Title1.text = m_titletxt[0];
			}
			if( m_titletxt[1] != null  )
			{
				m_Title2.text = m_titletxt[1];
			}
		}
		
		/* ================================================================ */
		/* function                                                         */
		/* ================================================================ */
		/** タイトルの設定 */
		public void setTitle( eTitle tit = eTitle.None )
		{
			int index = ( int )tit;
			string title1 = string.Empty;
			string title2 = string.Empty;
			// None, Max and any out-of-range value skip the lookup and set both titles to empty
			// strings.
			if( index < ( int )eTitle.Max && index > ( int )eTitle.None )
			{
				// Row 0 holds keys for Title1 and row 1 keys for Title2; the column is the enum
				// value, and column 0 is never read because None is excluded.
				string[,] titlekeys = new string[2,(int)eTitle.Max]
				{
					{ null, "HomeCommonNameMain1", "HomeCommonNameTown1", "HomeCommonNamePartyOrganization1" },
					{ null, "HomeCommonNameMain2", "HomeCommonNameTown2", "HomeCommonNamePartyOrganization2" },
				};
				title1 = Text.Get( titlekeys[ 0, index ] );
				title2 = Text.Get( titlekeys[ 1, index ] );
				
			}
			setTitle( title1, title2 );
		}
		
		/** タイトルの設定 */
		public void setTitle( string txt1, string txt2 = "" )
		{
			m_titletxt[ 0 ] = txt1;
			m_titletxt[ 1 ] = txt2;
			// The labels are null before Awake; the stored text is applied later by applyParam.
			if( m_Title1 != null )
			{
				m_Title1.text = m_titletxt[ 0 ];
			}
			if( m_Title2 != null  )
			{
				m_Title2.text = m_titletxt[ 1 ];
			}
		}

		/** 所持金の更新(本家とシナリオモード共通） */
		public void UpdateShowMoney()
		{
			cGameParamManager mgr = cGameManager.GetInstance().ParamManager;
			// Only the money label is refreshed; the level, experience and gem labels keep the
			// values set in Awake.
			m_Money.text = mgr.Player.Money.ToString();
		}

			
	}

}
