/*
 * Drives the battle-start banner, which shows either a wave number or an advantage indicator.
 * Awake looks up the stage label and the groups by name through the indexer and calls ShowInit.
 * SetWave and SetAdvantage each switch the Wave group and the Advantage group in opposite
 * directions, so whichever was called last decides which one is visible. Update only checks the
 * initialization and playing flags and does nothing more.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトル開始時の表示を制御するクラス
	/// </summary>
	public class cPrefabControllerBattleUIStart : aPrefabController
	{
		private UILabel					m_Stage;		// 何戦目か
		private GameObject				m_Wave;			// 戦闘戦(笑)の文字一覧

		private GameObject				m_Advantage;	// 優位性
		private GameObject				m_AdvantageNone;
		private GameObject				m_AdvantagePlayer;
		private GameObject				m_AdvantageEnemy;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親のシーン</param>
		public
		cPrefabControllerBattleUIStart( aSceneController parentScene ) : base( parentScene ){}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void
		Awake()
		{
			cMbUIControlIndexer d_MbUI = this.Object.GetComponent< cMbUIControlIndexer >();

			this.m_Stage		= d_MbUI.getComponent< UILabel >( "Stage" );
			this.m_Wave			= d_MbUI.getGameObject( "Wave" );
			this.m_Advantage	= d_MbUI.getGameObject( "Advantage" );

			// Children of the advantage group; SetAdvantage keeps exactly one of them active for
			// each known value.
			this.m_AdvantageNone  	= d_MbUI.getGameObject( "None" );
			this.m_AdvantagePlayer	= d_MbUI.getGameObject( "Player" );
			this.m_AdvantageEnemy 	= d_MbUI.getGameObject( "Enemy" );

			this.ShowInit();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void
		Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void
		Update()
		{
			// 初期化が終わっていなけければやらない
			if( !this.IsInitialize )
			{
				return;
			}

			// 再生中であればやらない
			if( this.IsPlaying )
			{
				return;
			}
		}

		public void
		SetAdvantage( cEnemyParty.eAdvantage advantage )
		{
			// Hides the wave text so only the advantage group is visible.
			CSTransform.SetSafeActive( this.m_Wave, false );
			CSTransform.SetSafeActive( this.m_Advantage, true );

			// A value outside None, Player and Enemy leaves the three markers as they were.
			switch( advantage )
			{
			case cEnemyParty.eAdvantage.None:
				CSTransform.SetSafeActive( this.m_AdvantageNone, true );
				CSTransform.SetSafeActive( this.m_AdvantagePlayer, false );
				CSTransform.SetSafeActive( this.m_AdvantageEnemy, false );
				break;
			case cEnemyParty.eAdvantage.Player:
				CSTransform.SetSafeActive( this.m_AdvantageNone, false );
				CSTransform.SetSafeActive( this.m_AdvantagePlayer, true );
				CSTransform.SetSafeActive( this.m_AdvantageEnemy, false );
				break;
			case cEnemyParty.eAdvantage.Enemy:
				CSTransform.SetSafeActive( this.m_AdvantageNone, false );
				CSTransform.SetSafeActive( this.m_AdvantagePlayer, false );
				CSTransform.SetSafeActive( this.m_AdvantageEnemy, true );
				break;
			}
		}

		public void
		SetWave( int stage )
		{
			CSTransform.SetSafeActive( this.m_Wave, true );
			CSTransform.SetSafeActive( this.m_Advantage, false );

			// The stage number is shown as plain digits, for example 3 becomes "3".
			this.m_Stage.text = stage.ToString();
		}
	}
}
