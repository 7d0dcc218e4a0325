/*
 * Holds the party frame: SamuraiMax order positions, the same number of simple positions, and the
 * whole-party target button. Awake fills both position arrays by name, creates the fast and slow
 * HP gauge blink tweens on the frame's root, and hides the target button. Other code reads
 * positions by index and uses the shared tweens. It runs whole-party targeting through
 * showTargetAll, isTargetAllPressed and ResetTargetAllButtonStatus.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 味方部隊の表示枠（侍４人の位置と味方全体選択ボタン）
	/// </summary>
	public class cPrefabControllerBattleUITeamOrder : aPrefabController
	{
		/// <summary>
		/// Both arrays have SamuraiMax slots and are filled in Awake.
		/// </summary>
		private GameObject[]		m_OrderPosition = new GameObject[cBattleUIUtility.SamuraiMax];
		private GameObject[]		m_OrderSimplePosition = new GameObject[cBattleUIUtility.SamuraiMax];
		private GameObject			m_TargetAll;
		private cMbUIControlButton	m_TargetAllButton;
		private TweenAlpha			m_HPGaugeBlinkTween_Fast;
		private TweenAlpha			m_HPGaugeBlinkTween_Slow;

		public cPrefabControllerBattleUITeamOrder( aSceneController parentScene ) : base( parentScene )
		{
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

			for( int i = 0; i < cBattleUIUtility.SamuraiMax; i++ )
			{
				// Names are built as "Order0" plus a one-based number, so slot 0 maps to Order01
				// and slot 3 to Order04.
				m_OrderPosition[i]			= indexer.getGameObject( "Order0" + ( i + 1 ) );
				m_OrderSimplePosition[i]	= indexer.getGameObject( "OrderSimple0" + ( i + 1 ) );
			}
			// The one name TargetAll supplies both the object to show or hide and the button to
			// poll.
			m_TargetAll			= indexer.getGameObject( "TargetAll" );
			m_TargetAllButton	= indexer.getComponent<cMbUIControlButton>( "TargetAll" );

			// The tweens are created once here and handed out through the properties below.
			cPrefabControllerBattleUIOrderItem.CreateGaugeBlinkTween( Object, out m_HPGaugeBlinkTween_Fast, out m_HPGaugeBlinkTween_Slow );

			CSTransform.SetSafeActive( m_TargetAll, false );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
		}

		public GameObject Root
		{
			get { return Object; }
		}

		public TweenAlpha HPGaugeBlinkTween_Fast
		{
			get { return m_HPGaugeBlinkTween_Fast; }
		}

		public TweenAlpha HPGaugeBlinkTween_Slow
		{
			get { return m_HPGaugeBlinkTween_Slow; }
		}

		public GameObject GetOrderPosition( int index )
		{
			// No range check is made, so the index must be from 0 to SamuraiMax minus 1.
			return m_OrderPosition[index];
		}

		public GameObject GetOrderSimplePosition( int index )
		{
			return m_OrderSimplePosition[index];
		}

		public void showTargetAll()
		{
			CSTransform.SetSafeActive( m_TargetAll, true );
		}

		public void hideTargetAll()
		{
			CSTransform.SetSafeActive( m_TargetAll, false );
		}

		public bool isTargetAllPressed()
		{
			// Returns false when no button was bound.
			return m_TargetAllButton != null && m_TargetAllButton.Pressed;
		}

		public void ResetTargetAllButtonStatus()
		{
			if( m_TargetAllButton != null )
			{
				m_TargetAllButton.Reset();
			}
		}
	}
}
