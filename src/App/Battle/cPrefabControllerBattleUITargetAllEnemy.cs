/*
 * Wraps one button found by the name "Button". isPressed reports its Pressed state and
 * ResetButtonStatus calls Reset on it, so a caller can poll for a press and then clear it. Both
 * need Awake to have run, since m_Button is set there.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUITargetAllEnemy : aPrefabController
	{
		private Samurai.UI.cMbUIControlButton	m_Button;

		public
		cPrefabControllerBattleUITargetAllEnemy( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void
		Awake()
		{
			cMbUIControlIndexer d_MbUI	= this.Object.GetComponent< cMbUIControlIndexer >();

			this.m_Button		= d_MbUI.getComponent< Samurai.UI.cMbUIControlButton >( "Button" );
			this.ShowInit();
		}

		public override void
		Start()
		{
			this.InitializeEnd();
		}

		public override void
		Update()
		{
			if( this.IsInitialize == false )
			{
				return;
			}

			if( this.IsPlaying == true )
			{
				return;
			}
		}

		public bool
		isPressed()
		{
			return( m_Button.Pressed );
		}

		public void
		ResetButtonStatus()
		{
			m_Button.Reset();
		}
	}
}
