// Stand-in for the CRI ADX2 plug-in: CriAtomSource, a sound source component; nothing plays, and a played cue reports at once that it has ended.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Playing,
		PlayEnd,
		Error,
	}

	Status m_status = Status.Stop;
	CriAtomExPlayer m_player = new CriAtomExPlayer();

	public string cueSheet = "";
	public string cueName = "";
	public float volume = 1.0f;
	public float pitch = 0.0f;
	public bool loop = false;

	public Status status
	{
		get { return m_status; }
	}

	public CriAtomExPlayer player
	{
		get { return m_player; }
	}

	public void Play(string cueName)
	{
		this.cueName = cueName;
		m_status = Status.PlayEnd;
	}

	public void Stop()
	{
		m_status = Status.Stop;
	}
}
