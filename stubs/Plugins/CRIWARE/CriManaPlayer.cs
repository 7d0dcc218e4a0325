// Stand-in for the CRI Sofdec2 plug-in: CriManaPlayer, a movie player component; no movie is decoded or shown, and a played movie reports at once that it has ended.
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Dechead,
		WaitPrep,
		Prep,
		Ready,
		Playing,
		PlayEnd,
	}

	public enum SetMode
	{
		New,
	}

	public enum AudioTrack
	{
		Auto,
	}

	Status m_status = Status.Stop;
	bool m_paused;

	public bool loop = false;
	public bool playOnStart = false;

	public Material movieMaterial { get; private set; }
	public CriFsBinder binder { get; private set; }

	public bool SetFile(CriFsBinder binder, string moviePath, SetMode setMode)
	{
		this.binder = binder;
		return true;
	}

	public void SetAudioTrack(AudioTrack track)
	{
	}

	public void Play()
	{
		m_status = Status.PlayEnd;
	}

	public void Stop()
	{
		m_status = Status.Stop;
	}

	public void Pause(bool sw)
	{
		m_paused = sw;
	}

	public bool IsPaused()
	{
		return m_paused;
	}

	public Status GetStatus()
	{
		return m_status;
	}
}
