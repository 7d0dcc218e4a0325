// Stand-in for the CRIWARE plug-in's common part: where it looks for streamed files.
using UnityEngine;

public static class CriWare
{
	public static string streamingAssetsPath
	{
		get { return Application.streamingAssetsPath; }
	}
}
