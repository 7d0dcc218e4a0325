// Stand-in for the CRI File System plug-in: a CPK bind completes at once without reading the file, so no file in it has a size.
using UnityEngine;

public class CriFsBinder
{
	public long GetFileSize(string path)
	{
		return -1;
	}

	public void Dispose()
	{
	}

	public static void Unbind(uint bindId)
	{
	}
}

public class CriFsBindRequest
{
	static uint g_lastBindId;

	internal CriFsBindRequest()
	{
		bindId = ++g_lastBindId;
	}

	public uint bindId { get; private set; }

	public bool isDone
	{
		get { return true; }
	}

	public string error
	{
		get { return null; }
	}

	public Coroutine WaitForDone(MonoBehaviour mb)
	{
		return null;
	}

	public void Dispose()
	{
	}
}

public static class CriFsUtility
{
	public static CriFsBindRequest BindCpk(CriFsBinder binder, string srcPath)
	{
		return new CriFsBindRequest();
	}
}
