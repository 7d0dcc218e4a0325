/*
 * Debug screen for picking a multiplay quest ID and a bot count before starting as viewer or
 * quest. Awake restores the quest ID, the direct-ID toggle and the bot slider from PlayerPrefs,
 * and shows the configured multiplay address. Update turns a button release into a state that the
 * owning scene reads through state. save stores the ID and toggle, while the bot count is stored
 * whenever Viewer or Quest is pressed.
 */
namespace Samurai.App.Test {
	using Samurai.UI;
	using UnityEngine;

	public class cPrefabControllerTestUIMultiplayDebug : aPrefabController {
		public cPrefabControllerTestUIMultiplayDebug( aSceneController parentScene ) : base( parentScene ) {
		}

		public int multiplayQuestID {
			get { return m_MultiplayQuestID; }
		}

		public eState state {
			get { return m_State; }
		}

		public bool questIdDirect {
			get { return m_QuestIDUsed.value; }
		}

		public override void Awake() {
			m_ViewerButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Viewer" ) );
			m_QuestButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Quest" ) );
			m_ExitButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Exit" ) );
			m_ID = SearchObjectFromName( "Input/Label" ).GetComponent<UILabel>();
			m_Bot = this.SearchComponent<UISlider>("Bot");
			m_DummyIP = SearchObjectFromName( "DummyIP" ).GetComponent<UILabel>();
			m_DummyIP.text = "*dummyIP = " + Samurai.Network.cServerSettings.multiplayIP + ":" + Samurai.Network.cServerSettings.multiplayPort;
			m_QuestIDUsed = SearchObjectFromName("QuestIDUsed").GetComponent<UIToggle>();

			m_State = eState.Idle;
			loadBot();
			var input = SearchObjectFromName( "Input" ).GetComponent<UIInput>();
			// Missing keys fall back to 0, so a fresh install starts with quest ID 0 and the
			// toggle off.
			m_MultiplayQuestID = PlayerPrefs.GetInt("DebugMoMultplayQuestId",0);
			input.value = "" + m_MultiplayQuestID;

			m_QuestIDUsed.value = ( PlayerPrefs.GetInt("DebugMoIdDirect",0) == 1 );

			ShowInit();
		}

		public void save() {
			PlayerPrefs.SetInt("DebugMoMultplayQuestId", multiplayQuestID);
			PlayerPrefs.SetInt("DebugMoIdDirect", questIdDirect ? 1 : 0);
		}

		public override void Start() {
			InitializeEnd();
		}

		private void loadBot() {
			string PlayerPrefsKey = "DEBUG_MULTIPLAY_BOT";
			int v = PlayerPrefs.GetInt(PlayerPrefsKey, 0);

			// The stored value is a step index turned into the slider's 0 to 1 fraction: with 5
			// steps, a stored 2 gives 0.4.
			m_Bot.value = (float)v / (float)m_Bot.numberOfSteps;
		}

		private void saveBot() {
			string PlayerPrefsKey = "DEBUG_MULTIPLAY_BOT";
			// Inverse of loadBot: a value of 0.4 with 5 steps rounds back to 2.
			int v = Mathf.RoundToInt( m_Bot.value * m_Bot.numberOfSteps );

			// A zero count removes the key rather than storing 0; loadBot reads the same 0 either
			// way through its default.
			if (v > 0) {
				PlayerPrefs.SetInt(PlayerPrefsKey, v);
			} else {
				PlayerPrefs.DeleteKey(PlayerPrefsKey);
			}
		}

		public override void Update() {
			if( IsInitialize == false ) {
				return;
			}

			// Tween中はタッチ処理をしない
			if( IsPlaying == true ) {
				return;
			}

			// The else-if chain handles one button per frame, checking Viewer, then Quest, then
			// Exit. Viewer and Quest parse the ID label with int.Parse, which throws on
			// non-numeric text before the state changes.
			if( m_ViewerButton.State == eBtnState.Release ) {
				m_MultiplayQuestID = int.Parse( m_ID.text );
				m_State = eState.Viewer;
				saveBot();
			}
			else if( m_QuestButton.State == eBtnState.Release ) {
				m_MultiplayQuestID = int.Parse( m_ID.text );
				m_State = eState.Quest;
				saveBot();
			}
			else if( m_ExitButton.State == eBtnState.Release ) {
				m_State = eState.Exit;
			}
		}

		public override void Show( float delay = 0.0f ) {
			// Back to Idle, so a choice from an earlier showing is not read again.
			m_State = eState.Idle;
			base.Show( delay );
		}

		public enum eState {
			Idle, // なにもしていない状態
			Viewer, // ビューワーモード
			Quest, // クエストモード
			Exit, // 戻る
		}

		private cMbUIControlButton m_ViewerButton;
		private cMbUIControlButton m_QuestButton;
		private cMbUIControlButton m_ExitButton;
		private UILabel m_ID;
		private UILabel m_DummyIP;
		private UISlider m_Bot;
		private UIToggle m_QuestIDUsed;

		private eState m_State;
		private int m_MultiplayQuestID;
	}
}
