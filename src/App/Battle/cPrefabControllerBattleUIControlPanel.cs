/*
 * Runs the battle control panel: turn, fast-forward, auto, command-mode, menu and enemy buttons
 * plus a turn counter. Update counts down the turn-highlight timer, then, unless IsPlaying is
 * true, toggles auto and fast-forward and cycles the auto command mode on button presses; the
 * other buttons are polled by callers through the is…Pressed methods. The command sprite depends
 * on both the auto flag and the command mode, so setAutoMode repaints it as well. The Enable
 * methods gray out a sprite and disable its button, which makes the matching press check return
 * false.
 */
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Battle
{
	//============================================================
	// 操作パネル
	//============================================================
	public class cPrefabControllerBattleUIControlPanel : aPrefabController
	{
        /// <summary>
        /// Animation group played by playTurn; TURN_ANIM_TIME is how many seconds TurnCheck then
        /// reports true.
        /// </summary>
        const int ANIMATION_GROUP_TURN = 200;
		const float TURN_ANIM_TIME = 1.0f;

		
		private Samurai.UI.cMbUIControlIndexer		m_Indexer;
		
		// ボタン
		private Samurai.UI.cMbUIControlButton		m_TurnButton;
		private Samurai.UI.cMbUIControlButton		m_FFButton;
		private Samurai.UI.cMbUIControlButton		m_AutoButton;
		private Samurai.UI.cMbUIControlButton       m_CommandButton;
		private Samurai.UI.cMbUIControlButton		m_MenuButton;
		private Samurai.UI.cMbUIControlButton		m_EnemyButton;
        // スプライト
        private UISprite m_TurnSprite;
        private UISprite m_FFSprite;
        private UISprite m_AutoSprite;
        private UISprite m_CommandSprite;
        private UISprite m_MenuSprite;
		private UISprite m_EnemySprite;

        private UILabel                             m_TurnNumber;
        private Samurai.UI.cMbUIInOutAnimationTween tween;
		/// <summary>
		/// Seconds left in the turn highlight; Update counts it down and clamps it at 0.
		/// </summary>
		private float                               m_TurnAnimTime;

		private	bool	m_isFFMode = false;			// 早送り有効か
		public bool		isFFMode
		{
			get { return m_isFFMode; }
		}

		private	bool	m_isAutoMode = false;		// オート動作を有効か
		public bool		isAutoMode
		{
			get { return m_isAutoMode; }
		}

		/// <summary>
		/// Starts at NoCommand; the cycling in Update never returns to it once the button has been
		/// pressed.
		/// </summary>
		private cSceneControllerBattleMain.eAutoCommandMode m_AutoCommandMode = cSceneControllerBattleMain.eAutoCommandMode.NoCommand;
		public cSceneControllerBattleMain.eAutoCommandMode	AutoCommandMode
		{
			get { return m_AutoCommandMode; }
		}

		/// <summary>
		/// Parent of the two auto messages; after setAutoMode exactly one of AutoNow and AutoCancel
		/// is active.
		/// </summary>
		private GameObject m_AutoMsgBase;
		private GameObject m_AutoCancel;
		private GameObject m_AutoNow;

		private cMbUICommonLineMessage m_AutoCancelL;
		private cMbUICommonLineMessage m_AutoNowL;

		//============================================================
		public cPrefabControllerBattleUIControlPanel(aSceneController parentScene) : base(parentScene) {}

		//============================================================
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			// まずボタンから
			m_TurnButton	= m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("TurnButton");
			m_FFButton		= m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("FFButton");
			m_AutoButton	= m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("AutoButton");
			m_CommandButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("CommandButton");
			m_MenuButton	= m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("MenuButton");
			m_EnemyButton	= m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("EnemyButton");

			//------------------------
			// サブリソース
			//------------------------

			// スプライト
			m_TurnSprite	= m_Indexer.getComponent<UISprite>("Turn");
			m_FFSprite		= m_Indexer.getComponent<UISprite>("FF");
			m_AutoSprite	= m_Indexer.getComponent<UISprite>("Auto");
			m_CommandSprite = m_Indexer.getComponent<UISprite>("Command");
			m_MenuSprite	= m_Indexer.getComponent<UISprite>("Menu");
			m_EnemySprite	= m_Indexer.getComponent<UISprite>("Enemy");

			m_AutoMsgBase	= m_Indexer.getGameObject("AutoBase");
			m_AutoNow		= m_Indexer.getGameObject("AutoNow");
			m_AutoCancel	= m_Indexer.getGameObject("AutoCancel");
			// Both message objects must exist in the prefab, or these lookups throw.
			m_AutoNowL		= m_AutoNow.GetComponent<cMbUICommonLineMessage>();
			m_AutoCancelL	= m_AutoCancel.GetComponent<cMbUICommonLineMessage>();

			m_TurnNumber	= m_Indexer.getComponent<UILabel>("TurnNumber");
			tween			= Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();

			// The auto messages stay hidden until auto mode is first toggled.
			HideAutoMsg();

			ShowInit();
		}

		//============================================================
		public override void Start()
		{
			InitializeEnd();
		}

		//============================================================
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}

			// ターンアニメーションを計測
			if( m_TurnAnimTime > 0.0f )
			{
				m_TurnAnimTime -= Time.deltaTime;
				if( m_TurnAnimTime < 0.0f )
				{
					m_TurnAnimTime = 0.0f;
				}
			}

			if( IsPlaying )	return;
			
			// ボタン押下でのモード変更
			if( isAutoButtonPressed() )
			{
				// オートオンオフ切り替え
				setAutoMode(! m_isAutoMode );
				
			}

			if( isFFButtonPressed() )
			{
				// 早送りオンオフ切り替え
				setFFMode(! m_isFFMode);
				
			}

			if( isCommandButtonPressed() )
			{
				// Steps to the next enum value and wraps anything past Special back to Command, so
				// a press at Special gives Command.
				int nextMode = (int)m_AutoCommandMode;
				nextMode++;
				if (nextMode > (int)cSceneControllerBattleMain.eAutoCommandMode.Special)
				{
					nextMode = (int)cSceneControllerBattleMain.eAutoCommandMode.Command;
				}
				setCommandMode((cSceneControllerBattleMain.eAutoCommandMode)nextMode );
				
			}
			
		}

		//============================================================
		public override void Show( float delay = 0.0f )
		{
			base.Show( delay );
		}

		//============================================================
		public override void Hide( float delay = 0.0f )
		{
			base.Hide( delay );
		}
		
		//============================================================
		// ターン数設定
		//============================================================
		public void SetTurn(int turn)
		{
			// Turns above c_TurnMax are clamped, and the format pads to two digits, so 7 shows as
			// "07".
			if (turn > Constants.c_TurnMax)
				turn = Constants.c_TurnMax;
			m_TurnNumber.text = string.Format("{0:00}",turn);
		}
		
		//============================================================
		// ターン数ハイライトアニメーション
		//============================================================
        public void playTurn()
        {
			// A hidden panel plays nothing and leaves the timer unset, so TurnCheck stays false.
			if (IsShow)
			{
				tween.Play(ANIMATION_GROUP_TURN, null, false, true);
				m_TurnAnimTime = TURN_ANIM_TIME;
			}
        }

		//============================================================
		// 今タンアニメーション中？
		//============================================================
        public bool TurnCheck()
        {
			return m_TurnAnimTime > 0.0f;
        }
	
		//============================================================
		/// ボタン押下チェック
		public bool isFFButtonPressed()
		{
			// Each press check returns false while its button is disabled, whatever Pressed holds.
			if( m_FFButton.enabled == false ) return false;
			return m_FFButton.Pressed;
		}

		//============================================================
		/// ボタン押下チェック
		public bool isCommandButtonPressed()
		{
			if (m_CommandButton.enabled == false) return false;
			return m_CommandButton.Pressed;
		}
		
		//============================================================
		/// ボタン押下チェック
		public bool isAutoButtonPressed()
		{
			if (m_AutoButton.enabled == false) return false;
			return m_AutoButton.Pressed;
		}

		//============================================================
		/// ボタン押下チェック
		public bool isTurnButtonPressed()
		{
			if( m_TurnButton.enabled == false ) return false;
			return m_TurnButton.Pressed;
		}

		//============================================================
		/// ボタン押下チェック
		public bool isMenuButtonPressed()
		{
			if( m_MenuButton.enabled == false )	return false;
			return m_MenuButton.Pressed;
		}
		
		//============================================================
		/// ボタン押下チェック
		public bool isEnemyButtonPressed()
		{
			if( m_EnemyButton.enabled == false )	return false;
			return m_EnemyButton.Pressed;
		}
	
		//============================================================
		/// モードの設定
		public void setFFMode( bool enable )
		{
			m_isFFMode = enable;
			// The "2" sprite marks fast-forward as on.
			m_FFSprite.spriteName = enable ? "ibtn_bt_speedup2" : "ibtn_bt_speedup";
			
		}

		public void setCommandMode(cSceneControllerBattleMain.eAutoCommandMode com_mode)
		{
            m_AutoCommandMode = com_mode;
			// Command shows "command2" with auto on and "command3" with auto off, Special shows
			// "special2" or "special", and NoCommand or any other value shows the plain command
			// sprite.
			switch( m_AutoCommandMode )
			{
			case cSceneControllerBattleMain.eAutoCommandMode.Command:
				m_CommandSprite.spriteName = m_isAutoMode ? "ibtn_bt_command2" : "ibtn_bt_command3";
				break;
			case cSceneControllerBattleMain.eAutoCommandMode.Special:
				m_CommandSprite.spriteName = m_isAutoMode ? "ibtn_bt_special2" : "ibtn_bt_special";
				break;
			case cSceneControllerBattleMain.eAutoCommandMode.NoCommand:
			default:
				m_CommandSprite.spriteName = "ibtn_bt_command";
                break;
            }
        }

		public void setAutoMode( bool enable )
		{
			m_isAutoMode = enable;

			m_AutoSprite.spriteName = enable ? "ibtn_bt_auto2" : "ibtn_bt_auto";
            
			// Same mapping as setCommandMode, repeated so that the command sprite follows the new
			// auto flag.
			switch (m_AutoCommandMode)
			{
			case cSceneControllerBattleMain.eAutoCommandMode.Command:
				m_CommandSprite.spriteName = m_isAutoMode ? "ibtn_bt_command2" : "ibtn_bt_command3";
				break;
			case cSceneControllerBattleMain.eAutoCommandMode.Special:
				m_CommandSprite.spriteName = m_isAutoMode ? "ibtn_bt_special2" : "ibtn_bt_special";
				break;
			case cSceneControllerBattleMain.eAutoCommandMode.NoCommand:
			default:
				m_CommandSprite.spriteName = "ibtn_bt_command";
				break;
			}
			
			// Turning auto off shows the cancel message rather than hiding the message base; only
			// HideAutoMsg hides it.
			if( enable )
			{
				ShowAutoNow();
			}
			else
			{
				ShowAutoCancel();
			}
		}
		
		/// オートモードボタンのON/OFF切り替え
		public void	EnableAutoModeButton( bool enable )
		{
			// Gray plus disabled means isAutoButtonPressed returns false and Update stops toggling
			// auto.
			m_AutoSprite.color = enable ? Color.white : Color.gray;
			m_AutoButton.enabled = enable;
		}

		/// ターンボタンのON/OFF
		public void EnableTurnButton( bool enable )
		{
			m_TurnSprite.color = enable?Color.white:Color.gray;
			m_TurnButton.enabled = enable;
		}
		
		/// メニューボタンON/OFF
		public void EnableMenuButton( bool enable )
		{
			m_MenuSprite.color = enable?Color.white:Color.gray;
			m_MenuButton.enabled = enable;
		}
		
		/// 敵アイコンボタンのON/OFF
		public void EnableEnemyButton( bool enable )
		{		
			m_EnemySprite.color = enable?Color.white:Color.gray;
			m_EnemyButton.enabled = enable;
		}

		public void HideAutoMsg()
		{
			// The null check lets this run even if the AutoBase lookup found nothing.
			if (m_AutoMsgBase != null)
			{
				CSTransform.SetSafeActive(m_AutoMsgBase, false);
			}
		}

		public void ShowAutoMsg()
		{
			if (m_AutoMsgBase != null)
			{
				CSTransform.SetSafeActive(m_AutoMsgBase, true);
			}
		}

		public void ShowAutoNow()
		{
			ShowAutoMsg();
			CSTransform.SetSafeActive(m_AutoNow, true);
			CSTransform.SetSafeActive(m_AutoCancel, false);
			// The line-message component is enabled only on the visible message and disabled on
			// the hidden one.
			m_AutoNowL.enabled = true;
			m_AutoCancelL.enabled = false;
		}

		public void ShowAutoCancel()
		{
			ShowAutoMsg();
			CSTransform.SetSafeActive(m_AutoNow, false);
			CSTransform.SetSafeActive(m_AutoCancel, true);
			m_AutoNowL.enabled = false;
			m_AutoCancelL.enabled = true;
		}
	}
}
