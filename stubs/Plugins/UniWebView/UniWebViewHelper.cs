// Stand-in for the UniWebView plug-in: its screen size helper.
using UnityEngine;

public static class UniWebViewHelper
{
	public static int screenWidth
	{
		get { return Screen.width; }
	}
}
