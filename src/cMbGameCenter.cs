/*
 * Connects the game to Google Play Games through Unity's Social API. Awake activates the platform
 * and starts sign-in, and the sign-in callback sets the flags that gate every leaderboard and
 * achievement call. reserveAchivementGameMission collects mission progress into a dictionary.
 * Update then hands each batch to a coroutine that reports one achievement at a time, waiting for
 * RequestAchivementCallback to clear m_request before sending the next.
 */
using Samurai.App;

using System;
using System.Collections;
using System.Collections.Generic;

using Samurai;
using Samurai.App;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debug = Samurai.Debug;

using GooglePlayGames;

public class cMbGameCenter : aMb {

	//GameCenterへの記録要求が成功して処理が帰ってくるまでは、次の記録要求をしない
	private bool m_request = true;		//!<"処理完了/要求OK"
	private Dictionary<uint, int> m_requestGameMissionList = new Dictionary<uint, int>();		//!<ミッション報告リスト

	static cMbGameCenter g_instance;

	//mission 要求中
	bool m_initialize;
	bool m_auth;
	bool m_requestGameMission;
	public cMbGameCenter() {
	}
	/// <summary>
	/// g_instance is set only in Awake, so this returns non-null only if generating the object runs
	/// Awake before returning.
	/// </summary>
	public static cMbGameCenter GetInstance() {
		if( g_instance == null ) {
			cMbSupervisor.GenerateGameCenter();
		}

		return g_instance;
	}
	public bool IsInitialize {
		get { return m_initialize; }
	}
	public bool IsAuth {
		get { return m_auth; }
	}
	public bool IsRequestDone {
		get { return m_request == false; }
	}

	public override void Awake() {
		// Use this before Social.Active.Authenticate
		GooglePlayGames.PlayGamesPlatform.Activate();
		Social.localUser.Authenticate( AuthenticateCallback );

		base.Awake();
		g_instance = this;
	}

	/// <summary>
	/// The cast relies on Awake having made the Play Games platform Social.Active.
	/// </summary>
	public override void OnDestroy() {
		((PlayGamesPlatform) Social.Active).SignOut();

		base.OnDestroy();
		g_instance = null;
	}

	//----------------------------
	public void RequestLeaderboard( string leaderboardID, long score ) {
		if( IsAuth ) {  //認証させる
			//ボードに登録
			Debug.Log( "スコア "+score+" を次の Leaderboard に報告します。"+leaderboardID );
			Social.ReportScore( score, leaderboardID, (bool success) => {
				//成功したか?
				Debug.Log(success ? "Leaderboard successful." : "Leaderboard failure.");
			});
		}
	}

	public void ShowLeaderboardUI() {
		if( IsAuth ) {  //認証させる
			//ランキングを表示
			Social.ShowLeaderboardUI();
		}
	}

	//----------------------------
	public void RequestAchivement( string achievementID, double progress ) {
		// progress is truncated to an int step count here, while the mission path scales it by
		// five first.
		if( IsAuth ) {  //認証させる
			//成功したかどうかのコールバック受け取り待ち
			m_request = true;

			((PlayGamesPlatform) Social.Active).IncrementAchievement(
				achievementID, (int) progress, RequestAchivementCallback );
		}
	}

	public void Update() {
		//リクエスト中は、次の処理を行わない
		if( m_requestGameMissionList.Count > 0 && m_requestGameMission == false ) {
			cGameManager.StartCoroutine( requestAchivementGameMission( m_requestGameMissionList ) );
			// A new dictionary replaces the old one instead of clearing it, because the coroutine
			// is still enumerating the old instance and clearing it would break that loop.
			m_requestGameMissionList = new Dictionary<uint, int>();
		}
	}

	/// <summary>
	/// Ignored until sign-in succeeds. A repeated ID overwrites the earlier value, so only the
	/// latest progress is reported.
	/// </summary>
	public static void reserveAchivementGameMission(uint ID, int param) {
		cMbGameCenter instance = GetInstance();
		if( instance.IsAuth ) {  //認証させる
			int data;
			if( instance.m_requestGameMissionList.TryGetValue(ID, out data ) ) {
				instance.m_requestGameMissionList[ID] = param;
			} else {
				instance.m_requestGameMissionList.Add( ID, param );
			}
		}
	}

	private IEnumerator requestAchivementGameMission( Dictionary<uint, int> requestList ) {
		m_requestGameMission = true;
		cMbGameCenter gamecenter = cMbGameCenter.GetInstance();
		cGameManager gm = cGameManager.GetInstance();
		cGameParamManager pm = gm.ParamManager;
		Samurai.App.Common.cMission mission = pm.Mission;

		foreach(uint ID in requestList.Keys ) {
			int param = requestList[ID];
			// Example: param 3 with a required count of 6 gives progress 0.5, sent as 2 increments
			// after scaling by five.
			double progress = (double)param / (double)mission.GetNum(ID);
			string achievementID = mission.GetAchievementID(ID);
			// IDs equal to "invalid" in any letter case are skipped without a request.
			if (achievementID.ToLower() == "Invalid".ToLower()) continue;

			Debug.Log("Achivement Request:"+ achievementID +" : progress=" + progress );

			//成功したかどうかのコールバック受け取り待ち
			m_request = true;

			((PlayGamesPlatform) Social.Active).IncrementAchievement(
				achievementID, (int)(progress*5), RequestAchivementCallback );
			// Polls once per frame; the next ID waits until the callback clears the flag.
			while( gamecenter.IsRequestDone == false ) {
				yield return null;
			}
		}
		m_requestGameMission = false;
	}

	public void ShowAchivementsUI() {
		if( IsAuth ) { //認証させる
			//アチーブメントを表示
			Social.ShowAchievementsUI();
		}
	}

	//---------------
	void AuthenticateCallback(bool success) {
		if( success ) {
			Debug.Log("Authenticated, checking achievements");
			m_auth = true;
		} else {
			Debug.Log("Failed to authenticate");
			m_auth = false;
		}
		m_initialize = true;
	}

	private void LoadAchievementsCallback(IAchievement[] achivements) {
		if (achivements.Length > 0) {
			Debug.Log("Achivement count=" + achivements.Length);

			foreach(var a in achivements) {
				Debug.Log("Achivement:" + a.id);
			}

			m_auth = true; //認証させる
			m_initialize = true;
		} else {
			m_auth = true; //認証させる
			m_initialize = true;
		}
	}

	/// <summary>
	/// Clears m_request whether or not the report succeeded, so a failure does not stall the
	/// coroutine.
	/// </summary>
	private void RequestAchivementCallback(bool success) {
		if( m_auth ) {  //認証させる
			if (success) { //アチーブメントの取得が成功
				Debug.Log("Achivement successful.");
			} else {
				Debug.Log("Achivement failure.");
			}
		}

		//リクエストを許可する
		m_request = false;
	}

}
