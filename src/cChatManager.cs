/*
 * Drives the chat UI as a set of coroutines. SetUp builds the three-button bar, the log and the
 * stamp list and loads face icon atlases. Execute waits for all three controllers, then runs the
 * coroutine for the current mode again and again until ExecFinish sets m_IsFinish, and then
 * releases the atlases. Typed text and stamps go out through chatLogic, and incoming messages
 * arrive through addMessageOnUI once SetupChat is called. A post limit built on the last three
 * send times disables posting after a rapid burst.
 */
using System.Collections;

using UnityEngine;

using Samurai.Network;
using Chat;
using Chat.RpcDefine;

namespace Samurai.App.Common
{
public class cChatManager
{
    /// <summary>
    /// Stamp messages are this prefix plus the 1-based stamp number; list index 4 sends "STAMP\t5".
    /// addMessageOnUI strips the prefix again.
    /// </summary>
    const string stampMagic = "STAMP\t";

	cPrefabControllerCommonUIChat3Buttons m_UIChat3Buttons;
	cPrefabControllerCommonUIChatLog m_UIChatLog;
	cPrefabControllerCommonUIChatStampList m_UIChatStampList;

	enum eChatMode
	{
		LogActive,
		LogInactive,
		StampInput,
	}
	/// <summary>
	/// m_LogActive remembers whether the log was shown, so stamp input can return to the right
	/// mode.
	/// </summary>
	eChatMode	m_Mode = eChatMode.LogInactive;
	bool		m_LogActive;
	bool		m_IsFinish;

	aSceneController m_ParentScene;

    /// <summary>
    /// A default instance lets Send work even if SetupChat is never called.
    /// </summary>
    private ChatClientLogic chatLogic = new ChatClientLogic();

	cGameServer m_Server;

    public cChatManager() {}

    public void SetupChat(ChatClientLogic chatLogic)
    {
        this.chatLogic = chatLogic;
        // The handler writes into the UI controllers that SetUp creates, so a message arriving
        // before SetUp would find them null.
        this.chatLogic.OnNewMessage = this.addMessageOnUI;
    }

	/// <summary>
	/// Polls the buttons each frame. The chat button switches to the hidden-log mode and the stamp
	/// button switches to stamp input; typed text is cleaned and sent without leaving this mode.
	/// </summary>
	IEnumerator ExecLogActive()
	{
		// ログ表示
		m_UIChatLog.Show(0);
		m_UIChatLog.RepositionItem();


		while (!m_IsFinish)
		{
			// ポストのリリース判定
			ReleasePostLimit();

			string Input = m_UIChat3Buttons.getInputText;
			if (m_UIChat3Buttons.isPressChat)
			{
				m_UIChat3Buttons.ResetButton();

				m_Mode = eChatMode.LogInactive;
				m_LogActive = false;
				break;
			}
			else if (m_UIChat3Buttons.isPressStamp)
			{
				m_UIChat3Buttons.ResetButton();

				m_Mode = eChatMode.StampInput;
				break;
			}
			else if (Input != null)
			{
                Input = Utility.ReplacementIllegalString(Input);
                // After sending, SetUpPostLimit records the time and may start the post limit.
                this.chatLogic.Send(Input);

				// ポストの設定
				SetUpPostLimit();
			}

			yield return null;
		}

		// The button transition runs only when a button ended the loop, not when ExecFinish did.
		if (!m_IsFinish)
		{
			// 入力ボタン切り替え
			yield return cGameManager.StartCoroutine(m_UIChat3Buttons.InactiveNewLog());
		}
	}

	/// <summary>
	/// Works like ExecLogActive but with the log hidden; here the chat button shows the log.
	/// </summary>
	IEnumerator ExecLogInactive()
	{
		// ログ非表示
		m_UIChatLog.Hide(0);

        // 入力ボタン切り替え
        m_UIChat3Buttons.ActiveNewLog();

		while (!m_IsFinish)
		{
			// ポストのリリース判定
			ReleasePostLimit();

			string Input = m_UIChat3Buttons.getInputText;
			if (m_UIChat3Buttons.isPressChat)
			{
				m_UIChat3Buttons.ResetButton();

				m_Mode = eChatMode.LogActive;
				m_LogActive = true;
				break;
			}
			else if (m_UIChat3Buttons.isPressStamp)
			{
				m_UIChat3Buttons.ResetButton();

				m_Mode = eChatMode.StampInput;
				break;
			}
			else if (Input != null)
			{
                Input = Utility.ReplacementIllegalString(Input);
                this.chatLogic.Send(Input);

                // ポストの設定
                SetUpPostLimit();
            }

            yield return null;
		}

		if (!m_IsFinish)
		{
			// 入力ボタン切り替え
            yield return cGameManager.StartCoroutine(m_UIChat3Buttons.InactiveNewLog());
		}
	}

	IEnumerator ExecStampInput()
	{
		// スタンプリスト表示
		m_UIChatStampList.Show(0);
		m_UIChatStampList.RepositionItem();
		m_UIChatStampList.Recenter();

		// PressStamp returns -1 while nothing is pressed; any other value is a 0-based list index.
		int PressIndex = -1;
		while (!m_IsFinish)
		{
			PressIndex = m_UIChatStampList.PressStamp();
			if (PressIndex != -1)
            {
                this.chatLogic.Send(stampMagic + (PressIndex + 1));
				// ポストの設定
				SetUpPostLimit();

				break;
			}
			else if (m_UIChatStampList.isPressClose)
			{
				break;
			}

			yield return null;
		}

		// Returns to whichever log mode was active before stamp input began.
		if (!m_IsFinish)
		{
			// モード変更
			if (m_LogActive == true)	m_Mode = eChatMode.LogActive;
			else m_Mode = eChatMode.LogInactive;

			// スタンプリストを非表示に
			m_UIChatStampList.Hide(0);
		}

		if (!m_IsFinish)
		{
			// 入力ボタン切り替え
			yield return cGameManager.StartCoroutine(m_UIChat3Buttons.InactiveNewLog());
		}
	}

	//================================================
	//
	//
	// 初期化・終了処理
	//
	//
	//================================================
	
	// 初期化処理
	public IEnumerator SetUp(aSceneController scene, bool is_battle = false)
	{
		// Collects the creation coroutines so they all run together in the loop at the end.
		ArrayList CorList = new ArrayList();

		m_ParentScene = scene;
		m_Server = m_ParentScene.GameManager.ParamManager.GameServer;

		// 生成処理
		m_UIChat3Buttons = new cPrefabControllerCommonUIChat3Buttons(m_ParentScene);
		cCoroutine.Pool(m_UIChat3Buttons.Create(is_battle), CorList);
		
		m_UIChatLog = new cPrefabControllerCommonUIChatLog(m_ParentScene);
		cCoroutine.Pool(m_UIChatLog.Create(is_battle), CorList);
		
		m_UIChatStampList = new cPrefabControllerCommonUIChatStampList(m_ParentScene);
		// Wrapped so that the stamp list's Create finishes before CreateItem starts.
		cCoroutine.Pool(createStampList(), CorList);


		// メッセージで使う顔アイコン
		for (int i = 1; i < cKunoichiData.Count; ++i)
		{
			eKunoichi	id = (eKunoichi)i;
			cKunoichiData	kuno_data = m_ParentScene.GameManager.ParamManager.getKunoichiData(id);
			// Only published characters load atlases. ReleaseAtlas walks the same range with the
			// same test, so each load gets a matching release.
			if (!kuno_data.IsPublished) continue;
			cCoroutine.Pool(kuno_data.loadThumbAtlas(false), CorList);
		}

		// 実行処理
		while (cCoroutine.Run(CorList, 50))
		{
			yield return null;
		}
	}
	
	IEnumerator createStampList()
	{
		yield return cGameManager.StartCoroutine(m_UIChatStampList.Create());
		yield return cGameManager.StartCoroutine(m_UIChatStampList.CreateItem());
	}

	// チャットボタンを隠す
	public void HideChatButton()
	{
		m_UIChat3Buttons.HideButtonList();
	}

	// PrefabController管理アトラスをReleaseする
	void ReleaseAtlas()
	{
		m_UIChatLog.ReleaseAtlas();
		m_UIChatStampList.ReleaseAtlas();

		// メッセージで使う顔アイコンのアトラスをRelease
		for (int i = 1; i < cKunoichiData.Count; ++i)
		{
			eKunoichi	id = (eKunoichi)i;
			cKunoichiData	kuno_data = m_ParentScene.GameManager.ParamManager.getKunoichiData(id);
			if (!kuno_data.IsPublished) continue;
			kuno_data.releaseThumbAtlas();
		}
	}

	//================================================
	//
	//
	// 実行系
	//
	//
	//================================================
	
	// 実行処理
	public IEnumerator Execute()
	{
		// 初期化処理が終わるまで待つ
		while (!m_UIChat3Buttons.IsInitialize)	yield return null;
		while (!m_UIChatLog.IsInitialize)		yield return null;
		while (!m_UIChatStampList.IsInitialize)	yield return null;

		// チャットログボタン・送信ボタン・スタンプボタンを表示
		m_UIChat3Buttons.Show(0);

		// 画像とテキスト表示処理
		cGameManager.StartCoroutine(m_UIChat3Buttons.ExecShowText());

		// Each mode coroutine runs to completion and sets m_Mode for the next pass; the loop ends
		// once ExecFinish sets m_IsFinish.
		while (!m_IsFinish)
		{
			// 状態によって処理を変える
			switch(m_Mode)
			{
			// ログ表示・スタンプ非表示
			case eChatMode.LogActive:
				yield return cGameManager.StartCoroutine(ExecLogActive());
				break;
				
			// ログ非表示・スタンプ非表示
			case eChatMode.LogInactive:
				yield return cGameManager.StartCoroutine(ExecLogInactive());
				break;
				
			// スタンプタグ表示
			case eChatMode.StampInput:
				yield return cGameManager.StartCoroutine(ExecStampInput());
				break;
			}

			// Refreshes the chat button image after every mode change.
			m_UIChat3Buttons.ToggleChatButtonImage(m_LogActive);

			yield return null;
		}

		// Releaseできるアトラスをリリース
		ReleaseAtlas();
	}

	// 終了処理
	public IEnumerator ExecFinish()
	{
		// Waits for the button exit, hides all three controllers, then sets m_IsFinish. The
		// running mode coroutine sees the flag on the next frame and skips its button transition.
		yield return cGameManager.StartCoroutine(m_UIChat3Buttons.Exit());

		m_UIChat3Buttons.Hide(0);
		m_UIChatLog.Hide(0);
		m_UIChatStampList.Hide(0);
	
		m_IsFinish = true;
	}
	
	// メッセージログの受信コールバック
	private void addMessageOnUI(ChatMessage message)
	{
		// A stamp message's text becomes its number string. mylog marks messages from this player
		// by comparing player IDs.
		bool stamp = message.Message.StartsWith(stampMagic);
		string text = stamp ? message.Message.Substring(stampMagic.Length) : message.Message;
		bool mylog = message.PlayerId == m_ParentScene.ParamManager.MultiplayFieldData.PlayerId;
		m_UIChatLog.AddText(stamp, text, message.DateTime, message.DisplayName, mylog, (eKunoichi)message.KunoichiId);
		if (stamp)
		{
			m_UIChat3Buttons.AddStamp(message.DisplayName);
		}
		else
		{
			m_UIChat3Buttons.AddText(text, message.DisplayName);
		}
	}

	//================================================
	//
	//
	// ポスト制限処理
	//
	//
	//================================================
	const int PostLimitSeconds = 6;

	/// <summary>
	/// Holds the last three post times, oldest first; SavePostTime shifts them left and stores the
	/// newest at index 2.
	/// </summary>
	cTime[]	m_PostTime = new cTime[3];
	bool	m_isPostLimit;
	
	// 最終チャット時間保存
	public void SavePostTime()
	{
		cTime now = new cTime(m_Server.Time);

		m_PostTime[0] = m_PostTime[1];
		m_PostTime[1] = m_PostTime[2];
		m_PostTime[2] = now;
	}

	// ポストリミットチェック
	bool isPostLimit()
	{
		if (m_PostTime[0] != null && m_PostTime[2] != null)
		{
			// Starts limiting when the diff between the oldest and newest of three saved posts is
			// under PostLimitSeconds. Returns false until three posts exist.
			return m_PostTime[0].diff(m_PostTime[2]).TotalSeconds < PostLimitSeconds;
		}
		return false;
	}

	// ポストリリースチェック
	bool isReleasePostLimit()
	{
		cTime now = new cTime(m_Server.Time);

		if (m_PostTime[0] != null)
		{
			// Lifts the limit once the oldest saved post is at least PostLimitSeconds from the
			// current server time, as measured by cTime.diff. With no oldest post it always
			// releases.
			return m_PostTime[0].diff(now).TotalSeconds >= PostLimitSeconds;
		}
		return true;
	}

	// ポスト禁止を設定
	void setPostLimit(bool limit)
	{
		m_UIChat3Buttons.SetPostLimit(limit);
		// The button state and the flag are set together so the UI matches the limit checks.
		m_isPostLimit = limit;
	}
	
	// ポスト制限をセットアップ
	void SetUpPostLimit()
	{
		// 投稿禁止リストアイテム解除を待つ
		if (m_isPostLimit)	return;

		// 投稿時間の保存
		SavePostTime();
			
		// ポスト制限のチェック
		if (isPostLimit())
		{
			// ポスト制限開始
			setPostLimit(true);
		}
	}
	
	// ポスト制限をリリース
	void ReleasePostLimit()
	{
		// ポスト制限されていなければ処理をしない
		if (!m_isPostLimit)	return;
		
		// リリースのチェック
		if (isReleasePostLimit())
		{
			// ポスト制限解除
			setPostLimit(false);
		}
	}
}
}
