/*
 * One row of the status list, with a label, an optional icon and up and down arrows. createArray
 * loads the row prefab once, makes a hidden template from it, instantiates one controller per
 * array slot from that template, and then destroys the template. SetStatus fills the row from a
 * cBattleStatus. CreateAnnounceText builds the label by stripping bracketed tags and newlines from
 * the announce text, matching the UI hit name to a cBattleEffectFactory.eKind, and wrapping the
 * result in a positive or negative format string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIStatusIconsItem : aPrefabController
	{
		private UILabel		m_Name;
		private UISprite	m_Icon;
		private GameObject	m_Arrow_Up;
		private GameObject	m_Arrow_Down;

		public cPrefabControllerBattleUIStatusIconsItem( aSceneController parentScene )
			: base ( parentScene )
		{
		}

		public static IEnumerator
		createArray( aSceneController parentScene, cPrefabControllerBattleUIStatusIconsItem[] array )
		{
			// A null or empty array returns before anything is loaded.
			if( array == null )
			{
				yield break;
			}
			if( array.Length == 0 )
			{
				yield break;
			}

			cResourceManager rm = parentScene.ResourceManager;
			var ab = rm.Load( "UI/Battle/UIStatusIconsItem" );
			while( ab.IsLoading == true )
			{
				yield return null;
			}
			// Rows are made from this deactivated clone instead of ab.Object, and the clone is
			// destroyed once every slot is filled.
			GameObject template = (GameObject)GameObject.Instantiate( ab.Object );
			CSTransform.SetSafeActive( template, false );
			for( int index = 0; index < array.Length; index++ )
			{
				array[index] = new cPrefabControllerBattleUIStatusIconsItem( parentScene );
				rm.InstantiatePrefabUI( template, array[index], eLayer.UI );
			}
			ab.Unload();
			UnityEngine.Object.Destroy( template );
		}

		public void
		SetStatus( cBattleStatus btl_status )
		{
			// The negative flag decides both which arrow shows and, in CreateAnnounceText, which
			// format is used.
			bool is_negative_status = btl_status.checkNegativeStatus();

			// メッセージセット
			this.m_Name.text = CreateAnnounceText( btl_status );

			// アイコン有効化・無効化
			CSTransform.SetSafeActive( this.m_Icon.gameObject, btl_status.Data.Icon != eBattleStatusIcon.None );
			// The icon stays visible only when the status data names an icon other than None.
			if( btl_status.Data.Icon != eBattleStatusIcon.None )
			{
				// アイコンセット
				CSTransform.SetSafeActive( this.m_Icon.gameObject, true );
				this.m_Icon.spriteName = cBattleUIUtility.GetStatusIcon2( btl_status.Data.Icon );
			}

			// 攻撃力、魔力の矢印表示
			eBattleStatusType icon_type = btl_status.getBattleStatusType();
			// Arrows appear only for Parameter-type statuses: up for non-negative ones, down for
			// negative ones; other types hide both.
			CSTransform.SetSafeActive( this.m_Arrow_Up, !is_negative_status && icon_type == eBattleStatusType.Parameter );
			CSTransform.SetSafeActive( this.m_Arrow_Down, is_negative_status && icon_type == eBattleStatusType.Parameter );
		}

		public string
		CreateAnnounceText( cBattleStatus btl_status )
		{
			string eff = string.Empty;
			string ui_hit = string.Empty;
			string img = string.Empty;
			cBattleStatusData data = btl_status.Data;
			// With null data all three strings stay empty, so no kind matches and the default case
			// clears the text.
			if( data != null )
			{
				eff = data.EffAnnounceText;
				ui_hit = data.EffUIHit;
				img = data.EffAnnounceImage;
			}

			eff = DeleteBBCode( eff );
			eff = DeleteNewLine( eff );

			// エフェクト文字列作成
			cBattleEffectFactory.eKind kind = cBattleEffectFactory.eKind.None;
			// Matches by enum name text, first match wins; for example, a UI hit of "StatusUP2"
			// selects StatusUP2.
			foreach( cBattleEffectFactory.eKind test in Enum.GetValues( typeof( cBattleEffectFactory.eKind ) ) )
			{
				if( test.ToString() == ui_hit )
				{
					kind = test;
					break;
				}
			}
			switch( kind )
			{
			case cBattleEffectFactory.eKind.StatusUP:
				// StatusUP and StatusDOWN replace the text with the element name taken from the
				// image name, while StatusUP2, StatusUP3 and StatusDOWN2 wrap the stripped
				// announce text.
				eff = string.Format( Text.Get( "BattleMainEffectUpFmt" ), GetElementNameFromIconName( img ) );
				break;
			case cBattleEffectFactory.eKind.StatusUP2:
				eff = string.Format( Text.Get( "BattleMainEffectUp2Fmt" ), eff );
				break;
			case cBattleEffectFactory.eKind.StatusUP3:
				eff = string.Format( Text.Get( "BattleMainEffectUp2Fmt" ), eff );
				break;
			case cBattleEffectFactory.eKind.StatusDOWN:
				eff = string.Format( Text.Get( "BattleMainEffectDownFmt" ), GetElementNameFromIconName( img ) );
				break;
			case cBattleEffectFactory.eKind.StatusDOWN2:
				eff = string.Format( Text.Get( "BattleMainEffectDown2Fmt" ), eff );
				break;
			// These kinds keep the stripped announce text unchanged.
			case cBattleEffectFactory.eKind.HpRegenerate:
				break;
			case cBattleEffectFactory.eKind.Cure:
				break;
			case cBattleEffectFactory.eKind.Reset:
				break;
			case cBattleEffectFactory.eKind.EffectTypeA:
				break;
			case cBattleEffectFactory.eKind.EffectTypeB:
				break;
			case cBattleEffectFactory.eKind.EffectTypeC:
				break;
			case cBattleEffectFactory.eKind.EffectTypeC2:
				break;
			case cBattleEffectFactory.eKind.Invalid:
			case cBattleEffectFactory.eKind.Miss:
			case cBattleEffectFactory.eKind.Sprite:
			// None, unmatched names and the listed kinds clear the text, leaving only the format
			// string.
			default:
				eff = string.Empty;
				break;
			}

			bool alliance = ( btl_status.checkNegativeStatus() == false );
			string format = ( alliance == true  ) ? Text.Get( "BattleUIiStatusNameFormat_Positive" ) :
							( alliance == false ) ? Text.Get( "BattleUIiStatusNameFormat_Negative" ) : string.Empty;
			return string.Format( format, eff );
		}

		//! テキストから[]文字列削除
		public string
		DeleteBBCode( string base_text )
		{
			// Removes the first "[...]" pair and recurses on the rest; for example, "a[b]c[d]e"
			// becomes "ac[d]e" and then "ace". A '[' with no later ']' is left in place.
			for( int index = 0; index < base_text.Length; index++ )
			{
				if( base_text[index] == '[' )
				{
					for( int jndex = ( index + 1 ); jndex < base_text.Length; jndex++ )
					{
						if( base_text[jndex] == ']' )
						{
							var tmp = base_text.Remove( index, ( jndex - index + 1 ) );
							return DeleteBBCode( tmp );
						}
					}
				}
			}
			return base_text;
		}

		//! テキストから改行削除
		public string
		DeleteNewLine( string base_text )
		{
			// Only "\n" is removed; any "\r" stays in the text.
			return base_text.Replace( "\n", string.Empty );
		}

		//! 相性追加のアイコン名から、属性文字列を取得する
		//! 相性関係の変更があったら修正しなければならないので注意
		public string
		GetElementNameFromIconName( string element )
		{
			// Maps six icon names to text keys CommonElement01 to CommonElement06; for example,
			// "ck_water001" looks up "CommonElement02", and any other name gives an empty string.
			switch( element )
			{
			case "ck_fire001":
				return Text.Get( "CommonElement" + string.Format( "{0:00}", 1 ) );
			case "ck_water001":
				return Text.Get( "CommonElement" + string.Format( "{0:00}", 2 ) );
			case "ck_thunder001":
				return Text.Get( "CommonElement" + string.Format( "{0:00}", 3 ) );
			case "ck_wind001":
				return Text.Get( "CommonElement" + string.Format( "{0:00}", 4 ) );
			case "ck_light001":
				return Text.Get( "CommonElement" + string.Format( "{0:00}", 5 ) );
			case "ck_dark001":
				return Text.Get( "CommonElement" + string.Format( "{0:00}", 6 ) );
			}
			return string.Empty;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void
		Awake()
		{
			cMbUIControlIndexer d_MbUI = this.Object.GetComponent<cMbUIControlIndexer>();

			this.m_Name = d_MbUI.getComponent<UILabel>( "Name" );
			this.m_Icon = d_MbUI.getComponent<UISprite>( "Icon" );
			this.m_Arrow_Up = d_MbUI.getGameObject( "Arrow_Up" );
			this.m_Arrow_Down = d_MbUI.getGameObject( "Arrow_Down" );
            this.ShowInit();
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// まだ初期化が終わっていない場合は、
			// 処理を終了する
			if( this.IsInitialize == false )
			{
				return;
			}
			
			// 再生中は、処理を終了する
			if( this.IsPlaying == true )
			{
				return;
			}
		}
	}
}
