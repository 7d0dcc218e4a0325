/*
 * Shows a full-screen chat test window driving a cTestChat client. Awake creates the client and
 * runs its coroutine on this behaviour. OnGUI draws buttons for connect, disconnect and quit, the
 * chat log, an input field and a send button. OnDestroy disconnects the client.
 */
namespace Samurai.SDebug
{
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using System.Net.Sockets;
	using Samurai.Network;
	
	
	/// <summary>
	/// テストチャットMonoBehaviour.
	/// </summary>
	public class cMbTestChat : MonoBehaviour
	{
		private cTestChat m_TestChat = null;
		private Rect m_WindowRect;
		private string m_TextField = string.Empty;

		///	初期化
		private void Awake()
		{
			// The window inset is 32 pixels on every side, so a 1280x720 screen gives a 1216x656
			// window. Its size is taken once, in Awake.
			this.m_WindowRect = new Rect(32.0f, 32.0f, Screen.width - 64, Screen.height - 64);
			this.m_TestChat = new cTestChat();
			StartCoroutine(this.m_TestChat.coroutine());
		}

		///	開始時
		private void Start()
		{
		}

		/// 通常更新ユーザー処理実装用メソッド。内容は、極力抑える対象(必須) .
		private void Update()
		{
		}

		private void OnGUI()
		{
			// The rect returned by GUI.Window is stored so the window keeps any change between
			// frames.
			m_WindowRect = GUI.Window(0, m_WindowRect, guiWindow, "CHAT");
		}

		private void guiWindow(int winId)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Space(16);
			if (GUILayout.Button("接続"))
			{
				this.m_TestChat.connect();
			}
			GUILayout.Space(16);
			if (GUILayout.Button("切断"))
			{
				this.m_TestChat.disconnect();
				// Disconnecting also empties the log.
				this.m_TestChat.clearLog();
			}
			GUILayout.Space(16);
			GUILayout.Label((this.m_TestChat.isConnect) ? "Connect" : "Disconnect");
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("終了"))
			{
				SceneManager.LoadScene("TitleEntryPoint");
			}
			GUILayout.Space(16);
			GUILayout.EndHorizontal();
			GUILayout.Space(16);
			GUILayout.BeginHorizontal();
			GUILayout.Space(16);
			// The return value of this field is discarded, so typing into the log area never
			// changes the log.
			GUILayout.TextField(this.m_TestChat.getLog(), GUILayout.Width(m_WindowRect.width-48), GUILayout.Height(m_WindowRect.height - 128)); 
			GUILayout.Space(16);
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(16);
			this.m_TextField = GUILayout.TextField(this.m_TextField);
			GUILayout.Space(16);
			if (GUILayout.Button("送信", GUILayout.Width(48), GUILayout.Height(24)))
			{
				// A newline is appended to each message, and the input is then cleared.
				this.m_TestChat.sendText(this.m_TextField + "\n");
				this.m_TextField = string.Empty;
			}
			GUILayout.Space(16);
			GUILayout.EndHorizontal();
			GUILayout.Space(16);
		}

		///	終了時
		private void OnDestroy()
		{
			if (this.m_TestChat != null)
			{
				this.m_TestChat.disconnect();
				this.m_TestChat = null;
			}
		}
	}

}
