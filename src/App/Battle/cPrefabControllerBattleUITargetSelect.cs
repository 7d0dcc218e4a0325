/*
 * Handles swipe target changes in battle. While the tap area is pressed, a frame appears at the
 * touch start point. A horizontal drag past a dead zone switches it to left or right mode, each
 * with its own tween. On release, the mode moves the main UI's target index down or up and plays a
 * sound, and the index is stored on the battle scene when the parent scene is one. Any other
 * button state resets for the next touch and hides the frame if it was shown.
 */
using UnityEngine;

using Samurai;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUITargetSelect : aPrefabController
	{
		enum eMode
		{
			Center,
			Left,
			Right
		}

		/// <summary>
		/// Dead zone in NGUI units along x: a delta of 12 selects Right, while 8 leaves the mode
		/// unchanged.
		/// </summary>
		const float DIST_NO_RESPONSE = 10f;

		const int TWEEN_GROUP_SHOW				= 100;
		const int TWEEN_GROUP_HIDE				= 101;
		const int TWEEN_GROUP_LEFT				= 200;
		const int TWEEN_GROUP_RIGHT				= 210;
		
		eMode						m_Mode;
		cPrefabControllerBattleUIMain m_UIMain;
		
		GameObject					m_Root;
		cMbUIControlButton			m_TapArea;
		Vector2						m_TouchStart;
		
		cMbUIInOutAnimationTween	m_tween;

		/// <summary>
		/// Starts false, so a release or idle state must set it before a press is treated as the
		/// start of a touch.
		/// </summary>
		bool						m_FirstTap;
		bool						m_isShowFrame;
		
		public cPrefabControllerBattleUITargetSelect (aSceneController parentScene) : base(parentScene)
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

		/// <summary>
		/// Disabling clears the button's state first if it was active, so a pending press does not
		/// survive reactivation; a missing tap area reads as disabled.
		/// </summary>
		public bool	isEnableTapArea{
			get{
				return m_TapArea != null && m_TapArea.gameObject.activeSelf;
			}
			set{
				if( m_TapArea != null ){
					if( value == false && m_TapArea.gameObject.activeSelf ){
						m_TapArea.StateClear();
					}
					m_TapArea.gameObject.SetActive( value );
				}
			}
		}

		public override void Awake ()
		{
			var indexer = Object.GetComponent< cMbUIControlIndexer >();
			m_Root					= indexer.getGameObject("Frame");
	        m_TapArea				= indexer.getComponent<cMbUIControlButton>("TapArea");
			m_TapArea.MoveCheck		= false;
			m_tween					= Object.GetComponent<cMbUIInOutAnimationTween>();

			m_Root.SetActive(false);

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

			switch (m_TapArea.State) {
				case eBtnState.Press:
				case eBtnState.Hold:
				case eBtnState.HoldOn:

					// Only the first pressed frame of a touch records the start point, resets the
					// mode to Center and shows the frame; later frames measure against that start.
					if (m_FirstTap) {
						m_Mode = eMode.Center;
						m_FirstTap = false;

						m_Root.SetActive (true);
						m_TouchStart = new Vector2();
						cCoordinates.GetTouchPointToNGUI(ref m_TouchStart);

						m_Root.transform.localPosition = new Vector3(m_TouchStart.x, m_TouchStart.y, 0.0f);

						m_tween.Play (TWEEN_GROUP_SHOW);
						m_isShowFrame = true;
					}

					Vector2 TouchEnd = new Vector2 ();
					cCoordinates.GetTouchPointToNGUI(ref TouchEnd);

					Vector2 TouchDelta = TouchEnd - m_TouchStart;

					// The mode check keeps the tween from replaying every frame; dragging back
					// into the dead zone keeps the last side, because Center is set only on a new
					// touch.
					if (TouchDelta.x > DIST_NO_RESPONSE && m_Mode != eMode.Right) {
						m_Mode = eMode.Right;

						m_tween.Play(TWEEN_GROUP_RIGHT);
					} else if (TouchDelta.x < -DIST_NO_RESPONSE && m_Mode != eMode.Left) {
						m_Mode = eMode.Left;
						
						m_tween.Play(TWEEN_GROUP_LEFT);
					}
					break;
				case eBtnState.Release:
				case eBtnState.HoldRelease:
					m_FirstTap = true;

					// A Center release leaves the index alone but still memorizes it below.
					if (m_Mode == eMode.Right) {
						m_UIMain.IncTargetIndex();
						SoundManager.PlaySE ("se159");
					} else if (m_Mode == eMode.Left) {
						m_UIMain.DecTargetIndex();
						SoundManager.PlaySE ("se159");
					}

					var battle = ParentScene as cSceneControllerBattleMain;
					if (battle != null) {
						battle.MemorizeTargetIndex(m_UIMain.TargetIndex);
					}

					break;
				default:
					// Any state that is neither pressed nor released ends the touch, so the next
					// press records a fresh start point.
					m_FirstTap = true;

					if (m_isShowFrame) {
						m_tween.Play (TWEEN_GROUP_HIDE);
					}
					m_isShowFrame = false;
					break;
			}
		}
	}
}
