/*
 * Drives one entry of the turn-order or party display, bound to a samurai, an enemy or a kunoichi.
 * Each Set method clears the other two references, so at most one source is active. Awake looks up
 * the child widgets by name, and every later use checks them for null. UpdateHPMP reads HP and MP
 * from the active source, but a kunoichi's HP comes from values passed in. The HP gauge copies its
 * alpha from blink tweens that CreateGaugeBlinkTween makes once and SetHPBlinkTween shares, so
 * every item blinks in step.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 行動順・部隊表示の一人分（侍・敵・くのいち）
	/// </summary>
	public class cPrefabControllerBattleUIOrderItem : aPrefabController
	{
		/// <summary>
		/// At or below half of this (0.125) the fast tween is used. For example, HP 200 of 1000
		/// (0.2) blinks slowly and 100 of 1000 blinks fast.
		/// </summary>
		private const float GaugeBlinkRate = 0.25f;			// HP警告を出すHP割合

		private bool			m_isMulti;
		private bool			m_isTurnOrder;

		private UILabel			m_Name;
		private UILabel			m_OrderLabel;
		private UISprite		m_Thumb;
		private UISprite		m_Frame;
		private UISprite		m_ElementIcon;
		private UISprite		m_HPGauge;
		private UISprite		m_MPGauge;
		private UILabel			m_HPLabel;
		private GameObject		m_ChakraRoot;
		private GameObject		m_ShadeObject;
		private GameObject		m_DeadObject;
		private GameObject		m_DownObject;
		private cMbUIControlButton	m_Button;
		private cMbBlinkStatusIconList	m_StatusIcon;

		private TweenAlpha		m_HPBlinkFast;
		private TweenAlpha		m_HPBlinkSlow;

		private cSamurai		m_Samurai;
		private cEnemy			m_Enemy;
		private cKunoichi		m_Kunoichi;
		/// <summary>
		/// Only SetRole writes it.
		/// </summary>
		private int				m_Role = -1;
		private eElement		m_Element;

		/// <summary>
		/// -1 means no order number is shown.
		/// </summary>
		private int				m_Order = -1;
		private bool			m_Shade;
		private bool			m_Dead;
		private bool			m_Down;
		private bool			m_Empty;
		private eBtnInputMode	m_ButtonInputMode = eBtnInputMode.Enable;

		/// <summary>
		/// A kunoichi's HP and max HP are kept here because they are passed in instead of read from
		/// the kunoichi.
		/// </summary>
		private int				m_KunoichiHP;
		private int				m_KunoichiHPMax;
		private ArrayList		m_KunoichiStatus;

		private float			m_HPRate;
		private float			m_MPRate;
		/// <summary>
		/// Cleared by hideChakra. updateChakra and updateChakraKunoichi show the chakra root only
		/// while it is set.
		/// </summary>
		private bool			m_ShowChakra = true;

		public cPrefabControllerBattleUIOrderItem( aSceneController parentScene ) : base( parentScene )
		{
		}

		public cPrefabControllerBattleUIOrderItem( aSceneController parentScene, bool isMulti, bool isTurnOrder ) : base( parentScene )
		{
			m_isMulti		= isMulti;
			m_isTurnOrder	= isTurnOrder;
		}

		public override void Awake()
		{
			// Without an indexer, every widget field stays null, but ShowInit still runs.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if( indexer != null )
			{
				m_Name			= indexer.getComponent<UILabel>( "Name" );
				m_OrderLabel	= indexer.getComponent<UILabel>( "Order" );
				m_Thumb			= indexer.getComponent<UISprite>( "Thumb" );
				m_Frame			= indexer.getComponent<UISprite>( "Frame" );
				m_ElementIcon	= indexer.getComponent<UISprite>( "Element" );
				m_HPGauge		= indexer.getComponent<UISprite>( "HPGauge" );
				m_MPGauge		= indexer.getComponent<UISprite>( "MPGauge" );
				m_HPLabel		= indexer.getComponent<UILabel>( "HP" );
				m_ChakraRoot	= indexer.getGameObject( "Chakra" );
				m_ShadeObject	= indexer.getGameObject( "Shade" );
				m_DeadObject	= indexer.getGameObject( "Dead" );
				m_DownObject	= indexer.getGameObject( "Down" );
				m_Button		= indexer.getComponent<cMbUIControlButton>( "Button" );
			}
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
			// Hands the samurai to the status icon list each frame while idle. Only samurai items
			// are refreshed this way.
			if( m_StatusIcon != null && m_Kunoichi == null && m_Samurai != null )
			{
				m_StatusIcon.Samurai = m_Samurai;
			}
		}

		#region プロパティ

		public cSamurai Samurai
		{
			get { return m_Samurai; }
		}

		public int Order
		{
			get { return m_Order; }
			set
			{
				m_Order = value;
				if( m_OrderLabel != null )
				{
					// Displayed 1-based, so order 0 shows "1". A negative order shows nothing.
					m_OrderLabel.text = ( value >= 0 ) ? ( value + 1 ).ToString() : string.Empty;
				}
			}
		}

		public bool Shade
		{
			get { return m_Shade; }
			set
			{
				m_Shade = value;
				CSTransform.SetSafeActive( m_ShadeObject, value );
			}
		}

		public bool Dead
		{
			get { return m_Dead; }
			set
			{
				m_Dead = value;
				CSTransform.SetSafeActive( m_DeadObject, value );
				// Setting it true empties the HP gauge. Setting it false leaves the gauge as it is
				// until the next UpdateHPMP.
				if( value )
				{
					m_HPRate = 0f;
					setGauge( m_HPGauge, 0f );
				}
			}
		}

		public bool Down
		{
			get { return m_Down; }
			set
			{
				m_Down = value;
				CSTransform.SetSafeActive( m_DownObject, value );
			}
		}

		public bool empty
		{
			get { return m_Empty; }
			set { m_Empty = value; }
		}

		public eBtnInputMode ButtonInputMode
		{
			get { return m_ButtonInputMode; }
			set
			{
				m_ButtonInputMode = value;
				if( m_Button != null )
				{
					m_Button.Mode = value;
				}
			}
		}

		public bool Press
		{
			// Press and Drag read false unless the input mode is Enable.
			get { return m_Button != null && m_ButtonInputMode == eBtnInputMode.Enable && m_Button.Pressed; }
		}

		public bool Drag
		{
			get { return m_Button != null && m_ButtonInputMode == eBtnInputMode.Enable && m_Button.SafeCheckHold(); }
		}

		public int depth
		{
			get
			{
				UIPanel panel = ( Object != null ) ? Object.GetComponent<UIPanel>() : null;
				// 0 when the object has no UIPanel.
				return ( panel != null ) ? panel.depth : 0;
			}
		}

		public int Kunoichi_HP
		{
			set
			{
				m_KunoichiHP = value;
				// Does nothing visible unless a kunoichi is bound.
				UpdateKunoichi();
			}
		}

		#endregion

		#region 設定

		public void setDepth( int depth )
		{
			UIPanel panel = ( Object != null ) ? Object.GetComponent<UIPanel>() : null;
			if( panel != null )
			{
				panel.depth = depth;
			}
		}

		public void SetPosition( Vector3 position )
		{
			if( Object != null )
			{
				Object.transform.localPosition = position;
			}
		}

		public void SetHPBlinkTween( TweenAlpha fast, TweenAlpha slow )
		{
			m_HPBlinkFast = fast;
			m_HPBlinkSlow = slow;
		}

		/// <summary>
		/// 全部隊で同じ点滅をするためのトゥイーンを作る
		/// </summary>
		public static void CreateGaugeBlinkTween( GameObject root, out TweenAlpha fast, out TweenAlpha slow )
		{
			// Both tweens ping-pong alpha from 1 to 0.3, the fast one over 0.25 s and the slow one
			// over 0.75 s. They are added to the root, so they are made once and shared by all
			// items.
			fast = root.AddComponent<TweenAlpha>();
			fast.from = 1f;
			fast.to = 0.3f;
			fast.duration = 0.25f;
			fast.style = UITweener.Style.PingPong;

			slow = root.AddComponent<TweenAlpha>();
			slow.from = 1f;
			slow.to = 0.3f;
			slow.duration = 0.75f;
			slow.style = UITweener.Style.PingPong;
		}

		public void attachBattleStatusIcon( GameObject obj )
		{
			if( obj == null )
			{
				return;
			}
			// The status icon list is parented under this item and then driven by Update and
			// DisplayBattleStatus.
			CSTransform.SetParentAndResetTransform( obj, Object, true );
			m_StatusIcon = obj.GetComponent<cMbBlinkStatusIconList>();
		}

		public void SetSamurai( cSamurai samurai )
		{
			m_Samurai	= samurai;
			m_Enemy		= null;
			m_Kunoichi	= null;
			// A null samurai only marks the item empty, and the widgets keep their previous
			// content.
			m_Empty		= ( samurai == null );
			if( samurai == null )
			{
				return;
			}
			if( m_Name != null )
			{
				m_Name.text = samurai.Name;
			}
			if( m_Thumb != null )
			{
				m_Thumb.atlas = samurai.getThumbAtlas();
				m_Thumb.spriteName = "thumbnail";
			}
			SetElement( samurai.Element );
			// The first display does not blink.
			UpdateSamurai( false, false );
		}

		public void SetRole( int role, cSamurai samurai )
		{
			m_Role = role;
			// Rebinds only when the samurai changes, so the role alone can change without a
			// redraw.
			if( m_Samurai != samurai )
			{
				SetSamurai( samurai );
			}
		}

		public void SetEnemy( cEnemy enemy, int index )
		{
			m_Enemy		= enemy;
			m_Samurai	= null;
			m_Kunoichi	= null;
			m_Empty		= ( enemy == null );
			if( enemy == null )
			{
				// A missing enemy is shown as dead with an empty HP gauge.
				Dead = true;
				return;
			}
			if( m_Name != null )
			{
				m_Name.text = enemy.Name;
			}
			if( m_Thumb != null )
			{
				m_Thumb.atlas = enemy.getThumbAtlas();
				m_Thumb.spriteName = "thumbnail";
			}
			Dead = enemy.IsDead;
			UpdateHPMP( false, false );
		}

		public void SetKunoichi( cKunoichi kunoichi, int hp, int hpMax, ArrayList status )
		{
			m_Kunoichi		= kunoichi;
			m_Samurai		= null;
			m_Enemy			= null;
			m_Empty			= ( kunoichi == null );
			m_KunoichiHP	= hp;
			m_KunoichiHPMax	= hpMax;
			if( kunoichi != null )
			{
				if( m_Thumb != null )
				{
					m_Thumb.atlas = kunoichi.getThumbAtlas();
					m_Thumb.spriteName = "thumbnail";
				}
				SetElement( kunoichi.Element );
			}
			// The status list and the refresh run even for a null kunoichi. UpdateKunoichi then
			// returns at once.
			SetKunoichiStatus( status );
			UpdateKunoichi();
		}

		public void setKunoichiName( string name )
		{
			if( m_Name != null )
			{
				m_Name.text = name;
			}
		}

		public void SetKunoichiStatus( ArrayList status )
		{
			m_KunoichiStatus = status;
			if( m_StatusIcon != null )
			{
				m_StatusIcon.KunoichiStatus = status;
			}
		}

		public void SetElement( eElement element )
		{
			m_Element = element;
			if( m_Frame != null )
			{
				m_Frame.color = cBattleUIUtility.GetElementColorBackground( element );
			}
			if( m_ElementIcon != null )
			{
				// The element number is padded to two digits, so element 3 gives
				// "icon_element_03".
				m_ElementIcon.spriteName = "icon_element_" + ( (int)element ).ToString( "00" );
			}
		}

		#endregion

		#region 更新

		public void UpdateHPMP( bool transition, bool blink = true )
		{
			int hp = 0, hpMax = 0, mp = 0, mpMax = 0;
			if( m_Samurai != null )
			{
				hp = m_Samurai.HP;		hpMax = m_Samurai.HPMax;
				mp = m_Samurai.MP;		mpMax = m_Samurai.MPMax;
			}
			else if( m_Enemy != null )
			{
				hp = m_Enemy.HP;		hpMax = m_Enemy.HPMax;
				mp = m_Enemy.MP;		mpMax = m_Enemy.MPMax;
			}
			else if( m_Kunoichi != null )
			{
				hp = m_KunoichiHP;		hpMax = m_KunoichiHPMax;
			}
			else
			{
				// With no source bound, the gauges and label keep their last values.
				return;
			}

			// Rates are clamped to 0 to 1, and a zero maximum gives 0. For example, HP 350 of 1000
			// gives 0.35.
			m_HPRate = ( hpMax > 0 ) ? Mathf.Clamp01( (float)hp / hpMax ) : 0f;
			m_MPRate = ( mpMax > 0 ) ? Mathf.Clamp01( (float)mp / mpMax ) : 0f;
			setGauge( m_HPGauge, m_HPRate );
			setGauge( m_MPGauge, m_MPRate );
			if( m_HPLabel != null )
			{
				m_HPLabel.text = hp.ToString();
			}

			if( m_HPGauge != null )
			{
				// Alpha is reset to 1 on each call and overwritten only while blinking. An HP of 0
				// never blinks.
				m_HPGauge.alpha = 1f;
			}
			if( blink && hp > 0 && m_HPRate <= GaugeBlinkRate )
			{
				TweenAlpha tween = ( m_HPRate <= GaugeBlinkRate * 0.5f ) ? m_HPBlinkFast : m_HPBlinkSlow;
				if( tween != null && m_HPGauge != null )
				{
					m_HPGauge.alpha = tween.value;
				}
			}
		}

		public void UpdateSamurai( bool transition, bool blink )
		{
			if( m_Samurai == null )
			{
				return;
			}
			// Writes m_Dead directly instead of through the Dead setter. The HP gauge then comes
			// from the real HP in UpdateHPMP.
			m_Dead = m_Samurai.IsDead;
			CSTransform.SetSafeActive( m_DeadObject, m_Dead );
			UpdateHPMP( transition, blink );
			updateChakra();
		}

		public void UpdateParam( bool transition, bool force )
		{
			if( m_Samurai != null )
			{
				// The force argument is passed on as the blink flag.
				UpdateSamurai( transition, force );
			}
			else
			{
				UpdateHPMP( transition, force );
			}
		}

		public void UpdateKunoichi()
		{
			if( m_Kunoichi == null )
			{
				return;
			}
			UpdateHPMP( false, false );
			updateChakraKunoichi();
		}

		public void DisplayBattleStatus()
		{
			if( m_StatusIcon == null )
			{
				return;
			}
			if( m_Kunoichi != null )
			{
				m_StatusIcon.KunoichiStatus = m_KunoichiStatus;
			}
			else if( m_Enemy != null )
			{
				m_StatusIcon.Enemy = m_Enemy;
			}
			else
			{
				m_StatusIcon.Samurai = m_Samurai;
			}
		}

		public void updateChakra()
		{
			// The chakra root is shown only while chakra display is on and the samurai is present
			// and alive. The MP gauge is recomputed in the same way as in UpdateHPMP.
			CSTransform.SetSafeActive( m_ChakraRoot, m_ShowChakra && m_Samurai != null && !m_Samurai.IsDead );
			if( m_Samurai != null )
			{
				m_MPRate = ( m_Samurai.MPMax > 0 ) ? Mathf.Clamp01( (float)m_Samurai.MP / m_Samurai.MPMax ) : 0f;
				setGauge( m_MPGauge, m_MPRate );
			}
		}

		public void updateChakraKunoichi()
		{
			CSTransform.SetSafeActive( m_ChakraRoot, m_ShowChakra && m_Kunoichi != null );
		}

		public void hideChakra()
		{
			m_ShowChakra = false;
			CSTransform.SetSafeActive( m_ChakraRoot, false );
		}

		public void showChakraMulti()
		{
			m_ShowChakra = true;
			// Turns the flag back on but refreshes only the kunoichi visibility, so a samurai
			// item's chakra returns on its next updateChakra.
			updateChakraKunoichi();
		}

		/// <summary>
		/// 控えの参戦：元の表示(fromItem)を消しながら新しい表示を出す
		/// </summary>
		public void PlayTweenParticipateReserve( GameObject fromItem )
		{
			if( fromItem != null )
			{
				// The old item fades out over 0.3 s and is destroyed when the fade finishes, while
				// this item fades in over the same time.
				TweenAlpha fade = fromItem.AddComponent<TweenAlpha>();
				fade.from = 1f;
				fade.to = 0f;
				fade.duration = 0.3f;
				fade.AddOnFinished( () => { UnityEngine.Object.Destroy( fromItem ); } );
				fade.PlayForward();
			}
			if( Object != null )
			{
				TweenAlpha appear = Object.AddComponent<TweenAlpha>();
				appear.from = 0f;
				appear.to = 1f;
				appear.duration = 0.3f;
				appear.PlayForward();
			}
		}

		#endregion

		private static void setGauge( UISprite gauge, float rate )
		{
			if( gauge != null )
			{
				// The rate is used directly as the sprite's fill amount.
				gauge.fillAmount = rate;
			}
		}
	}
}
