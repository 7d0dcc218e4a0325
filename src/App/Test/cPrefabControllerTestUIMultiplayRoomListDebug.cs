/*
 * One row of the debug room list. SetRoom stores the room and writes its id and friend values into
 * the label, and Update latches a press of the row's button. The list screen polls Press and Room,
 * and Show clears the latch.
 */
namespace Samurai.App.Test {
	using Samurai.App.UICommon;
	using Samurai.Network;
	using Samurai.UI;
	using UnityEngine;

	public class cPrefabControllerTestUIMultiplayRoomListDebug : aPrefabController {
		public cPrefabControllerTestUIMultiplayRoomListDebug( aSceneController parentScene ) : base( parentScene ) {
		}

		public bool Press {
			get{ return m_Press; }
		}

		public cMultiRoom Room {
			get{ return m_Room; }
		}

		public override void Awake() {
			m_Label = this.SearchComponent<UILabel>( "Label" );
			m_Button = Object.GetComponent<cMbUIControlButton>();
			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		public void SetRoom( cMultiRoom room ) {
			m_Room = room;
			m_Label.text = "id=" + room.room_id +
				", friend=" + room.friend +
				", congest=" + 1;
		}

		public override void Update() {
			if( IsInitialize == false ) {
				return;
			}

			// Tween中はタッチ処理をしない
			if( IsPlaying == true ) {
				return;
			}

			if( m_Button.State == eBtnState.Release ) {
				// Latched rather than recomputed: Press stays true after a release until the next
				// Show.
				m_Press = true;
			}
		}

		public void SetScrollView( GameObject parent ) {
			cListPanelUtility.Initialize( parent, Object );
		}

		public override void Show( float delay = 0.0f ) {
			m_Press = false;
			base.Show( delay );
		}

		private UILabel m_Label;
		private cMbUIControlButton m_Button;
		private bool m_Press;
		private cMultiRoom m_Room;
	}
}
