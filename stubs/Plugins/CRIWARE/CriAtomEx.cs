// Stand-in for the CRI ADX2 plug-in: the Atom library's ACF registration, cue sheet data (ACB) and player; no sound data is read.
public static class CriAtomEx
{
	public struct CueInfo
	{
		public string name;
		public long length;
	}

	public static void RegisterAcf(CriFsBinder binder, string acfPath)
	{
	}

	public static void UnregisterAcf()
	{
	}
}

public class CriAtomExAcb
{
	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return new CriAtomEx.CueInfo[0];
	}

	public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
	{
		info = default(CriAtomEx.CueInfo);
		return false;
	}
}

public class CriAtomExPlayer
{
	public void SetSelectorLabel(string selector, string label)
	{
	}

	public void Start()
	{
	}
}
