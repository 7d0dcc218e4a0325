/*
 * Shows a row of status icons from a stored list. SetBattleStatusList keeps a reference to the
 * list, and each Show first syncs the numbered cMbStatusIcon children Status00, Status01 and so on
 * with it before the base Show runs.
 */
using Samurai.App.UICommon;
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Battle
{
	public class
	cPrefabControllerBattleUIStatusItem :
	aPrefabController
	{
		private ArrayList	m_BattleStatus;

		public
		cPrefabControllerBattleUIStatusItem( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void
		Awake()
		{
			this.ShowInit();
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		public override void
		Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void
		Update()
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

		public void
		SetBattleStatusList( ArrayList battle_status )
		{
			this.m_BattleStatus	= battle_status;
		}

		public override void
		Show( float delay = 0 )
		{
			this.syncStatus();
			base.Show( delay );
		}

		private void
		syncStatus()
		{
			// With no list set, the icons are left as they are.
			if( this.m_BattleStatus == null )
			{
				return;
			}

			cMbUIControlIndexer	d_MbUI	= this.Object.GetComponent< cMbUIControlIndexer >();

			int index = 0;
			// Filling stops at the first null entry or when no child exists for the next index.
			// The index moves on only when setBattleStatus returns true, so a rejected status
			// frees its slot for the next one; [A rejected, B accepted] puts B in Status00.
			foreach( cBattleStatus status in this.m_BattleStatus )
			{
				if( status == null )
				{
					break;
				}
				cMbStatusIcon d_StatusIcon = d_MbUI.getComponent< cMbStatusIcon >( string.Format( "Status{0:D2}", index ) );
				if( d_StatusIcon == null )
				{
					break;
				}

				bool d_BtlStatus	=  d_StatusIcon.setBattleStatus( status );
				if( d_BtlStatus == true )
				{
					CSTransform.SetSafeActive( d_StatusIcon.gameObject, true );
					index ++;
				}
			}

			// 残りのステータスアイコンを全て非表示に
			while( true )
			{
				cMbStatusIcon d_StatusIcon = d_MbUI.getComponent< cMbStatusIcon >( string.Format( "Status{0:D2}", index ) );
				if( d_StatusIcon == null )
				{
					break;
				}

				CSTransform.SetSafeActive( d_StatusIcon.gameObject, false );
				index ++;
			}
		}
	}
}
