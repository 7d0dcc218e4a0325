// Stand-in for the UniWebView plug-in: the message a page sends through a registered URL scheme.
using System.Collections.Generic;

public struct UniWebViewMessage
{
	public string rawMessage { get; private set; }
	public string path { get; private set; }
	public Dictionary<string, string> args { get; private set; }
}
