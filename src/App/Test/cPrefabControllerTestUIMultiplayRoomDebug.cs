/*
 * Debug screen listing the multiplay rooms for one quest. create loads the row bundle, which stays
 * loaded for the screen's lifetime, and instantiates the screen prefab from a second bundle.
 * create must finish before SetRoom, which builds rows from the row bundle. SetRoom fills the
 * header labels and rebuilds the list with one row per room. Update turns Exit or a pressed row
 * into the state and selectRoom that the scene reads, and OnDestroy releases the row bundle.
 */
namespace Samurai.App.Test {
	using Samurai.App.UICommon;
	using Samurai.Network;
	using Samurai.UI;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class cPrefabControllerTestUIMultiplayRoomDebug : aPrefabController {
		public cPrefabControllerTestUIMultiplayRoomDebug( aSceneController parentScene ) : base( parentScene ) {
		}

		public bool addressOverride {
			get { return m_DummyIPUsed.value; }
		}

		public eState state {
			get { return m_State; }
		}

		public cMultiRoom selectRoom {
			get { return m_selectRoom; }
		}

		public override void Awake() {
			m_ExitButton = CSTransform.GetSafeComponent<cMbUIControlButton>(SearchObjectFromName( "Exit" ));
			m_DummyIPUsed = SearchObjectFromName( "DummyIPUsed" ).GetComponent<UIToggle>();
			m_List = SearchObjectFromName( "RoomList" );
			m_LabelQuestID = this.SearchComponent<UILabel>( "QuestID" );
			m_LabelMultiplayQuestID = this.SearchComponent<UILabel>( "MultiplayQuestID" );
			m_LabelDummyIP = this.SearchComponent<UILabel>( "DummyIP" );

			m_State = eState.Idle;

			ShowInit();
		}

		public IEnumerator create() {
			// Held in a field rather than unloaded here, because every SetRoom call instantiates
			// rows from it until OnDestroy.
			m_panelAssetBundle = ResourceManager.Load( "UI/Test/UIMultiplayRoomListDebug", false );
			while( m_panelAssetBundle.IsLoading == true ) {
				yield return null;
			}

			var ab = ResourceManager.Load( "UI/Test/UIMultiplayRoomDebug", false );
			while( ab.IsLoading == true ) {
				yield return ab;
			}

			ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );

			// The screen bundle serves only this single instantiation, so it is released right
			// after.
			ab.Unload( false );
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if( IsInitialize == false ) {
				return;
			}

			// Tween中はタッチ処理をしない
			if( IsPlaying == true ) {
				return;
			}

			if( m_ExitButton.State == eBtnState.Release ) {
				m_State = eState.Exit;
			}

			// Rows are checked after Exit, so a row press in the same frame overrides Exit with
			// Room; the first pressed row in list order wins.
			for( int i = 0 ; i < m_Panels.Count ; i++ ) {
				var p = (cPrefabControllerTestUIMultiplayRoomListDebug)m_Panels[ i ];

				if( p.Press == true ) {
					m_selectRoom = p.Room;
					m_State = eState.Room;
					break;
				}
			}
		}

		public override void OnDestroy() {
			m_panelAssetBundle.Unload( false );
			m_panelAssetBundle = null;
			base.OnDestroy();
		}

		public override void Show( float delay = 0.0f ) {
			// Clearing the selection and state keeps a choice from an earlier showing from being
			// read again.
			m_selectRoom = null;
			m_State = eState.Idle;
			base.Show( delay );
		}

		public IEnumerator SetRoom( Common.cMultiplayQuestData data, cMultiRoom[] rooms ) {
			// 表示
			m_LabelQuestID.text = "*quest id = " + data.QuestID;
			m_LabelMultiplayQuestID.text = "*multiplay quest id = " + data.ID;
			m_LabelDummyIP.text = "dummyIP:Port = " + Samurai.Network.cServerSettings.multiplayIP +":"+ Samurai.Network.cServerSettings.multiplayPort;

			// リストを破棄
			for( int i = 0 ; i < m_Panels.Count ; i++ ) {
				var panel = (cPrefabControllerTestUIMultiplayRoomListDebug)m_Panels[ i ];
				panel.Destroy( true );
			}
			// Together with the destroy loop above, this empties the list first, so repeated calls
			// replace the rows instead of adding to them.
			m_Panels.Clear();

			// リスト作成
			var y = 0.0f;

			for( int i = 0 ; i < rooms.Length ; i++ ) {
				var panel = new cPrefabControllerTestUIMultiplayRoomListDebug( ParentScene );
				m_Panels.Add( panel );

				ResourceManager.InstantiatePrefabUI( m_panelAssetBundle.Object, panel, eLayer.UI, string.Empty );
				panel.SetScrollView( m_List );
				panel.SetRoom( rooms[ i ] );
				// Each row waits one frame between instantiation and being shown and placed, so n
				// rooms take n frames.
				yield return null;

				panel.Show( 0.0f );
				panel.Object.transform.localPosition = new UnityEngine.Vector3( 0.0f, y, 0.0f );
				// Rows stack downward 96 units apart: the first at 0, the second at -96, the third
				// at -192.
				y -= 96.0f;
			}

			var scroll = m_List.GetComponent<UIScrollView>();
			// Bounds are recomputed once all rows are in place, so scrolling covers the new list.
			scroll.InitScrollBounds( false, true );
		}

		public enum eState {
			Idle, // なにもしていない状態
			Room, // 選択中
			Exit, // 戻る
		}

		private cMultiRoom m_selectRoom;

		private cMbUIControlButton m_ExitButton;
		private UIToggle m_DummyIPUsed;
		private UILabel m_LabelQuestID;
		private UILabel m_LabelMultiplayQuestID;
		private UILabel m_LabelDummyIP;
		private ArrayList m_Panels = new ArrayList();
		private GameObject m_List;

		private eState m_State;

		private cAssetBundle m_panelAssetBundle;
	}
}
