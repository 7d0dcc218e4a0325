/*
 * Starts the push and analytics SDKs in Awake using IDs from cSettings. It initializes, requests a
 * push device token, starts the session, sets tags, clears the badge and records a "Launch" event.
 * OnDisable stops the session.
 */
using Samurai;
using Samurai.App;
using UnityEngine;

public class cMbGrowthPush : aMb {

	public cMbGrowthPush() {
	}

	// 初期化
	public override void Awake() {
		cSettings config = cSettings.GetInstance();
		Growthbeat.GetInstance().Initialize(config.growthBeat_applicationId, config.growthBeat_sdkKey);
		GrowthPush.GetInstance().RequestDeviceToken(config.growthPush_androidSenderId, config.growthPush_environment);
		Growthbeat.GetInstance().Start();

		GrowthAnalytics.GetInstance().SetBasicTags();
		GrowthPush.GetInstance().ClearBadge();
		GrowthPush.GetInstance().TrackEvent("Launch");
		GrowthPush.GetInstance().SetDeviceTags();
		GrowthPush.GetInstance().SetTag("PushNotification", "ON");

		base.Awake();
	}

	// プッシュトークンがサーバに通知済みか
	private bool tokenSent = false;

	// 更新
	public void Update() {
	}

	// 破棄
	void OnDisable() {
		Growthbeat.GetInstance().Stop();
	}
}
