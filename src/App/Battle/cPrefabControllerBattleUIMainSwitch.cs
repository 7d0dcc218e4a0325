/*
 * Drives the battle screen's switch button. Awake looks up the sprite, button, tween and root
 * through the prefab's indexer. Once initialization ends and no show or hide animation is playing,
 * Update advances a small state machine each frame. A release of the button while the main battle
 * UI is tappable walks that machine through tween waits, hides skill info on the main UI, and then
 * latches a press flag. Callers poll GetCommandChangeButtonPress, which consumes the flag and
 * rechecks tappability, so no press is reported until UIMain is assigned.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Battle
{	
	public class cPrefabControllerBattleUIMainSwitch : aPrefabController
	{
		/// <summary>
		/// Steps of the press sequence; UpdateActionCommand moves at most one step per Update call.
		/// </summary>
		enum eCommandState
		{
			None,
			Start,
			Idle,
			CommandChangeStart,
			CommandChange,
			CommandChangeWait,
			CommandChangeEnd,
			CommandChangeFinish,
		}
		
		const int TWEEN_GROUP_KUNOICHICOMMAND_SHOW		= 200;
		const int TWEEN_GROUP_KUNOICHICOMMAND_HIDE		= 201;

		/// <summary>
		/// Main battle UI that IsTapable queries and that is told to hide skill info; while it is
		/// null every press is ignored.
		/// </summary>
		cPrefabControllerBattleUIMain m_UIMain;
		eCommandState m_CommandState;
		bool m_kunoichiMode;

		cMbUIInOutAnimationTween	m_tween;
		
		UISprite					m_SpriteKunoichi;
		cMbUIControlButton			m_Button;
		bool						m_CommandChangeButtonPress;	// コマンドチェンジボタンが押された
		GameObject 					m_Root;

		public cPrefabControllerBattleUIMainSwitch (aSceneController parentScene) : base(parentScene)
		{
		}

		public cPrefabControllerBattleUIMain	UIMain
		{
			get{
				return m_UIMain;
			}
			set{
				m_UIMain = value;
			}
		}		

		public bool KunoichiMode
		{
			get{
				return m_kunoichiMode;
			}
			set{
				m_kunoichiMode = value;
				// The true branch plays the show group and the false branch the hide group, on the
				// same tween component that several states of UpdateActionCommand wait on.
				if (m_kunoichiMode) {
					m_tween.Play(TWEEN_GROUP_KUNOICHICOMMAND_SHOW);
					m_tween.Play(TWEEN_GROUP_KUNOICHICOMMAND_SHOW);
				} else {
					m_tween.Play(TWEEN_GROUP_KUNOICHICOMMAND_HIDE);
					m_tween.Play(TWEEN_GROUP_KUNOICHICOMMAND_HIDE);
				}
			}
		}

		public override void Awake ()
		{
			var indexer = Object.GetComponent< cMbUIControlIndexer >();

			m_SpriteKunoichi = indexer.getComponent< UISprite >("ChangeToKunoichi");
	        m_Button		 = indexer.getComponent<cMbUIControlButton>("Button");
			m_tween			 = Object.GetComponent<cMbUIInOutAnimationTween>();
			m_Root			 = indexer.getGameObject("root");
	
			ShowInit();
		}

		public override void Start ()
		{
			InitializeEnd ();
		}
		
		public override void Update()
		{	
			if( !IsInitialize ){
				return;
			}
			if( IsPlaying ){
				return;
			}
			
			// チェンジ
			UpdateActionCommand();
		}

		//処理が行われていない場合コマンドチェンジが行なわれる可能性がある場合trueを返す
		private bool IsTapable()
		{
			// False when there is no main UI, its command is not shown, it is animating, its
			// command is not idle or its center is pressed; true only when none of these holds.
			return (m_UIMain == null || 
				(!m_UIMain.isShowCommand() || m_UIMain.IsPlaying || !m_UIMain.IsCommandIdle() || m_UIMain.GetCommandCenterPressed())) ? false : true;
		}

		public void ShowChangeButton(bool disp)
		{
			if (disp) {
				Show (0);
			} else {
				Hide (0);
			}
		}

		public override void Show(float delay)
		{
			base.Show(delay);
		}

		public override void Hide (float delay)
		{
			base.Hide (delay);
		}

		public bool GetCommandChangeButtonPress()
		{
			// Read-and-clear: the flag is reset before the tappability check, so a press is
			// reported at most once, and a press dropped as untappable is lost.
			var state = m_CommandChangeButtonPress;
			m_CommandChangeButtonPress = false;
			
			//チェンジが起動できる状態でなかったら押していないと同じ処理を行う
			if( !IsTapable() ){
				state = false;
			}
			return state;
		}
		
		void UpdateActionCommand()
		{
			switch( m_CommandState ){
			case eCommandState.None:
				// None becomes Start on the first Update, and Start waits for the tween to stop
				// before moving to Idle.
				m_CommandState = eCommandState.Start;
				break;
				
			case eCommandState.Start:
				if( !m_tween.IsPlaying ){
					m_CommandState = eCommandState.Idle;
				}
				break;
				
			case eCommandState.Idle:		// 待機
				// Only a release counts, plain or after a hold, so holding the button does nothing
				// until it is let go.
				if(m_Button.State == eBtnState.Release || m_Button.State == eBtnState.HoldRelease)
				{
					if( IsTapable() ){
						m_CommandState = eCommandState.CommandChangeStart;
					}
				}
				break;
				
			case eCommandState.CommandChangeStart:
				if( !m_tween.IsPlaying ){
					m_UIMain.hideSkillInfo();
					m_CommandState = eCommandState.CommandChange;
				}
				break;
				
			case eCommandState.CommandChange:
				if( !m_tween.IsPlaying ){
					// The flag is set only after the tween stops; CommandChangeEnd then takes one
					// frame and CommandChangeFinish returns to Start once the tween is idle, so a
					// new press is accepted only after the whole cycle.
					m_CommandChangeButtonPress = true;
					m_CommandState = eCommandState.CommandChangeEnd;
				}
				break;
			case eCommandState.CommandChangeEnd:
				m_CommandState = eCommandState.CommandChangeFinish;
				break;
			
			case eCommandState.CommandChangeFinish:
				if( !m_tween.IsPlaying ){
					m_CommandState = eCommandState.Start;
				}
				break;
			
			case eCommandState.CommandChangeWait:
				// 何もしない
				break;
			}
		}

		public void setKunoichi(cKunoichi kunoichi)
		{
			if (m_SpriteKunoichi != null)
				m_SpriteKunoichi.spriteName = string.Format ("co_switch{0:D2}", (int)kunoichi.ID);
		}

		// ボスバトル対応のため、cKunoichiModeとは別に
		// クノイチチェンジボタンを消す関数を用意
		// (条件：MultiPlay、ボスバトル時)
		public void hideButton(){
			// Only the root object is deactivated; KunoichiMode and the state machine are left as
			// they are.
			m_Root.SetActive(false);
		}
	}
}
