/*
 * Places a single-target marker over a 3D object on screen and reports taps on it. Awake binds the
 * button, the cursor sprite and the enemy, player and weak marks. The owner then sets UIMain,
 * Target and the separate Marker object. While the marker is shown and initialized, Update moves
 * it each frame by projecting the target's world position through UIMain and passing the result
 * through FixScreenPosition.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 単体攻撃の対象選択マーカー
	/// </summary>
	public class cPrefabControllerBattleUITargetOne : aPrefabController
	{
		private cMbUIControlButton	m_Button;
		private UISprite			m_Cursor;
		private GameObject			m_EnemyMark;
		private GameObject			m_PlayerMark;
		private GameObject			m_WeakMark;

		private cPrefabControllerBattleUIMain	m_UIMain;
		private GameObject			m_Target;
		private GameObject			m_Marker;

		public cPrefabControllerBattleUITargetOne( aSceneController parentScene ) : base( parentScene )
		{
		}

		public override void Awake()
		{
			// The indexer is used without a null check, so the prefab is expected to carry one.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_Button		= indexer.getComponent<cMbUIControlButton>( "Button" );
			m_Cursor		= indexer.getComponent<UISprite>( "Cursor" );
			m_EnemyMark		= indexer.getGameObject( "Enemy" );
			m_PlayerMark	= indexer.getGameObject( "Player" );
			m_WeakMark		= indexer.getGameObject( "Weak" );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			if( IsPlaying )
			{
				return;
			}
			// The marker follows the target only while visible; a hidden marker keeps its last
			// position.
			if( IsShow )
			{
				UpdatePosition();
			}
		}

		public cPrefabControllerBattleUIMain UIMain
		{
			set { m_UIMain = value; }
		}

		public GameObject Target
		{
			set { m_Target = value; }
		}

		public GameObject Marker
		{
			set { m_Marker = value; }
		}

		public bool Press
		{
			get { return m_Button != null && m_Button.Pressed; }
		}

		public void ResetButtonStatus()
		{
			if( m_Button != null )
			{
				m_Button.Reset();
			}
		}

		public bool enableSprite
		{
			get { return m_Cursor != null && m_Cursor.enabled; }
			// Switching the sprite also shows or hides the separate Marker object, so the two stay
			// in step.
			set
			{
				if( m_Cursor != null )
				{
					m_Cursor.enabled = value;
				}
				CSTransform.SetSafeActive( m_Marker, value );
			}
		}

		public void SetEnemy( bool enemy )
		{
			// After this call exactly one of the enemy and player marks is active.
			CSTransform.SetSafeActive( m_EnemyMark, enemy );
			CSTransform.SetSafeActive( m_PlayerMark, !enemy );
		}

		public void SetWeak( bool weak )
		{
			CSTransform.SetSafeActive( m_WeakMark, weak );
		}

		/// <summary>
		/// 対象のノードの画面位置へマーカーを移す
		/// </summary>
		public void UpdatePosition()
		{
			if( m_Target == null || m_UIMain == null || Object == null )
			{
				return;
			}
			Vector3 pos = cBattleUIUtility.FixScreenPosition( m_UIMain.WorldToScreen( m_Target.transform.position ) );
			// Z is forced to zero so the marker stays in the UI plane whatever depth the
			// projection gave.
			Object.transform.localPosition = new Vector3( pos.x, pos.y, 0f );
		}
	}
}
