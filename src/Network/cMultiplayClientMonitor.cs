/*
 * A Unity component that forwards per-frame Update, application pause and application quit to the
 * assigned listener, and does nothing while none is set. The pause handler runs the listener's
 * coroutine to completion.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.Network
{
public class cMultiplayClientMonitor : aMb
{
#region 変数
private iMultiplayClientListener m_Listener = null;
#endregion 変数

#region プロパティ
public iMultiplayClientListener Listener
{
	get { return m_Listener; }
	set { m_Listener = value; }
}
#endregion プロパティ

#region メソッド
private IEnumerator OnApplicationPause( bool pauseStatus )
{
	if( null == m_Listener )
	{
		yield break;
	}
	yield return StartCoroutine( m_Listener.ApplicationPause( pauseStatus ) );
}
private void Update()
{
	if( null != m_Listener )
	{
		m_Listener.Update();
	}
}


private void OnApplicationQuit()
{
	if (m_Listener == null)
	{
		return;
	}
	m_Listener.ApplicationQuit();
}
#endregion メソッド
}
}
