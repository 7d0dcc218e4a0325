// Stand-in for the UniWebView plug-in: a web view component that keeps its settings; no web view is shown and no page is loaded.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	public event ReceivedMessageDelegate OnReceivedMessage;

	public string url { get; set; }
	public bool toolBarShow { get; set; }
	public bool backButtonEnable { get; set; }
	public bool bouncesEnable { get; set; }
	public UniWebViewEdgeInsets insets { get; set; }

	public void AddUrlScheme(string scheme)
	{
	}

	public void CleanCache()
	{
	}

	public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
	{
	}

	public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
	{
	}
}
