/*
 * Drives a UniWebView component on the same object. Callers set url, insets and flags, then call
 * Show, which applies them and loads the page. Pausing the app hides the view, and resuming shows
 * it again with the same settings. Messages sent through the view's URL scheme either request a
 * scene change, passed to nextSceneCallback as a query-style string, or request a web address to
 * open in the external browser.
 */
using System;
using System.Collections.Generic;

using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;

using UnityEngine;

public class cMbUniWebViewHelper : Samurai.aMb {
	/// <summary>
	/// Scratch map reused for each scene message and cleared before filling.
	/// </summary>
	Dictionary<string, string> m_OnReceivedMessage_args = new Dictionary<string, string>();
	private UniWebView WebView { get; set; }
	public String url {get; set;}
	public int aTop{get; set;}
	public int aLeft{get; set;}
	public int aBottom{get; set;}
	public int aRight{get; set;}
	public bool toolBarShow{get; set;}
	public bool backButtonEnable{get; set;}
	/// <summary>
	/// Stays true across a pause, so OnApplicationPause knows to restore the view on resume.
	/// </summary>
	public bool isShow{get; private set;}
	public System.Action<string> nextSceneCallback { get; set; }

	public override void Awake() {
		base.Awake();
		WebView = base.gameObject.GetComponent<UniWebView>();
		WebView.url = String.Empty;
		WebView.toolBarShow = false;
		WebView.backButtonEnable = false;
		WebView.bouncesEnable = false;
		WebView.backButtonEnable = false;
		WebView.OnReceivedMessage += OnReceivedMessage;
		this.useGUILayout = true;
	}

	public override void OnDestroy() {
		WebView = base.gameObject.GetComponent<UniWebView>();
		WebView.OnReceivedMessage -= OnReceivedMessage;
		base.OnDestroy();
	}

	void OnApplicationPause(bool pauseStatus) {
		if( isShow ) {
			if (pauseStatus) {
				WebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f,null);
			}
		}
		if( isShow ){
			if (!pauseStatus) {
				// Resume hides first and then calls Show, which reapplies insets and url and
				// cleans the cache, so the page reloads.
				WebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f,null);
				this.Show();
			}
		}
	}

	// WebViewを表示する
	public void Show(){
		WebView.insets = new UniWebViewEdgeInsets(aTop, aLeft, aBottom, aRight);
		WebView.url = this.url;
		WebView.toolBarShow = toolBarShow;
		// Registers the app's own scheme so links using it come back as messages instead of
		// loading.
		WebView.AddUrlScheme("shinobina");
		WebView.bouncesEnable = false;
		WebView.backButtonEnable = backButtonEnable;
		WebView.CleanCache();
		WebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
		isShow = true;
	}

	// WebViewを非表示にする
	public void Hide(){
		WebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f,null);
		isShow = false;
	}

	/// <summary>
	/// 独自スキーム起動時に呼ばれる
	/// </summary>
	/// <param name="webView">弊社UniWebView名</param>
	/// <param name="message">メッセージ</param>
	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
		// The "name" arg is required here, and the other args are appended. Example: name=shop and
		// id=3 give "shop?&id=3".
		if (string.Equals(message.path, "scene") && nextSceneCallback != null) {
			var nextScene = message.args["name"];
			var args = m_OnReceivedMessage_args;
			args.Clear();


			foreach (var key in message.args.Keys) {
				if (key == "name") continue;
				var arg = message.args[key];
				args.Add(key, arg);
			}
			if (args.Count > 0) {
				nextScene += "?";
				foreach(var key in args.Keys) {
					var arg = args[key];
					nextScene = nextScene += "&" + key + "=" + arg;
				}
			}
			nextSceneCallback(nextScene);
		}
		// ユーザーが引数に与えた openUrl にアクセスする
		if (string.Equals(message.path, "browser")) {
			// True when either arg is present.
			var isExists = (message.args.ContainsKey("protocol") | message.args.ContainsKey("url"));
			if (isExists) {
				// uniwebview://browser?protocol=http&url=xxx.com/
				//
				// UniWebView.OnReceivedMessage is called simply by just setting a specified url(uniwebview://browser?protocol=http&url=xxx.com/), does not checking about www or secure.
				var uri = message.rawMessage.Substring("uniwebview://".Length);		// browser?protocol=http&url=xxx.com/ の形で返ってくる

				var protocol = message.args["protocol"];	// http か https
				var index = uri.IndexOf("url=");
				// Takes everything after the first "url=", including any later & or ? parts,
				// instead of the parsed url arg.
				var url = uri.Substring(index + "url=".Length);
				var build_url = protocol + "://" + url;

				Uri isUrl;
				// Only well-formed absolute http or https URLs are opened in the external browser.
				if (Uri.TryCreate(build_url, UriKind.Absolute, out isUrl) && (isUrl.Scheme == Uri.UriSchemeHttp || isUrl.Scheme == Uri.UriSchemeHttps)) {
					Application.OpenURL( build_url );
				}
				else {
					Debug.Log("This is not valid as URL: " + uri);
				}
			}
		}
	}

	void OnGUI(){
	}
}
